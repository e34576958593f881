namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a leave task. Used to submit leave request 
    /// </summary>
    public class LeaveTask
    {
        /// <summary>
        /// Id of the leave task
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// Organization Id of task
        /// </summary>
        public long OrganisationId { get; set; }

        /// <summary>
        /// Task Name. 
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Stage Id of the Task. 
        /// </summary>
        public long StageId { get; set; }
        
        /// <summary>
        /// This copies only id, organisation, stage and name from the task into the leave request
        /// shape.
        /// </summary>
        public static LeaveTask ConvertToJson(Task model)
        {
            return new LeaveTask
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                StageId = model.StageId,
                Name = model.Name
            };
        }
    }
}
