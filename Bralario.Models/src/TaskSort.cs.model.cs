/*
 * Pairs a task id, and an optionally loaded Task, with a sort position.
 */
namespace Bralario.Models
{
    public class TaskSort
    {
        public long Sort { get; set; }
        public long TaskId { get; set; }
        public Task Task { get; set; }
    }
}
