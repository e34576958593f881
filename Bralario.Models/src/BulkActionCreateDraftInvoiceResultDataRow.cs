/*
 * One result row of a bulk draft invoice creation, with every field held as text, including both
 * outcome columns and error details.
 */
namespace Bralario.Models
{
  public class BulkActionCreateDraftInvoiceResultDataRow
  {
    public string InvoiceNumber { get; set; }
    public string InvoiceDate { get; set; }
    public string Project { get; set; }
    public string Contact { get; set; }
    public string Created { get; set; }
    public string ApprovalsCreated { get; set; }
    public string ErrorDetails { get; set; }
  }
}
