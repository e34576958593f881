namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes a leave stage. Used to submit leave request 
    /// </summary>
    public class LeaveStage
    {
        /// <summary>
        /// Id of the leave stage
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// The name of the stage
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// IsLeave is never set by any code shown here, so it keeps whatever value the caller gives
        /// it.
        /// </summary>
        public bool IsLeave { get; set; }
    }
}
