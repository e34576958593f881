/*
 * Holds one address in the flat shape the invoice API returns. CopyFromAddress fills it from an
 * Address, while InvoiceDetailsJson.CopyFromInvoice sets the same fields inline instead of calling
 * it.
 */
namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceAddressJson
    {
        public long Id { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string Town { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        public string Country { get; set; }

        public decimal Latitude { get; set; }
        
        public decimal Longitude { get; set; }
        
        /// <summary>
        /// A plain settable flag that is not worked out from the address fields.
        /// </summary>
        public bool HasAddress { get; set; }
        
        public string Singleline { get; set; }
        
        public string Multiline { get; set; }


        /// <summary>
        /// Latitude, Longitude, HasAddress and Multiline are not copied and keep their defaults,
        /// which are zero, false and null.
        /// </summary>
        public static InvoiceAddressJson CopyFromAddress(Address address)
        {
            // A null address throws a NullReferenceException, because its members are read without
            // a check.
            return new InvoiceAddressJson
            {
                Id = address.Id,
                Address1 = address.Address1,
                Address2 = address.Address2,
                Town = address.Town,
                State = address.State,
                ZipCode = address.ZipCode,
                Country = address.Country,
                Singleline = address.Singleline
            };
        }
    }
}
