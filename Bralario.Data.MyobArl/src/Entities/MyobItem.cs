/*
 * Holds a MYOB item. HasError is a separate flag that is not set from ValidationErrors, which the
 * constructor creates as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobItem
  {
    public MyobItem()
    {
      ValidationErrors = new List<string>();
    }
    public Guid ItemId { get; set; }
    public string Name { get; set; }
    public string Number { get; set; }
    public string Description { get; set; }
    public long SynergyInvoiceId { get; set; }
    public bool HasError { get; set; }
    public List<string> ValidationErrors { get; set; }
  }
}
