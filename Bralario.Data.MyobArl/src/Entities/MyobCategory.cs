/*
 * Holds a MYOB category's Guid id, display id, name, description and active flag.
 */
using System;

namespace Bralario.Data.MyobArl.Entities
{
  public class MyobCategory
  {
    public Guid CategoryId { get; set; }
    public string DisplayId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsActive { get; set; }
  }
}
