/*
 * Builds the view model for a credit raised against an invoice from the Invoice entities.
 * CopyFromInvoice loads an existing credit, taking header details and the invoice and owing totals
 * from its parent invoice. CreditFromInvoice starts a credit from the invoice being credited,
 * optionally matched against an original invoice. Both pair each stage with the other invoice's
 * stage of the same StageId and hand the pair to InvoiceDisplayStage. The validation error list
 * decides Valid.
 */
using Bralario.Models.Common;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Invoices
{
    public class InvoiceCredit
    {
        /// <summary>
        /// Every nested object and list is created up front, so the factories can call Stages.Add
        /// and Valid can count errors without null checks.
        /// </summary>
        public InvoiceCredit()
        {
            InvoiceDetails = new InvoiceDetails();
            Stages = new List<InvoiceDisplayStage>();
            Totals = new InvoiceTotals();
            ForeignCurrencyTotals = new InvoiceTotals();
            InvoiceCurrency = new InvoiceCurrency();
            CreditDetails = new InvoiceCreditDetails();
            ValidationErrors = new List<string>();
        }

        public long Id { get; set; }

        public long ParentInvoiceId { get; set; }

        public string ParentInvoiceNumber { get; set; }

        public long ParentInvoiceCreditId { get; set; }

        public string ParentInvoiceCreditNumber { get; set; }

        public string ReversalType { get; set; }

        public bool ReversalExists { get; set; }

        public string InvoiceType { get; set; }

        public long ProjectId { get; set; }

        public long DocumentId { get; set; }

        public bool ShowPhases { get; set; }

        public int RevisionNumber { get; set; }

        public InvoiceDetails InvoiceDetails { get; set; }

        public List<InvoiceDisplayStage> Stages { get; set; }

        public InvoiceTotals Totals { get; set; }

        public InvoiceTotals ForeignCurrencyTotals { get; set; }

        public InvoiceCurrency InvoiceCurrency { get; set; }

        public InvoiceCreditDetails CreditDetails { get; set; }

        public bool IsFinalised { get; set; }

        public bool IsImported { get; set; }

        public List<string> ValidationErrors { get; set; }

        /// <summary>
        /// True only while no error message has been added to ValidationErrors.
        /// </summary>
        public bool Valid => ValidationErrors.Count == 0;

        /// <summary>
        /// The model is the credit itself, and its ParentInvoice must be loaded, because both the
        /// header details and the totals are read from it.
        /// </summary>
        public static InvoiceCredit CopyFromInvoice(Invoice model)
        {
            var result = new InvoiceCredit
            {
                Id = model.Id,
                ParentInvoiceId = model.ParentInvoiceId.GetValueOrDefault(),
                ProjectId = model.ProjectId,
                DocumentId = model.DocumentId,
                IsFinalised = model.IsFinalised,
                InvoiceType = model.InvoiceType,
                ReversalType = string.IsNullOrEmpty(model.ReverseType) ? "" : model.ReverseType,
                RevisionNumber = model.RevisionNumber,
                IsImported = model.IsImported,
            };

            // Header details such as customer and number come from the parent invoice, not from
            // the credit row.
            result.InvoiceDetails = InvoiceDetails.CopyFromInvoice(model.ParentInvoice);

            if (model.InvoiceStages != null)
            {
                // Each credit stage is paired with the parent invoice's stage of the same StageId.
                // When none matches, null is passed on, and when several match, the first is used.
                // ParentInvoice.InvoiceStages must therefore be non-null whenever the credit has
                // stages.
                model.InvoiceStages.ToList().ForEach(stage =>
                {
                    var originalInvoiceStageFound = model.ParentInvoice.InvoiceStages.Where(originalInvoiceStage => originalInvoiceStage.StageId == stage.StageId).FirstOrDefault();
                    result.Stages.Add(InvoiceDisplayStage.CopyFromInvoiceStage(stage, originalInvoiceStageFound));
                });
            }

            // The credit's own amounts sit beside the parent's figures. For example, a 100 credit
            // on a 500 invoice with 300 still owing gives TotalIncTax 100, InvoiceTotalIncTax 500
            // and OwingTotalIncTax 300.
            result.Totals = new InvoiceTotals
            {
                TotalExTax = model.TotalExTax,
                TotalTax = model.TotalTax,
                TotalIncTax = model.TotalIncTax,
                InvoiceTotalIncTax = model.ParentInvoice.TotalIncTax,
                OwingTotalIncTax = model.ParentInvoice.OwingIncTax
            };

            return result;
        }

        /// <summary>
        /// Here the model is the invoice being credited, so its details fill the header.
        /// model.Project must be loaded for ShowPhases, and originalInvoice may be null.
        /// </summary>
        public static InvoiceCredit CreditFromInvoice(Invoice model, Invoice originalInvoice)
        {
            InvoiceCredit result = new InvoiceCredit
            {
                Id = model.Id,
                ParentInvoiceId = model.ParentInvoiceId.GetValueOrDefault(),
                ProjectId = model.ProjectId,
                DocumentId = model.DocumentId,
                InvoiceDetails = InvoiceDetails.CopyFromInvoice(model),
                ShowPhases = model.Project.EnablePhases
            };

            if (model.InvoiceStages != null)
            {
                model.InvoiceStages.ToList().ForEach(stage =>
                {
                    InvoiceStage originalInvoiceStageFound = null;
                    // Without an original invoice, every stage is passed on with a null match.
                    if (originalInvoice != null)
                    {
                        originalInvoiceStageFound = originalInvoice.InvoiceStages.Where(originalInvoiceStage => originalInvoiceStage.StageId == stage.StageId).FirstOrDefault();
                    }                    
                    result.Stages.Add(InvoiceDisplayStage.CreditFromInvoiceStage(stage, originalInvoiceStageFound));
                });
            }

            // Only the invoice's inclusive total is set, and every other total stays at 0 until
            // credit amounts are entered.
            result.Totals = new InvoiceTotals
            {
                InvoiceTotalIncTax = model.TotalIncTax
            };

            return result;
        }
    }

    /// <summary>
    /// The credit's own numbering and date, which stay separate from the invoice's details.
    /// </summary>
    public class InvoiceCreditDetails
    {
        public InvoiceCreditDetails()
        {
            CreditDate = null;
        }

        public string Reason { get; set; }

        public long NumberingId { get; set; }

        public long Number { get; set; }

        public string FullNumber { get; set; }

        public string NumberFormatted { get; set; }

        public string Prefix { get; set; }

        public System.DateTime? CreditDate { get; set; }

        public int? CreditDateInt { get; set; }

        /// <summary>
        /// Null while CreditDate is unset. Otherwise it uses the current culture's short date
        /// pattern.
        /// </summary>
        public string CreditDateDisplay => CreditDate?.ToShortDateString();
    }
}
