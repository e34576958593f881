namespace Bralario.Models.Common.Interface
{
    /// <summary>
    /// The kind of row in a combined work-breakdown list: a phase, an activity (stage), a milestone
    /// or a task. Rows carry it as their RecordTypeId.
    /// </summary>
    public enum RecordType
    {
        Phase = 1,
        Activity = 2,
        Milestone = 3,
        Task = 4
    }
}
