/*
 * Postal address with up to five address lines and separate Country and Countrycode fields. Every
 * member is a string that starts null, including those in the addresses the entity constructors
 * create.
 */
namespace Bralario.Data.QBO.Entities
{
  public class StdConnectPhysicalAddress
  {
    public string City { get; set; }

    public string Country { get; set; }

    public string CountrySubDivisionCode { get; set; }

    public string PostalCode { get; set; }

    public string Countrycode { get; set; }

    public string AddressLine1 { get; set; }

    public string AddressLine2 { get; set; }

    public string AddressLine3 { get; set; }

    public string AddressLine4 { get; set; }

    public string AddressLine5 { get; set; }

  }

}
