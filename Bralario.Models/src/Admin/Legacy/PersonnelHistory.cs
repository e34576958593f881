/*
 * Legacy personnel history entry. It ties a personnel id to a contact by id and name, with a leave
 * date, an active flag and a free-text note.
 */
using System;

namespace Bralario.Models.Admin.Legacy
{
    public class PersonnelHistory : BaseLegacyModel
    {
        public long PersonnelId { get; set; }
        public string ContactName { get; set; }
        public long ContactId { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so an unset leave date reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime LeftDate { get; set; }
        public bool IsActive { get; set; }
        public string Note { get; set; }

        public PersonnelHistory() : base() {}
    }
}
