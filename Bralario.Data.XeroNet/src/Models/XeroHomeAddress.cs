/*
 * Copies a payroll home address from the Xero library into a local model, field by field. Region
 * is cast from the library's value to XeroState by its underlying number, so both enums must keep
 * matching numbers.
 */
using X = Xero.Api.Payroll.Australia;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroHomeAddress
    {
        public static XeroHomeAddress ConvertFromModel(X.Model.HomeAddress model)
        {
            return new XeroHomeAddress
            {
                AddressLine1 = model.AddressLine1,
                AddressLine2 = model.AddressLine2,
                City = model.City,
                Country = model.Country,
                PostalCode = model.PostalCode,
                Region = (XeroState)model.Region
            };
        }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public int PostalCode { get; set; }
        public XeroState Region { get; set; }
    }
}
