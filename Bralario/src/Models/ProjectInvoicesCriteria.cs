/*
 * Invoice criteria for a single project, tagged as criteria type 24. It adds an account manager
 * option after the shared invoice options.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models {
    public class ProjectInvoicesCriteria : InvoicesCriteria {

        public ProjectInvoicesCriteria() : base()
        {
            CriteriaType = 24;
            AddFilterOptions(true);
        }

        public ProjectInvoicesCriteria(long projectId) : base()
        {
            CriteriaType = 24;
            AddFilterOptions(true);

            // ProjectId comes from InvoicesCriteria and is set after the options are built, since
            // building them does not depend on it.
            ProjectId = projectId;
        }

        override protected void AddFilterOptions(bool setDefaultSelectedOptions = true)
        {
            base.AddFilterOptions(setDefaultSelectedOptions);

            FilterOptions.Add(new MultiSelectFilterOption(33, 300)); // Account Manager
        }
    }
}
