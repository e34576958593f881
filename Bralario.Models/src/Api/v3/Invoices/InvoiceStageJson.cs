/*
 * Represents one stage of an invoice for JSON. The constructor starts Transactions as an empty
 * list, and CopyFromInvoiceStage fills a new instance from an InvoiceStage entity. That copy
 * includes names from the related manager, discipline, cost centre and tax rule, four fee-type
 * flags derived from FeeTypeId, and one converted entry per transaction. Several fields, such as
 * Budget, Status, Sort, the Original totals, IsSelected and PrebillingOption, are not set by
 * CopyFromInvoiceStage and keep their defaults when built that way.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure;
using System.Linq;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceStageJson
    {
        /// <summary>
        /// Starting with an empty list lets CopyFromInvoiceStage add to it directly, and gives
        /// callers an empty list rather than null when the entity has no transactions.
        /// </summary>
        public InvoiceStageJson()
        {
            Transactions = new List<InvoiceTransactionJson>();
        }

        public long Id { get; set; }
        public long StageId { get; set; }
        public string Name { get; set; }
        public string Phase { get; set; }
        public string PhaseDescription { get; set; }
        public int Sort { get; set; }
        public long ManagerId { get; set; }
        public string Manager { get; set; }
        public long StatusId { get; set; }
        public string Status { get; set; }
        public long FeeTypeId { get; set; }
        public string FeeType { get; set; }
        public decimal AgreedFee { get; set; }
        public decimal Percent { get; set; }
        public decimal Cap { get; set; }
        public decimal Budget { get; set; }
        public decimal BudgetRemaining { get; set; }
        public decimal PercentBudgetRemaining { get; set; }
        public decimal PreviouslyInvoiced { get; set; }
        public decimal PreviouslyInvoicedPercent { get; set; }
        public decimal InvoicedThisMonth { get; set; }
        public decimal Residual { get; set; }
        public decimal ForecastThisMonth { get; set; }
        public decimal EstimatedProgress { get; set; }
        public decimal AdjustedAmountExTax { get; set; }
        public decimal AdjustedAmountTax { get; set; }
        public decimal AdjustedAmountIncTax { get; set; }
        public decimal AdjustmentPercent { get; set; }
        public decimal AdjustmentAmount { get; set; }
        public decimal AmountAdjustment { get; set; }
        public decimal AdjustedIncTax { get; set; }
        public decimal CreditExTax { get; set; }
        public decimal CreditTax { get; set; }
        public decimal CreditIncTax { get; set; }
        public int CreditsPercent { get; set; }
        public decimal TaxAdjustment { get; set; }

        public decimal TotalExTax { get; set; }
        public bool AutoInvoicedPercent { get; set; }
        public decimal InvoicedPercent { get; set; }
        public decimal TotalIncTax { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TransactionBalance { get; set; }
        public decimal OriginalInvoicedPercent { get; set; }
        public decimal OriginalTotalExTax { get; set; }
        public decimal OriginalTotalIncTax { get; set; }
        public decimal OriginalTotalTax { get; set; }
        public decimal PreviousTotalCreditExTax { get; set; }

        /// <summary>
        /// TaxRule and TaxRuleCode both receive the tax rule's Code in CopyFromInvoiceStage.
        /// </summary>
        public long TaxRuleId { get; set; }
        public string TaxRule { get; set; }
        public string TaxRuleCode { get; set; }

        public Nullable<long> DisciplineId { get; set; }
        public string Discipline { get; set; }
        public Nullable<long> CostCentreId { get; set; }
        public string CostCentre { get; set; }

        /// <summary>
        /// Each flag is set from one fixed FeeTypeId: 10 percent, 20 rates, 40 capped and 50 fixed.
        /// Any other ID leaves all four false.
        /// </summary>
        public bool IsFeeTypeRates { get; set; }
        public bool IsFeeTypeCapped { get; set; }
        public bool IsFeeTypeFixed { get; set; }
        public bool IsFeeTypePercent { get; set; }
        public bool IsSelected { get; set; }
        public bool CanEditTotal { get; set; }
        public decimal TotalWip { get; set; }

        public Nullable<DateTime> UpdatedDate { get; set; }
        public Nullable<int> PrebillingOption { get; set; }
        public bool IsPrebill { get; set; }

        public List<InvoiceTransactionJson> Transactions { get; set; }

        /// <summary>
        /// Manager, Discipline, CostCentre and TaxRule are dereferenced without checks, so they
        /// must all be loaded on the entity. A null EstimatedProgress becomes 0. The entity's
        /// Credits fields map to the Credit fields here.
        /// </summary>
        public static InvoiceStageJson CopyFromInvoiceStage(InvoiceStage model)
        {
            var result = new InvoiceStageJson
            {
                Id = model.Id,
                StageId = model.StageId,
                Name = model.Name,
                ManagerId = model.ManagerId,
                Manager = model.Manager.Name,
                Phase = model.Phase,
                PhaseDescription = model.PhaseDescription,
                FeeTypeId = model.FeeTypeId,
                FeeType = model.FeeType,
                AgreedFee = model.AgreedFee,
                Percent = model.Percent,
                Cap = model.Cap,
                PreviouslyInvoiced = model.PreviouslyInvoiced,
                PreviouslyInvoicedPercent = model.PreviouslyInvoicedPercent,
                InvoicedThisMonth = model.InvoicedThisMonth,
                AutoInvoicedPercent = model.AutoInvoicedPercent,
                Residual = model.Residual,
                EstimatedProgress = model.EstimatedProgress.GetValueOrDefault(decimal.Zero),
                DisciplineId = model.DisciplineId,
                Discipline = model.Discipline.Name,
                CostCentreId = model.CostCentreId,
                CostCentre = model.CostCentre.Name,
                InvoicedPercent = model.InvoicedPercent,
                CreditsPercent = model.CreditsPercent,
                TaxRuleId = model.TaxRuleId,
                TaxRuleCode = model.TaxRule.Code,
                TaxRule = model.TaxRule.Code,
                AdjustmentAmount = model.AdjustmentAmount,
                AdjustmentPercent = model.AdjustmentPercent,
                AmountAdjustment = model.AmountAdjustment,
                AdjustedAmountIncTax = model.AdjustedAmountIncTax,
                AdjustedAmountExTax = model.AdjustedAmountExTax,
                AdjustedAmountTax = model.AdjustedAmountTax,
                CreditExTax = model.CreditsExTax,
                CreditTax = model.CreditsTax,
                CreditIncTax = model.CreditsIncTax,
                TotalIncTax = model.TotalIncTax,
                TotalExTax = model.TotalExTax,
                TotalTax = model.TotalTax,
                IsFeeTypeCapped = model.FeeTypeId == 40,
                IsFeeTypeFixed = model.FeeTypeId == 50,
                IsFeeTypePercent = model.FeeTypeId == 10,
                IsFeeTypeRates = model.FeeTypeId == 20,
                TotalWip = model.TotalWip
            };

            // The entity's transactions are copied through ToList into the list created by the
            // constructor. A null collection leaves that list empty rather than null.
            if (model.Transactions != null)
            {
                model.Transactions.ToList().ForEach(trans =>
                {
                    result.Transactions.Add(InvoiceTransactionJson.CopyFromTransaction(trans));
                });
            }

            return result;
        }
    }
}
