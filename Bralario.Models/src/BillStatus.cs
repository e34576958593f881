/*
 * Pairs an id with a name for a bill status.
 */
using System.ComponentModel.DataAnnotations;
using Bralario.L10n;

namespace Bralario.Models
{
  public class BillStatus
  {
    public long Id { get; set; }
    public string Name { get; set; }
  }
}
