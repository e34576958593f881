/*
 * Carries the options for filtering notes, on top of the inherited filter criteria; it holds
 * values only and does no filtering itself.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Bralario.Models;

namespace Bralario.Infrastructure.Concrete
{
    public class NoteCriteria : FilterCriteria
    {

        /// <summary>
        /// Private notes are included and opportunity data excluded unless a caller changes them;
        /// every other property keeps its type default, so the id properties start at 0, the lists
        /// and strings at null, and both activity dates unset.
        /// </summary>
        public NoteCriteria()
        {
            IncludePrivate = true;
            OpportunityData = false;
        }


        public long StaffId { get; set; }
        public long ProjectId { get; set; }
        public long StageId { get; set; }
        public long TaskId { get; set; }
        public long ContactId { get; set; }
        public bool CreatedByCurrentUser { get; set; }
        public long InvoiceId { get; set; }
        public long PortalId { get; set; }
        public long ChatId { get; set; }
        public bool IncludePrivate { get; set; }
        public long ShareSetId { get; set; }
        public long PurchaseOrderId { get; set; }
        public List<long> ResourcedStaffIds { get; set; }
        public List<long> ResourcedRateIds { get; set; }
        public string ContextType { get; set; }
        public long ContextId { get; set; }
        public long OrganisationId { get; set; }
        public long NoteTypeId { get; set; }
        public DateTime? ActivityDate { get; set; }
        public DateTime? MaxActivityDate { get; set; }
        public string ActivityDateEqualityOperator { get; set; }
        public bool? OpportunityData { get; set; }
    }
}
