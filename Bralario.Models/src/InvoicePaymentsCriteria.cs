/*
 * Filter values for listing invoice payments: nullable ids and dates narrow the list, and ActiveId
 * keeps the base class's ActiveOptions selection in step with its value.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class InvoicePaymentsCriteria : FilterCriteria
    {
        public InvoicePaymentsCriteria()
        {

        }

        /// <summary>
        /// True only when OverrideIsDefault is false and Tags, Search and ActiveId are all null or
        /// empty; the id and date filters are not checked, so setting only ProjectId still counts
        /// as default.
        /// </summary>
        public override bool IsDefault()
        {
            return OverrideIsDefault == false && string.IsNullOrEmpty(Tags)
                 && string.IsNullOrEmpty(Search)
                 && string.IsNullOrEmpty(ActiveId);
        }


        public long? OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long? OfficeId { get; set; }
        public long? PaymentTypeId { get; set; }
        public long? InvoiceId { get; set; }

        private string _activeId = "";
        public string ActiveId
        {
            get
            {
                return _activeId;
            }
            set
            {
                // Null is stored as empty so the getter never returns null; each option is then
                // marked selected only if its Value equals the new id, e.g. "2" selects the option
                // valued "2" and clears the rest.
                _activeId = value == null ? "" : value;
                ActiveOptions.ForEach(o => o.Selected = o.Value == _activeId);
            }
        }


        public DateTime? Date { get; set; }

        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
    }
}
