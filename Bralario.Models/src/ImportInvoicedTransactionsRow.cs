/*
 * Describes one invoiced-transaction row of an import sheet. Each tagged column holds text or a
 * nullable amount, and most are paired with an untagged id set in code. What an unset id reads
 * depends on its type: PhaseId, StaffId, TaskId, ExpenseTypeId, BillId, BillContactId and
 * BillItemId read null, while StageId, RateId and TaxRuleId read 0. The bill fields sit on the
 * same row as the invoice fields, so one row can reference both.
 */
using System;

namespace Bralario.Models
{
    public class ImportInvoicedTransactionsRow : ImportRow
    {
        [ExcelColumn("ImportInvoicedTransactions_InvoiceNumber")]
        public string InvoiceNumber { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_PhaseName")]
        public string PhaseName { get; set; }

        public long? PhaseId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_StageName")]
        public string StageName { get; set; }

        public long StageId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_Type")]
        public string Type { get; set; }

        /// <summary>
        /// An int, unlike the long ids around it, and it reads 0 until set.
        /// </summary>
        public int TransactionTypeId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_Date")]
        public string Date { get; set; }

        /// <summary>
        /// Null until set, while Date keeps the raw text.
        /// </summary>
        public DateTime? ParsedDate { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_StaffName")]
        public string StaffName { get; set; }

        public long? StaffId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_TaskName")]
        public string TaskName { get; set; }

        public long? TaskId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_RateName")]
        public string RateName { get; set; }

        public long RateId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_Quantity")]
        public decimal? Quantity { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_Note")]
        public string Note { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_ExpenseType")]
        public string ExpenseType { get; set; }

        public long? ExpenseTypeId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_TaxRule")]
        public string TaxRule { get; set; }

        public long TaxRuleId { get; set; }

        /// <summary>
        /// RateValue, InvoicedValue, Cost and CreditValue are nullable decimals, so each can be
        /// null apart from 0. Quantity above works the same way.
        /// </summary>
        [ExcelColumn("ImportInvoicedTransactions_RateValue")]
        public decimal? RateValue { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_InvoicedValue")]
        public decimal? InvoicedValue { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_Cost")]
        public decimal? Cost { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_BillNumber")]
        public string BillNumber { get; set; }

        public long? BillId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_BillContactName")]
        public string BillContactName { get; set; }
        public long? BillContactId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_BillItemDescription")]
        public string BillItemDescription { get; set; }

        public long? BillItemId { get; set; }

        [ExcelColumn("ImportInvoicedTransactions_CreditValue")]
        public decimal? CreditValue { get; set; }
    }
}
