/*
 * Holds one spreadsheet row describing a transaction. The type, date, staff, project hierarchy,
 * task, rates, quantity, note, expense type, tax rule, value and bill details arrive as cells
 * under ExcelColumn keys, and each named item has an id property with no key beside it. The date
 * text is kept with a nullable parsed DateTime, and Quantity and Value are decimal? so an empty
 * cell can stay null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
	public class ImportTransactionRow : ImportRow
    {
        [ExcelColumn("ImportTransactions_TransactionType")]
        public string TransactionType { get; set; }
        public long TransactionTypeId { get; set; }
        [ExcelColumn("ImportTransactions_Date")]
        public string Date { get; set; }
        public DateTime? ParsedDate { get; set; }
        [ExcelColumn("ImportTransactions_StaffName")]
        public string StaffName { get; set; }
        public long ContactId { get; set; }
        [ExcelColumn("ImportTransactions_ProjectName")]
        public string ProjectName { get; set; }
        public long ProjectId { get; set; }
        [ExcelColumn("ImportTransactions_PhaseName")]
        public string PhaseName { get; set; }
        public long PhaseId { get; set; }
        [ExcelColumn("ImportTransactions_StageName")]
        public string StageName { get; set; }
        public long StageId { get; set; }
        [ExcelColumn("ImportTransactions_TaskName")]
        public string TaskName { get; set; }
        public long TaskId { get; set; }
        /// <summary>
        /// Neither this flag nor TimesheetTaskId comes from a column; the flag defaults to false
        /// and the id to zero.
        /// </summary>
        public bool CreateFromTimesheetTasks { get; set; }
        public long TimesheetTaskId { get; set; }
        [ExcelColumn("ImportTransactions_RateName")]
        public string RateName { get; set; }
        public long RateId { get; set; }
        [ExcelColumn("ImportTransactions_OvertimeRateName")]
        public string OvertimeRateName { get; set; }
        public long OvertimeId { get; set; }
        [ExcelColumn("ImportTransactions_Quantity")]
        public decimal? Quantity { get; set; }
        /// <summary>
        /// MaxLength caps Note at 200 characters when the row is validated through DataAnnotations.
        /// </summary>
        [ExcelColumn("ImportTransactions_Note")]
        [MaxLength(200)]
        public string Note { get; set; }
        [ExcelColumn("ImportTransactions_ExpenseType")]
        public string ExpenseTypeName { get; set; }
        public long ExpenseTypeId { get; set; }
        [ExcelColumn("ImportTransactions_TaxRule")]
        public string TaxRule { get; set; }
        public long TaxRuleId { get; set; }
        [ExcelColumn("ImportTransactions_Value")]
        public decimal? Value { get; set; }
        [ExcelColumn("ImportTransactions_BillNumber")]
        public string BillNumber { get; set; }
        public long BillId { get; set; }
        [ExcelColumn("ImportTransactions_BillContactName")]
        public string BillContactName { get; set; }
        public long BillContactId { get; set; }
        [ExcelColumn("ImportTransactions_BillItemDescription")]
        public string BillItemDescription { get; set; }
        public long BillItemId { get; set; }
    }
}
