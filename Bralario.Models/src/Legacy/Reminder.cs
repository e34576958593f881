using System;
using System.Collections.Generic;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// A reminder set on a legacy record for a staff member.
    /// </summary>
    public class Reminder : BaseLegacyModel
    {
        public long ParentTypeId { get; set; }
        public long ParentId { get; set; }
        public DateTime? ReminderDate { get; set; }
        public string ReminderText { get; set; }
        public bool IsActive { get; set; }
        public long StaffId { get; set; }
    }
}
