/*
 * One text-only result row of a bulk finalise and send of invoices, reporting both outcomes and
 * any error details.
 */
namespace Bralario.Models
{
  public class BulkActionFinaliseAndSendInvoiceResultDataRow
  {
    public string Number { get; set; }
    public string Date { get; set; }
    public string Project { get; set; }
    public string Contact { get; set; }
    public string Finalise { get; set; }
    public string Sent { get; set; }
    public string ErrorDetails { get; set; }
  }
}
