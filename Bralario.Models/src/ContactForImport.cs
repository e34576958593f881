/*
 * Holds the fields for importing one contact through the API, with a main address and a separate
 * billing address, and treats the contact as a company by default.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    /// <summary>
    /// class to represent the data required to import a single Contact via the API
    /// </summary>
    public class ContactForImport
    {
        public ContactForImport()
        {
            // Both this line and the property initializer set true, so an imported contact counts
            // as a company unless the caller sets IsCompany to false.
            this.IsCompany = true;
        }

        /// <summary>
        /// created or recreated
        /// </summary>
        public bool IsNew { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CardID { get; set; }
        public bool IsCompany { get; set; } = true;
        public bool IsSupplier { get; set; }
        public bool IsClient { get; set; }
        public string Mobile { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Town { get; set; }
        public string State { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        /// <summary>
        /// The billing fields mirror Address1 through Country, so the billing address can differ
        /// from the main one.
        /// </summary>
        public string BillingAddress1 { get; set; }
        public string BillingAddress2 { get; set; }
        public string BillingTown { get; set; }
        public string BillingState { get; set; }
        public string BillingPostcode { get; set; }
        public string BillingCountry { get; set; }
    }
}
