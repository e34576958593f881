/*
 * Invoice criteria for an organisation view, tagged as criteria type 23. It adds project, account
 * manager and project manager options after the shared invoice options.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models {
    public class OrganisationInvoicesCriteria : InvoicesCriteria {

        public OrganisationInvoicesCriteria() : base()
        {
            CriteriaType = 23;
            AddFilterOptions(true);
        }

        override protected void AddFilterOptions(bool setDefaultSelectedOptions = true)
        {
            // Base options come first, so the default Invoice Type selection is kept and the list
            // ends with entity types 8, 33 and 36.
            base.AddFilterOptions(setDefaultSelectedOptions);

            FilterOptions.Add(new MultiSelectFilterOption(8,  300)); // Project
            FilterOptions.Add(new MultiSelectFilterOption(33, 300)); // Account Manager
            FilterOptions.Add(new MultiSelectFilterOption(36, 500)); // Project Manager
        }
    }
}
