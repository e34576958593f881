/*
 * Holds a supplier card with its billing and street address. The fields mirror MyobContact, but
 * there are no customer or supplier flags and no matching method. The constructor creates
 * ValidationErrors so that it starts empty rather than null. DisplayName is computed on each read
 * and never stored.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobSupplier
  {
    public MyobSupplier()
    {
      ValidationErrors = new List<string>();
    }

    public Guid SupplierID { get; set; }
    public string SupplierType { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Name { get; set; }
    public string CardID { get; set; }
    public bool IsIndividual { get; set; }
    public string ABN { get; set; }
    public bool IsReportable { get; set; }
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
    public long SynergyExpenseId { get; set; }
    public long SynergyBillId { get; set; }
    public long SynergyContactId { get; set; }
    public int SynergyContactTypeId { get; set; }
    public string SynergyContactName { get; set; }
    public string Description { get; set; }
    public bool UseBillingAddress { get; set; }
    public string Action { get; set; }
    public string RowVersion { get; set; }
    public List<string> ValidationErrors { get; set; }

    /// <summary>
    /// For individuals this is FirstName and LastName joined by a space, and a null part leaves an
    /// empty slot: LastName "Lee" with a null FirstName gives " Lee". Other suppliers use Name.
    /// </summary>
    public string DisplayName
    {
      get { return IsIndividual ? string.Format("{0} {1}", FirstName, LastName) : Name; }
    }
  }
}
