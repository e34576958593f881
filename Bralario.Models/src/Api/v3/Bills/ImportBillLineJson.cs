/*
 * Exposes one imported bill line row to the UI, pairing raw text such as ExpenseType and TaxRule
 * with their resolved ids. CopyToViewModel copies each field of an ImportBillLineRow one to one,
 * with no lookups, parsing or checks.
 */
namespace Bralario.Models.Api.v3.Bills
{
    using System.Collections.Generic;

    public class ImportBillLineJson
    {
        public long Id { get; set; }

        public long? ParentId { get; set; }

        public long DatabaseId { get; set; }

        public string ImportJobId { get; set; }

        public string ImportJobTag { get; set; }

        /// <summary>
        /// BillNumber and BillContact are kept on each line as imported.
        /// </summary>
        public string BillNumber { get; set; }

        public string BillContact { get; set; }

        public long ContactId { get; set; }

        public string LineDescription { get; set; }

        public string ExpenseType { get; set; }

        /// <summary>
        /// Nullable, unlike TaxRuleId, so a line can carry no expense type.
        /// </summary>
        public long? ExpenseTypeId { get; set; }

        /// <summary>
        /// Qty and the amounts are nullable, so a missing value stays null instead of becoming 0.
        /// </summary>
        public decimal? Qty { get; set; }

        public decimal? SubTotal { get; set; }

        public decimal? Tax { get; set; }

        public string TaxRule { get; set; }

        public long TaxRuleId { get; set; }

        public decimal? Total { get; set; }

        /// <summary>
        /// Set from the row as it is; it is not derived from Errors.
        /// </summary>
        public bool HasError { get; set; }

        public List<string> Errors { get; set; }

        public bool Skipped { get; set; }

        public static ImportBillLineJson CopyToViewModel(ImportBillLineRow row)
        {
            ImportBillLineJson viewModel = new ImportBillLineJson();
            viewModel.Id = row.Id;
            viewModel.ParentId = row.ParentId;
            viewModel.DatabaseId = row.DatabaseId;
            viewModel.ImportJobId = row.ImportJobId;
            viewModel.ImportJobTag = row.ImportJobTag;
            viewModel.BillNumber = row.BillNumber;
            viewModel.BillContact = row.BillContact;
            viewModel.ContactId = row.ContactId;
            viewModel.LineDescription = row.LineDescription;
            viewModel.ExpenseType = row.ExpenseType;
            viewModel.ExpenseTypeId = row.ExpenseTypeId;
            viewModel.Qty = row.Qty;
            viewModel.SubTotal = row.SubTotal;
            viewModel.Tax = row.Tax;
            viewModel.TaxRule = row.TaxRule;
            viewModel.TaxRuleId = row.TaxRuleId;
            viewModel.Total = row.Total;
            viewModel.HasError = row.HasError;
            // Errors is assigned, not cloned, so the row and the view model share one list.
            viewModel.Errors = row.Errors;
            viewModel.Skipped = row.Skipped;
            return viewModel;
        }
    }
}
