/*
 * Invoice criteria scoped to one contact. It tags itself as criteria type 25 and extends the
 * inherited invoice filter list with project and project manager options.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models {
    public class ContactInvoicesCriteria : InvoicesCriteria {

        public ContactInvoicesCriteria() : base()
        {
            CriteriaType = 25;
            AddFilterOptions(true);
        }

        public ContactInvoicesCriteria(long contactId) : base()
        {
            CriteriaType = 25;
            AddFilterOptions(true);

            // ContactId is set after the filter options are built, because building them does not
            // read it.
            ContactId = contactId;
        }

        override protected void AddFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // Calling the base method first keeps the shared invoice options, including the
            // default Invoice Type selection, ahead of the two contact-specific options.
            base.AddFilterOptions(setDefaultSelectedOptions);

            FilterOptions.Add(new MultiSelectFilterOption(8,  300)); // Project
            FilterOptions.Add(new MultiSelectFilterOption(36, 500)); // Project Manager
        }
    }
}
