namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a leave status.
    /// </summary>
    public class LeaveStatus
    {
        /// <summary>
        /// Id of the leave status
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// The name of the status
        /// </summary>
        public string Name { get; set; }
    }
}
