/*
 * Contact record that carries Synergy-side identifiers next to the Qbo fields of a customer, plus
 * the QboReferenceType and QboWebSiteAddress shapes it nests. Validation errors and warnings come
 * from the StdConnectValidationErrors base, and ConnectContactId exposes QboId to code that works
 * through IConnectContact.
 */
using System;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
    public class StdConnectContact : StdConnectValidationErrors<QboValidationError>, IConnectContact<QboValidationError> {
    /// <summary>
    /// Creates empty billing and shipping addresses, a web site address and a parent reference, so
    /// callers can set nested fields such as BillAddr.City without a null check; the string members
    /// of those objects still start null.
    /// </summary>
    public StdConnectContact() {
      BillAddr = new StdConnectPhysicalAddress();
      ShipAddr = new StdConnectPhysicalAddress();
      WebSiteAddress = new QboWebSiteAddress();
      ParentRef = new QboReferenceType();
    }

    /// <summary>
    /// Reads through to QboId, so setting QboId is the only way to change it, and it is null until
    /// then.
    /// </summary>
    public string ConnectContactId { get { return QboId; } }
    public long SynergyInvoiceId { get; set; }

    public long SynergyContactId { get; set; }
    public int SynergyContactTypeId { get; set; }
    public string SynergyUniqueId { get; set; }
    public string SynergyContactName { get; set; }
    public bool IsCustomer { get; set; }
    public bool IsSupplier { get; set; }
    public string QboId { get; set; }
    public QboReferenceType ParentRef { get; set; }
    public string CompanyName { get; set; }
    public string Title { get; set; }
    public string FirstName { get; set; }
    public string MiddleName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public QboWebSiteAddress WebSiteAddress { get; set; }
    public string Phone { get; set; }
    public string Mobile { get; set; }
    public string Fax { get; set; }
    public string AlternatePhone { get; set; }
    public string Description { get; set; }
    public bool IsCompany { get; set; }
    public StdConnectPhysicalAddress ShipAddr { get; set; }
    public bool UseBillingAddress { get; set; }
    public StdConnectPhysicalAddress BillAddr { get; set; }
    public string ProviderContactUniqueId { get; set; }
    public string DisplayName { get; set; }

    public string Action { get; set; }
    public string SyncToken { get; set; }
    public int Level { get; set; }

    public bool IsForeignCurrency { get; set; }
    public string ForeignCurrencyCode { get; set; }
    public string ForeignCurrencyName { get; set; }
    public string PaymentMethodId { get; set; }

    /// <summary>
    /// String concatenation turns null fields into empty text, so a contact with nothing set still
    /// prints its labels without throwing.
    /// </summary>
    public override string ToString() {
      return "QboContact QBOId " + QboId + " First Name " + FirstName + " last Name " + LastName + " Company " +
             CompanyName + " uniqueID " + SynergyUniqueId;
    }
  }

  public class QboReferenceType {
    public string name { get; set; }

    public string type { get; set; }

    public string Value { get; set; }
  }

    public class QboWebSiteAddress {
    public string Id { get; set; }
    public string URI { get; set; }
    public bool Default { get; set; }
    public bool DefaultSpecified { get; set; }
    public string Tag { get; set; }
  }
}
