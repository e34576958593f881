/*
 * Supplier record that mirrors StdConnectContact field for field. It carries a Synergy expense id
 * and bill id instead of an invoice id, and has no currency, payment method or provider id fields.
 * The constructor creates the nested address, web site and parent reference objects so their
 * members can be set at once. ConnectContactId exposes QboId through IConnectSupplier.
 */
using System;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectSupplier : StdConnectValidationErrors<QboValidationError>, IConnectSupplier<QboValidationError> {
    public StdConnectSupplier() {
      BillAddr = new StdConnectPhysicalAddress();
      ShipAddr = new StdConnectPhysicalAddress();
      WebSiteAddress = new QboWebSiteAddress();
      ParentRef = new QboReferenceType();
    }
    /// <summary>
    /// Reads QboId, so it is null until the supplier has a Qbo id.
    /// </summary>
    public string ConnectContactId { get { return QboId; } }
    public long SynergyExpenseId { get; set; }
    public long SynergyBillId { get; set; }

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
    public string DisplayName { get; set; }
    public string Action { get; set; }
    public string SyncToken { get; set; }
    public int Level { get; set; }

    /// <summary>
    /// Same layout as the contact's ToString but labelled QboSupplier; null fields print as empty
    /// text.
    /// </summary>
    public override string ToString() {
      return "QboSupplier QBOId " + QboId + " First Name " + FirstName + " last Name " + LastName + " Company " +
             CompanyName + " uniqueID " + SynergyUniqueId;
    }

  }
}
