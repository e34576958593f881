/*
 * Copies one component of a tax rate from the Xero library, keeping its name, its rate and its
 * IsCompound flag, which stays null when the library leaves it unset.
 */
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroTaxComponent
    {
        public static XeroTaxComponent ConvertFromModel(I.TaxComponent model)
        {
            return new XeroTaxComponent
            {
                IsCompound = model.IsCompound,
                Name = model.Name,
                Rate = model.Rate
            };
        }
        public bool? IsCompound { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
    }
}
