/*
 * Holds a MYOB tax code's id, code, description and its rate as a double.
 */
using System;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobTaxCode
  {
    public Guid TaxCodeID { get; set; }
    public string Code { get; set; }
    public string Description { get; set; }
    public double Rate { get; set; }
  }
}
