/*
 * One text-only result row of a bulk invoice finalise, reporting the finalise outcome and any
 * error details.
 */
namespace Bralario.Models
{
  public class BulkActionFinaliseInvoiceResultDataRow
  {
    public string Number { get; set; }
    public string Date { get; set; }
    public string Project { get; set; }
    public string Contact { get; set; }
    public string Finalise { get; set; }
    public string ErrorDetails { get; set; }
  }
}
