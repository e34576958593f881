/*
 * One text-only result row of a bulk invoice send, reporting the send outcome and any error
 * details.
 */
namespace Bralario.Models
{
  public class BulkActionSendInvoiceResultDataRow
  {
    public string Number { get; set; }
    public string Date { get; set; }
    public string Project { get; set; }
    public string Contact { get; set; }
    public string Sent { get; set; }
    public string ErrorDetails { get; set; }
  }
}
