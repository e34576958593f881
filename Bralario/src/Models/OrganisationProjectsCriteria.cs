/*
 * Project criteria for an organisation view, tagged as criteria type 26, with its own filter
 * options placed before the inherited project status options.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using NodaTime;
namespace Bralario.Models {
    public class OrganisationProjectsCriteria : ProjectCriteria {
        public OrganisationProjectsCriteria() : base()
        {
            CriteriaType = 26;
            AddFilterOptions(true);

            // Set after AddFilterOptions, which does not read it.
            CustomFieldCriteria.CustomFieldFilterId = 1; // Main / Default
        }

        override protected void AddFilterOptions(bool setDefaultSelectedOptions = true) {
            FilterOptions.Add(new MultiSelectFilterOption(5,  500)); // Project Manager
            FilterOptions.Add(new MultiSelectFilterOption(16, 300)); // Project Type
            FilterOptions.Add(new MultiSelectFilterOption(8,  300)); // Project Parent
            FilterOptions.Add(new MultiSelectFilterOption(37, 300)); // Related Contact
            FilterOptions.Add(new SingleSelectFilterOption(39, 300)); // Timeband
            FilterOptions.Add(new MultiSelectFilterOption(40, 300)); // Office
            // ParentTypeId is fixed to 1 here, so this option reports a value as soon as
            // SelectedId is set.
            FilterOptions.Add(new CustomFieldFilterOption(38, 400) { ParentTypeId = 1}); // Main / Default

            // Called last, so the Project Active Status default selection is still applied, but it
            // sits after the seven options above.
            base.AddFilterOptions(setDefaultSelectedOptions);
        }
    }
}
