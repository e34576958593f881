/*
 * Holds one legacy note row as plain settable properties, with one id field for each kind of
 * record a note may belong to.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A legacy note (call, meeting or note) with the records it is linked to.
    /// </summary>
    public class Note : BaseLegacyModel
    {
        public long OperatorId { get; set; }
        public long ToOperatorId { get; set; }
        /// <summary>
        /// Each of these link ids is a long, so any link that is not used reads 0.
        /// </summary>
        public long ProjectId { get; set; }
        public long ContactId { get; set; }
        public long PersonnelId { get; set; }
        public long DisputeCounter { get; set; }
        public DateTime? NoteDate { get; set; }
        /// <summary>
        /// Notes and NoteText are both kept, and nothing here relates one to the other.
        /// </summary>
        public string Notes { get; set; }
        public bool Notify { get; set; }
        /// <summary>
        /// Notify, NotifyDate and Notified are independent, so a date can be present while Notify
        /// is false.
        /// </summary>
        public DateTime? NotifyDate { get; set; }
        public bool Notified { get; set; }
        public bool IsActive { get; set; }
        public long NoteTypeId { get; set; }
        /// <summary>
        /// A long id, not an instance of the NoteLink class.
        /// </summary>
        public long NoteLink { get; set; }
        public long SubProjectId { get; set; }
        public long ContractId { get; set; }
        public long ParentId { get; set; }
        public string NoteText { get; set; }
        public string MeetingPurpose { get; set; }
        public string MeetingAgenda { get; set; }
        public string PhoneNumber { get; set; }
        public long EmployeeId { get; set; }
    }
}
