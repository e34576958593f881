namespace Bralario.Models
{
    /// <summary>
    /// A staff member assigned to a task, as edited with the task: TaskRateStaffId is 0 for a new
    /// assignment, and Delete marks one to remove.
    /// </summary>
    public class TaskAssign
    {
        public long TaskRateStaffId { get; set; }
        public long ContactId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public decimal EstimatedProgress { get; set; }
        public bool Delete { get; set; }
    }
}
