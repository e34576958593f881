/*
 * Carries one imported credit-note row out to API callers as a flat JSON shape. The static
 * CopyToViewModel builds a new instance from an ImportCreditNoteRow by copying its fields one for
 * one, including the row's error list and skip flag. Both the raw CreditDate text and the
 * ParsedCreditDate value are kept side by side.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    public class ImportCreditJson
    {
        public long Id { get; set; }
        public long? ParentId { get; set; } // Links to parent row
        public long DatabaseId { get; set; } // Database actually saved to
        public string ImportJobId { get; set; }
        public string ImportJobTag { get; set; }
        public string CreditNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string CreditPrefix { get; set; }
        public string CreditDate { get; set; }
        public DateTime? ParsedCreditDate { get; set; }
        public string Notes { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Total { get; set; }

        public bool HasError { get; set; }
        public List<string> Errors { get; set; }
        public bool Skipped { get; set; }

        /// <summary>
        /// Field-by-field copy with no conversion or checks. A null row throws a
        /// NullReferenceException at the first read. Any field added to the row or to this class
        /// needs a matching line here, or it silently stays at its default.
        /// </summary>
        public static ImportCreditJson CopyToViewModel(ImportCreditNoteRow row)
        {
            var viewModel = new ImportCreditJson();
            viewModel.Id = row.Id;
            viewModel.ParentId = row.ParentId;
            viewModel.DatabaseId = row.DatabaseId;
            viewModel.ImportJobId = row.ImportJobId;
            viewModel.ImportJobTag = row.ImportJobTag;
            viewModel.CreditNumber = row.CreditNumber;
            viewModel.InvoiceNumber = row.InvoiceNumber;
            viewModel.CreditPrefix = row.CreditPrefix;
            viewModel.CreditDate = row.CreditDate;
            viewModel.ParsedCreditDate = row.ParsedCreditDate;
            viewModel.Notes = row.Notes;
            viewModel.SubTotal = row.SubTotal;
            viewModel.Tax = row.Tax;
            viewModel.Total = row.Total;
            viewModel.HasError = row.HasError;
            viewModel.Errors = row.Errors;
            viewModel.Skipped = row.Skipped;

            return viewModel;
        }
    }
}
