/*
 * A flat read model for task listings that carries project and group names, completion percentage
 * and sort order beside the task, stage and relation ids.
 */
namespace Bralario.Models
{
    public class TaskSummary
    {
        public long Id { get; set; }
        public long StageId { get; set; }
        public long RelationId { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public string Name { get; set; }
        public long GroupId { get; set; }
        public string Group { get; set; }
        public decimal PercentComplete { get; set; }
        public long Sort { get; set; }
    }
}
