/*
 * Stores one contact's choices for a data export. These cover which project statuses and which
 * transaction statuses to include, whether to include credit notes, write-off credits and
 * cancelled invoices, and an export date. Each row is tied to a contact by ContactId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// What a contact's data feed (OData) export includes: which project and transaction statuses,
    /// and whether credit notes.
    /// </summary>
    public class ODataUserPreference : BasePracticeModelWithOrganisationId
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public long Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ContactId { get; set; }
        /// <summary>
        /// Only the Active choices are bool; the other status choices are strings whose accepted
        /// values are not set here, so callers must agree on the text they hold.
        /// </summary>
        public string ProjectIncludeProposal { get; set; }
        public bool ProjectIncludeActive { get; set; }
        public string ProjectIncludeOnHold { get; set; }
        public string ProjectIncludePendingInvoice { get; set; }
        public string ProjectIncludeComplete { get; set; }
        public string ProjectIncludeUnsuccessful { get; set; }
        public string TransactionIncludeProposal { get; set; }
        public bool TransactionIncludeActive { get; set; }
        public string TransactionIncludeOnHold { get; set; }
        public string TransactionIncludePendingInvoice { get; set; }
        public string TransactionIncludeComplete { get; set; }
        public string TransactionIncludeUnsuccessful { get; set; }
        public bool IncludeCreditNotes { get; set; }
        public bool IncludeWriteOffCredits { get; set; }
        public bool IncludeCancelledInvoices { get; set; }
        /// <summary>
        /// ExportDate is non-nullable, so an unset value reads DateTime.MinValue.
        /// </summary>
        public DateTime ExportDate { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
