/*
 * Carries one stage line of an imported credit note out as JSON. CopyToViewModel builds a new
 * instance from an ImportCreditNoteStageRow by copying each field, including PhaseName, StageName,
 * the three nullable amounts and the error and skip state.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    public class ImportCreditStageJson
    {
        public long Id { get; set; }
        public long? ParentId { get; set; } // Links to parent row
        public long DatabaseId { get; set; } // Database actually saved to
        public string ImportJobId { get; set; }
        public string ImportJobTag { get; set; }
        public string CreditNumber { get; set; } // Links to ImportCreditNoteRow
        public string PhaseName { get; set; }
        public string StageName { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? Tax { get; set; }
        public decimal? Total { get; set; }

        public bool HasError { get; set; }
        public List<string> Errors { get; set; }
        public bool Skipped { get; set; }

        /// <summary>
        /// Plain copy with no validation. A null row throws at the first read, and amounts stay
        /// null when the row has none. A new field on either side needs its own line here.
        /// </summary>
        public static ImportCreditStageJson CopyToViewModel(ImportCreditNoteStageRow row)
        {
            var viewModel = new ImportCreditStageJson();
            viewModel.Id = row.Id;
            viewModel.ParentId = row.ParentId;
            viewModel.DatabaseId = row.DatabaseId;
            viewModel.ImportJobId = row.ImportJobId;
            viewModel.ImportJobTag = row.ImportJobTag;
            viewModel.CreditNumber = row.CreditNumber;
            viewModel.PhaseName = row.PhaseName;
            viewModel.StageName = row.StageName;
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
