/*
 * Collects the outcome of an invoice import: counts of imported rows of five kinds, the failed
 * rows of each kind, and job, tag and result-file strings. The imported counts are plain setters
 * the caller must keep up. Each failed count is read live from its list, so adding a row to a
 * Failed list raises the matching count at once.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ImportInvoicesResult
    {
        /// <summary>
        /// Creating all five lists here lets the count getters run on a fresh result without a null
        /// check.
        /// </summary>
        public ImportInvoicesResult()
        {
            FailedInvoices = new List<ImportInvoicesRow>();
            FailedInvoiceStages = new List<ImportInvoiceStagesRow>();
            FailedInvoicedTransactions = new List<ImportInvoicedTransactionsRow>();
            FailedCreditNotes = new List<ImportCreditNoteRow>();
            FailedCreditNoteStages = new List<ImportCreditNoteStageRow>();
        }
        
        public string JobId { get; set; }
        public int ImportedInvoicesCount { get; set; }
        public int ImportedInvoiceStagesCount { get; set; }
        public int ImportedInvoicedTransactionsCount { get; set; }
        public int ImportedCreditNotesCount { get; set; }
        public int ImportedCreditNoteStagesCount { get; set; }
        /// <summary>
        /// Each list must stay non-null, because its count getter below reads Count with no null
        /// check.
        /// </summary>
        public List<ImportInvoicesRow> FailedInvoices { get; set; }
        public List<ImportInvoiceStagesRow> FailedInvoiceStages { get; set; }
        public List<ImportInvoicedTransactionsRow> FailedInvoicedTransactions { get; set; }
        public List<ImportCreditNoteRow> FailedCreditNotes { get; set; }
        public List<ImportCreditNoteStageRow> FailedCreditNoteStages { get; set; }

        /// <summary>
        /// Computed, not stored: with two rows in FailedInvoices this returns 2.
        /// </summary>
        public int FailedSkippedInvoicesCount { get { return FailedInvoices.Count; }}
        public int FailedSkippedInvoiceStagesCount { get { return FailedInvoiceStages.Count; } }
        public int FailedSkippedInvoicedTransactionsCount { get { return FailedInvoicedTransactions.Count; } }
        public int FailedSkippedCreditNotesCount { get { return FailedCreditNotes.Count; } }
        public int FailedSkippedCreditNoteStagesCount { get { return FailedCreditNoteStages.Count; } }
        public string Tag { get; set; }

        public string ResultFileName { get; set; }
    }
}
