/*
 * Holds the filter settings for an invoice list and keeps the Selected flags of its dropdown
 * option lists in step with the chosen values. Each value setter marks the matching option in its
 * list. The Offices setter also re-marks its options when a new list arrives, so an office id and
 * the office list can be assigned in either order. IsDefault reports whether the criteria still
 * match their starting state.
 */
using System.Collections.Generic;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;

namespace Bralario.Models
{
    public class InvoicesCriteria : FilterCriteria
    {
        private long? _officeId;
        private List<ListItemString> _offices;
        private string _activeId = "";
        private string _invoiceType = "I";

        public InvoicesCriteria() : base()
        {
            HeaderDataOnly = false;
            // Starts with "I" selected, matching the initial _invoiceType, so the list and the
            // field agree before any setter runs.
            InvoiceTypes = new List<ListItemString> {
                new ListItemString { Value = "A", Text = Strings.All },
                new ListItemString { Value = "I", Text = Strings.Invoice, Selected = true },
                new ListItemString { Value = "W", Text = Strings.WriteOff },
                new ListItemString { Value = "C", Text = Strings.Credit },
                new ListItemString { Value = "D", Text = Strings.Cancel },
                new ListItemString { Value = "R", Text = Strings.Reversal },
            };
        }
        
        public bool HeaderDataOnly
        {
            get;set;
        }

        public override bool IsDefault()
        {
            // Only the override flag, tags, search, active id and invoice type are checked;
            // office, organisation, project and contact values don't change the result.
            return !OverrideIsDefault 
                && string.IsNullOrEmpty(Tags)
                && string.IsNullOrEmpty(Search)
                && string.IsNullOrEmpty(ActiveId)
                
                && _invoiceType == "I"; // Default is Invoice not All
        }

        public long? OrganisationId { get; set; }
        public long? ProjectId { get; set; }
        public long? ContactId { get; set; }
        public string ContactEmail { get; set; }

        public string ActiveId
        {
            get
            {
                return _activeId;
            }
            set
            {
                // Null is stored as an empty string, so IsDefault's IsNullOrEmpty check and the
                // option comparison treat null and "" alike.
                _activeId = value == null ? "" : value;
                ActiveOptions.ForEach(o => o.Selected = o.Value == _activeId);
            }
        }

        public string InvoiceType
        {
            get
            {
                return _invoiceType;
            }
            set
            {
                _invoiceType = value;
                InvoiceTypes.ForEach(o => o.Selected = _invoiceType == o.Value);
            }
        }
        public List<ListItemString> InvoiceTypes { get; set; }

        public long? OfficeId {
            get {
                return _officeId;
            }
            set {
                _officeId = value;
                updateSelectedOffice();
            }
        }

        public List<ListItemString> Offices {
            get {
                // Before a list is assigned this returns a new empty list on each call, so items
                // added to it are not kept.
                return _offices ?? new List<ListItemString>();
            }
            set {
                _offices = value;
                updateSelectedOffice();
            }
        }

        private void updateSelectedOffice()
        {
            if (_offices != null)
            {
                _offices.ForEach(o =>
                {
                    long o_long = 0;
                    // A value that fails to parse becomes 0, and a null OfficeId also compares as
                    // 0, so with no office chosen an option whose value is empty or non-numeric is
                    // marked selected.
                    long.TryParse(o.Value, out o_long);
                    o.Selected = _officeId.GetValueOrDefault(0) == o_long;
                });
            }
        }
    }
}
