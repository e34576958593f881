/*
 * Flattened summary of a contact for list display, with preformatted name, role and project
 * strings, audit dates, status flags and four tooltip texts. The empty constructor leaves every
 * property at its default, so strings and ContactStatusId start null.
 */
using System;

namespace Bralario.Models.Api.v3.Contacts
{
    public class ContactSummaryJson
    {
        public ContactSummaryJson()
        { }

        public long Id { get; set; }
        public string Name { get; set; }
        public string PrimaryContactNameDisplay { get; set; }
        public string ManagerContactNameDisplay { get; set; }
        public long ContactTypeId { get; set; }
        public string RoleDisplay { get; set; }
        public bool IsActive { get; set; }
        public long ProjectId { get; set; }
        public string ProjectNameDisplay { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// Nullable, unlike ContactTypeId, so a contact may have no status at all.
        /// </summary>
        public long? ContactStatusId { get; set; }
        public bool IsStaff { get; set; }
        public string StatusTooltip { get; set; }
        public string EmailTooltip { get; set; }
        public string TagsTooltip { get; set; }
        public string RolesTooltip { get; set; }
    }
}
