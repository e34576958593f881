/*
 * Holds a MYOB card with its billing and street address. The constructor creates ValidationErrors
 * so that it starts empty rather than null. DisplayName and isMatch are computed from the stored
 * fields on each call and are never stored themselves.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobContact
  {
    public MyobContact()
    {
      ValidationErrors = new List<string>();
    }

    public Guid ContactID { get; set; }
    public string ContactType { get; set; }
    /// <summary>
    /// Read from ContactType ("Customer" or "Supplier").
    /// </summary>
    public bool IsCustomer { get { return ContactType == "Customer"; } }
    /// <summary>
    /// The comparison is exact and case-sensitive, so a null or unrecognised ContactType makes both
    /// IsCustomer and IsSupplier false.
    /// </summary>
    public bool IsSupplier { get { return ContactType == "Supplier"; } }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Name { get; set; }
    public string CardID { get; set; }
    public bool IsIndividual { get; set; }
    public string ABN { get; set; }
    public bool IsReportable { get; set; }
    public bool IsActive { get; set; }
    public string BillToStreet { get; set; }
    public string BillToCity { get; set; }
    public string BillToState { get; set; }
    public string BillToPostCode { get; set; }
    public string BillToCountry { get; set; }
    public string BillToPhone1 { get; set; }
    public string BillToPhone2 { get; set; }
    public string BillToPhone3 { get; set; }
    public string BillToFax { get; set; }
    public string BillToEmail { get; set; }
    public string BillToWebsite { get; set; }
    public string AddressStreet { get; set; }
    public string AddressCity { get; set; }
    public string AddressState { get; set; }
    public string AddressPostCode { get; set; }
    public string AddressCountry { get; set; }
    public long SynergyInvoiceId { get; set; }
    public long SynergyContactId { get; set; }
    public int SynergyContactTypeId { get; set; }
    public string SynergyContactName { get; set; }
    public string Description { get; set; }
    public bool UseBillingAddress { get; set; }
    public string Action { get; set; }
    public string RowVersion { get; set; }
    public List<string> ValidationErrors { get; set; }

    /// <summary>
    /// For individuals this is FirstName and LastName joined by a space, so a null LastName still
    /// leaves the trailing space: FirstName "Ann" gives "Ann ". Other cards use Name.
    /// </summary>
    public string DisplayName
    {
      get { return IsIndividual ? string.Format("{0} {1}", FirstName, LastName) : Name; }
    }

    /// <summary>
    /// The same card as the practice contact: CardID equals the contact's unique id, its staff id
    /// for staff and its card id otherwise.
    /// </summary>
    public bool isMatch(Contact contact)
    {
      // A null contact throws. The string comparison is case-sensitive, and a null CardID matches
      // a null id on the contact's side.
      return CardID == (contact.IsStaff ? contact.StaffId : contact.CardId);
    }
  }
}
