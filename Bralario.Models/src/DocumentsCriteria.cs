/*
 * Holds the filter values for listing documents, on top of the shared FilterCriteria base. The
 * nullable ids, dates and HasComments can be left unset, while OrganisationId, IncludeAttachments,
 * SearchAll and ShowImagesOnly always carry a value.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Filter for document lists: by project, folder, contact or staff member, date range,
    /// extension and comments.
    /// </summary>
    public class DocumentsCriteria : FilterCriteria
    {
        public long? ContactId { get; set; }
        public DateTime? EndDate { get; set; }
        public string Extension { get; set; }
        public long? FolderId { get; set; }
        /// <summary>
        /// Nullable, so it has three states: true, false, or unset.
        /// </summary>
        public bool? HasComments { get; set; }
        public bool IncludeAttachments { get; set; }
        /// <summary>
        /// Sort field for invoice documents, paired with the next flag, which defaults to false.
        /// </summary>
        public string InvoiceDocumentOrderByField { get; set; }
        public bool InvoiceDocumentOrderByFieldAscending { get; set; }
        public long OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public bool SearchAll { get; set; }
        public long? SecurityStaffId { get; set; }
        public string SetName { get; set; }
        public bool ShowImagesOnly { get; set; }
        public long? StaffId { get; set; }
        public DateTime? StartDate { get; set; }
        public string UserName { get; set; }
    }
}
