namespace Bralario.Models.Api.v2
{
    /// <summary>
    /// A staff member assigned to a task, as the web forms send and receive it.
    /// </summary>
    public class TaskAssignJson
    {
        public long TaskRateStaffId { get; set; }
        public long ContactId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public decimal EstimatedProgress { get; set; }
        public bool Delete { get; set; }

        public static TaskAssignJson CopyFromTaskAssign(TaskAssign model)
        {
            return new TaskAssignJson
            {
                TaskRateStaffId = model.TaskRateStaffId,
                ContactId = model.ContactId,
                Name = model.Name,
                Email = model.Email,
                EstimatedProgress = model.EstimatedProgress,
                Delete = model.Delete
            };
        }
    }
}
