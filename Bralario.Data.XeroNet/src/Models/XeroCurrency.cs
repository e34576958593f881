/*
 * Local copy of a service currency's code and description.
 */
using I = Xero.Api.Core.Model;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// A currency enabled in the connected organisation.
    /// </summary>
    public class XeroCurrency
    {
        /// <summary>
        /// Builds the local currency from the service one, despite its name; null input throws.
        /// </summary>
        public static XeroCurrency ConvertToModel(I.Currency model)
        {
            return new XeroCurrency
            {
                Code = model.Code,
                Description = model.Description
            };
        }

        public string Code { get; set; }
        public string Description { get; set; }
    }
}
