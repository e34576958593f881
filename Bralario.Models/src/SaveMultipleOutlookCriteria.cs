/*
 * Request shape for an Outlook save that covers many staff at once. It holds organisation, tenant
 * and owner details, then one entry per staff member with their email addresses and approval and
 * access dates.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class SaveMultipleOutlookCriteria
    {
        public SaveMultipleOutlookCriteria()
        {
        }

        public long OrganisationId { get; set; }
        public string Slug { get; set; }
        public string OfficeIntegrationTenantId { get; set; }
        public string OwnerEmail { get; set; }
        /// <summary>
        /// The constructor does not set this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<SaveMultipleOutlookStaff> AllOrganisationStaff { get; set; }
    }

    public class SaveMultipleOutlookStaff
    {
        public long StaffId { get; set; }
        public List<string> StaffEmails { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// Each nullable date has an int field beside it. Nothing here derives one from the other,
        /// so whoever fills the object must set both.
        /// </summary>
        public DateTime? LastAppApprovalDate { get; set; }
        public int LastAppApprovalDateAsInt { get; set; }
        public DateTime? LastAccessedInboxAssistant { get; set; }
        public int LastAccessedInboxAssistantAsInt { get; set; }
    }
}
