/*
 * Holds a MYOB job. IsHeader is nullable, so null means the value was never set and is not the
 * same as false.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobJob
  {
    public MyobJob()
    {
      ValidationErrors = new List<string>();
    }
    public Guid JobId { get; set; }
    public string Name { get; set; }
    public string Number { get; set; }
    public string Description { get; set; }
    public List<string> ValidationErrors { get; set; }
    public bool? IsHeader { get; set; }
  }
}
