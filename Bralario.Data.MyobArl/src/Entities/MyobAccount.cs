/*
 * Holds a MYOB account's Guid id, name, display id, number and type as plain values.
 */
using System;

namespace Bralario.Data.MyobArl.Entities
{

  public class MyobAccount
  {
    public Guid AccountID { get; set; }
    public string Name { get; set; }
    public string DisplayID { get; set; }
    public int Number { get; set; }
    public string Type { get; set; }
  }
}
