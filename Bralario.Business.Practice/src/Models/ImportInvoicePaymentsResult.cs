/*
 * Reports a payments import in two parts, one for invoice payments and one for bill payments, each
 * with counts, failed rows, tag and file name.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    /// <summary>
    /// The constructor creates both part results, so neither is null unless replaced; this
    /// ResultFileName sits beside each part's own ResultFileName.
    /// </summary>
    public class ImportPaymentsResult
    {
        public ImportPaymentsResult()
        {
            ImportInvoicePaymentsResult = new ImportInvoicePaymentsResult();
            ImportBillPaymentsResult = new ImportBillPaymentsResult();
        }
        
        public string ResultFileName { get; set; }

        public ImportInvoicePaymentsResult ImportInvoicePaymentsResult { get; set; }

        public ImportBillPaymentsResult ImportBillPaymentsResult { get; set; }
    }

    /// <summary>
    /// The invoice and bill results have the same shape and differ only in the row type held in
    /// FailedRecords.
    /// </summary>
    public class ImportInvoicePaymentsResult
    {
        public ImportInvoicePaymentsResult()
        {
            FailedRecords = new List<ImportInvoicePaymentRow>();
        }

        public int ImportedCount { get; set; }

        public int SkippedCount { get; set; }

        public List<ImportInvoicePaymentRow> FailedRecords { get; set; }

        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }

    public class ImportBillPaymentsResult
    {
        public ImportBillPaymentsResult()
        {
            FailedRecords = new List<ImportBillPaymentRow>();
        }

        public int ImportedCount { get; set; }

        public int SkippedCount { get; set; }

        public List<ImportBillPaymentRow> FailedRecords { get; set; }

        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }
}
