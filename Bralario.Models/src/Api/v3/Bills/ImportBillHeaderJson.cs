/*
 * Exposes one imported bill header row to the UI, keeping the raw text that the import read beside
 * the values resolved from it. CopyToViewModel copies every field of an ImportBillHeaderRow one to
 * one, with no parsing or validation of its own. The ids, parsed dates and error state are
 * therefore taken exactly as the row holds them.
 */
namespace Bralario.Models.Api.v3.Bills
{
    using System;
    using System.Collections.Generic;

    public class ImportBillHeaderJson
    {
        public long Id { get; set; }

        public long? ParentId { get; set; }

        public long DatabaseId { get; set; }

        public string ImportJobId { get; set; }

        public string ImportJobTag { get; set; }

        public string BillNumber { get; set; }

        public string BillContact { get; set; }

        public long ContactId { get; set; }

        /// <summary>
        /// Raw bill date text as imported; ParsedBillDate holds the resolved date, or null when
        /// there is none.
        /// </summary>
        public string BillDate { get; set; }

        public DateTime? ParsedBillDate { get; set; }

        public string DueDate { get; set; }

        public DateTime? ParsedDueDate { get; set; }

        public string CostCentre { get; set; }

        public long CostCentreId { get; set; }

        public string Discipline { get; set; }

        public long DisciplineId { get; set; }

        public string Notes { get; set; }

        /// <summary>
        /// The amounts are nullable, so a missing amount stays null instead of becoming 0.
        /// </summary>
        public decimal? SubTotal { get; set; }

        public decimal? Tax { get; set; }

        public decimal? Total { get; set; }

        public bool HasError { get; set; }

        /// <summary>
        /// Messages for this row; HasError is a separate flag, and CopyToViewModel does not derive
        /// it from this list.
        /// </summary>
        public List<string> Errors { get; set; }

        public bool Skipped { get; set; }

        public static ImportBillHeaderJson CopyToViewModel(ImportBillHeaderRow row)
        {
            ImportBillHeaderJson viewModel = new ImportBillHeaderJson();
            viewModel.Id = row.Id;
            viewModel.ParentId = row.ParentId;
            viewModel.DatabaseId = row.DatabaseId;
            viewModel.ImportJobId = row.ImportJobId;
            viewModel.ImportJobTag = row.ImportJobTag;
            viewModel.BillNumber = row.BillNumber;
            viewModel.BillContact = row.BillContact;
            viewModel.ContactId = row.ContactId;
            viewModel.BillDate = row.BillDate;
            viewModel.ParsedBillDate = row.ParsedBillDate;
            viewModel.DueDate = row.DueDate;
            viewModel.ParsedDueDate = row.ParsedDueDate;
            viewModel.CostCentre = row.CostCentre;
            viewModel.CostCentreId = row.CostCentreId;
            viewModel.Discipline = row.Discipline;
            viewModel.DisciplineId = row.DisciplineId;
            viewModel.Notes = row.Notes;
            viewModel.SubTotal = row.SubTotal;
            viewModel.Tax = row.Tax;
            viewModel.Total = row.Total;
            viewModel.HasError = row.HasError;
            // The list is assigned, not cloned, so the view model and the row share one list.
            viewModel.Errors = row.Errors;
            viewModel.Skipped = row.Skipped;
            return viewModel;
        }
    }
}
