/*
 * Item record with a Qbo id, name, rate, income and expense account ids, and the Synergy invoice
 * or bill id it belongs to. It inherits validation errors, so problems can be recorded on the item
 * itself. ToString prints only name and Id.
 */
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectItem : StdConnectValidationErrors<QboValidationError>, IConnectLineItem<QboValidationError> {
    public string Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public decimal RatePercent { get; set; }
    public string SyncToken { get; set; }
    public string IncomeAccountId { get; set; }
    public string ExpenseAccountId { get; set; }
    public long SynergyInvoiceId { get; set; }
    public long SynergyBillId { get; set; }

    public override string ToString() {
      return "name " + Name + " Id " + Id;
    }
  }

}
