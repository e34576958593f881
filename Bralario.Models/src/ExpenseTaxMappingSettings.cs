using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// a model for setting up the Expenses TaxMapping.
    /// </summary>
    public class ExpenseTaxMappingSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExpenseTaxMappingSettings"/> class.
        /// </summary>
        public ExpenseTaxMappingSettings()
        {
            // Starts empty, so an unmapped tax code shows up as a missing key rather than a null
            // dictionary.
            TaxMapping = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets or sets the Expense Tax Code Mapping
        /// </summary>
        /// <value>
        /// The Expense Tax's Mapping .
        /// </value>
        [Display(Name = "Expenses tax mapping")]
        public Dictionary<string, string> TaxMapping { get; set; }
    }


}
