// Stand-in for the MYOB AccountRight SDK (not served here): the card records (customers,
// suppliers, employees) with the fields Bralario.Data.MyobArl reads and writes.
using System.Collections.Generic;

namespace MYOB.AccountRight.SDK.Contracts.Version2.Contact
{
    public class Contact : BaseEntity
    {
        public string DisplayID { get; set; }
        public bool IsIndividual { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Location 1 is the billing address, 2 the shipping address.
        /// </summary>
        public IEnumerable<Address> Addresses { get; set; }
    }

    public class Address
    {
        public int Location { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostCode { get; set; }
        public string Country { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Phone3 { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }
    }

    public class Customer : Contact
    {
        public CustomerSellingDetails SellingDetails { get; set; }
    }

    public class CustomerSellingDetails
    {
        public string ABN { get; set; }
        public TaxCodeLink TaxCode { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
    }

    public class Supplier : Contact
    {
        public SupplierBuyingDetails BuyingDetails { get; set; }
    }

    public class SupplierBuyingDetails
    {
        public string ABN { get; set; }
        public bool IsReportable { get; set; }
        public TaxCodeLink TaxCode { get; set; }
        public TaxCodeLink FreightTaxCode { get; set; }
    }

    /// <summary>
    /// Empty in this stub, unlike the SDK's Employee card, which carries more fields of its own,
    /// such as links to the employee's payroll and payment details.
    /// </summary>
    public class Employee : Contact
    {
    }
}
