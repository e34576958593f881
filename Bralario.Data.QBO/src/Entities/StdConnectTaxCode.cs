/*
 * Tax code record whose IConnectTaxCode id, code and name read QboId, Code and Name;
 * SalesTaxRateIds and PurchaseTaxRateIds hold rate ids and stay null until set.
 */
using System.Collections.Generic;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectTaxCode : IConnectTaxCode {
    public string ConnectTaxCodeId { get { return QboId; } }
    public string ConnectTaxCode { get {
        return Code;
      } }
    public string ConnectCodeName {
      get {
        return Name;
      }
    }
    public string QboId { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool Taxable { get; set; }
    public List<string> SalesTaxRateIds { get; set; }
    public List<string> PurchaseTaxRateIds { get; set; }
  }
}
