/*
 * Maps a disbursement transaction to and from a flat JSON shape for the v2 API. ConvertToJson
 * reads the transaction's loaded project, stage, rate, rate variation and optional expense type to
 * fill both ids and display text. It also derives a per-unit value from the total cost.
 * ConvertFromJson goes the other way for the editable ids and values only, and BillItemJson calls
 * it to rebuild each transaction of a bill line.
 */
namespace Bralario.Models.Api.v2
{
    using System;

    using Bralario.L10n;

    /// <summary>
    /// A disbursement transaction raised from a bill line against a project, stage and rate.
    /// </summary>
    public class BillDisbursementJson
    {
        public long Id { get; set; }

        public long BillId { get; set; }

        /// <summary>
        /// Zero when the transaction has no bill item, since ConvertToJson maps a missing
        /// BillItemId to 0.
        /// </summary>
        public long BillItemId { get; set; }

        // Project
        public long ProjectId { get; set; }

        public string ProjectName { get; set; }

        public string ProjectNumber { get; set; }

        // Stage
        public long StageId { get; set; }

        public string StageName { get; set; }

        // Rate
        public long RateId { get; set; }

        public string RateName { get; set; }

        /// <summary>
        /// Display text taken from the transaction's rate variation, so it is a string rather than
        /// a number.
        /// </summary>
        public string RateValue { get; set; }

        // Expense Type
        public long ExpenseTypeId { get; set; }

        /// <summary>
        /// Null when no expense type is loaded. ExpenseTypeId is then 0 if the transaction's id is
        /// also missing.
        /// </summary>
        public string ExpenseTypeName { get; set; }

        // Status
        public long StatusId { get; set; }

        public string StatusDescription { get; set; }

        // Billing Option
        public int BillingOptionId { get; set; }

        /// <summary>
        /// ConvertToJson sets option 1 with the localized Invoice text for every transaction,
        /// whatever the transaction holds.
        /// </summary>
        public string BillingOptionDescription { get; set; }

        public decimal Units { get; set; }

        /// <summary>
        /// A per-unit value derived from the total cost, not a stored field.
        /// </summary>
        public decimal UnitValue { get; set; }

        /// <summary>
        /// The transaction's full cost, copied unchanged.
        /// </summary>
        public decimal TotalValue { get; set; }

        public DateTime Date { get; set; }

        public bool CanChange { get; set; }

        public string CanChangeMessage { get; set; }

        /// <summary>
        /// Project, Stage, Rate and RateVariation must all be loaded, or this throws
        /// NullReferenceException. Only ExpenseType may be null.
        /// </summary>
        public static BillDisbursementJson ConvertToJson(Transaction model)
        {
            // UnitValue is Cost divided by Units, so a cost of 150 over 3 units gives 50 while
            // TotalValue keeps 150. Zero units yield 0 and avoid a DivideByZeroException.
            return new BillDisbursementJson()
            {
                Id = model.Id,
                BillId = model.BillId,
                BillItemId = model.BillItemId.GetValueOrDefault(0),
                ProjectId = model.ProjectId,
                ProjectName = model.Project.Name,
                ProjectNumber = model.Project.Number,
                StageId = model.StageId,
                StageName = model.Stage.Name,
                RateId = model.RateId,
                RateName = model.Rate.Name,
                RateValue = model.RateVariation.DisplayValue,
                ExpenseTypeId = model.ExpenseTypeId.GetValueOrDefault(0),
                ExpenseTypeName = model.ExpenseType?.Name,
                StatusId = model.StatusId,
                StatusDescription = model.Status,
                BillingOptionId = 1,
                BillingOptionDescription = Strings.Invoice,
                Units = model.Units,
                UnitValue = model.Units == 0 ? 0m : model.Cost / model.Units,
                Date = model.Date,
                TotalValue = model.Cost,
                CanChange = model.CanChange,
                CanChangeMessage = model.CanChangeMessage
            };
        }

        /// <summary>
        /// Builds a detached Transaction from the editable ids and values. The name, description
        /// and message fields are not carried back.
        /// </summary>
        public static Transaction ConvertFromJson(BillDisbursementJson disbursementJson)
        {
            // The nullable ids on Transaction receive the JSON values directly, so a BillItemId or
            // ExpenseTypeId of 0 goes back as 0, not null.
            return new Transaction
            {
                Id = disbursementJson.Id,
                BillId = disbursementJson.BillId,
                BillItemId = disbursementJson.BillItemId,
                ProjectId = disbursementJson.ProjectId,
                StageId = disbursementJson.StageId,
                RateId = disbursementJson.RateId,
                ExpenseTypeId = disbursementJson.ExpenseTypeId,
                StatusId = disbursementJson.StatusId,
                Units = disbursementJson.Units,
                Cost = disbursementJson.UnitValue,
                Date = disbursementJson.Date,
                CanChange = disbursementJson.CanChange
            };
        }
    }
}
