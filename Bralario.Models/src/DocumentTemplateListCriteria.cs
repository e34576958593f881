/*
 * Filter criteria for listing document templates by type, holding the chosen type and the options
 * offered; setting either property re-marks which option is selected, and a chosen type makes
 * IsDefault false.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System.Collections.Generic;
using WellKnown = Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Models
{
    public class DocumentTemplateListCriteria : FilterCriteria
    {
        private string _documentTemplateType = null;

        public string DocumentTemplateType
        {
            get { return _documentTemplateType; }
            set
            {
                _documentTemplateType = value;
                updateSelectedTypeOption();
            }
        }

        List<ListItemString> typeOptions = null;

        public List<ListItemString> TypeOptions
        {
            // An unset list reads as a fresh empty list each time, which is not stored, so items
            // added to it are lost.
            get { return typeOptions ?? new List<ListItemString>(); }
            set
            {
                typeOptions = value;
                updateSelectedTypeOption();
            }
        }        

        private void updateSelectedTypeOption()
        {
            if (typeOptions != null)
            {
                // Matching is exact, case-sensitive string equality: for type "A", only options
                // whose Value is "A" end up Selected and all others are cleared.
                typeOptions.ForEach(o => o.Selected = _documentTemplateType == o.Value);
            }
        }

        public override bool IsDefault()
        {
            if (!string.IsNullOrEmpty(_documentTemplateType)) return false;

            return base.IsDefault();
        }

        public bool IsListMode { get; set; }
    }
}
