/*
 * Recomputes a project's financial figures from its invoices, transactions and budget rows,
 * writing the results in place onto the stage objects in data.Stages and onto data.Project.
 * Calculate runs fixed steps in order. It zeroes the accumulated fields, totals finalised invoices
 * per stage and summarises transactions per stage. It then derives budget, fee, residual,
 * completion, liability, WIP, profit and project sums, and finally earned value and a star rating.
 * Each step reads fields that earlier steps wrote, so reordering the steps changes the results.
 * UpdateProjectEVMForWorkRole reruns only the earned value and rating steps on figures already
 * present.
 */
namespace Bralario.Data.Concrete
{
    #region Using

    using Abstract;
    using Infrastructure;
    using Models;
    using Models.Abstract;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Holds no fields, so every call works only on the ProjectFinancialsCalculatorData passed in.
    /// The public helpers BuildStageFinancialTransactionSummary, GetStageRevenueForecast and
    /// SetStageTotal are used inside Calculate and can also be called on their own.
    /// </summary>
    public class ProjectFinancialsCalculator : IProjectFinancialsCalculator
    {
        #region Public Methods

        /// <summary>
        /// Mutates data in place and returns the same instance. Reset must come first because
        /// several later steps add onto project totals with +=. Invoice totals must exist before
        /// SetStageTotal and InvoicedAndWIP read NetInvoiceTotalExTax. AgreedFee must be set before
        /// residuals and FeeAndCap use it. PercentComplete depends on AgreedFeeAndCap, and
        /// liability depends on PercentComplete. Earned value needs Project.Budget, which
        /// updateProjectValues sums from the stages.
        /// </summary>
        public ProjectFinancialsCalculatorData Calculate(ProjectFinancialsCalculatorData data)
        {
            reset(data);
            updateProjectAndStageInvoiceValues(data);
            updateStageTransactionValues(data);
            // Stage budgets are rebuilt before the next step, which reads Budget for variance,
            // budget usage and BudgetAtCost.
            updateBudgetFinancials(data);
            updateStageAgreedfeeCapusedRevenueforeastChargeWriteupMarkupBudgetusage(data);
            updateStageFeeResidualAndNetResidual(data);
            updateStageFeeAndCap(data);
            updateStagePercentComplete(data);
            updateStageLiability(data);
            updateWipWithRevenueOrAdjusted(data);
            updateStageProfit(data);
            updateProjectValues(data);
            updateProjectEVM(data);
            updateProjectStarRating(data);
            return data;
        }

        /// <summary>
        /// Folds transactions into one summary per StageId, in order of first appearance. Budget
        /// cost is Units times StandardCost, so 2 units at 50 add 100. Actual cost is Units times
        /// ActualCost, and values use ValueTotal as it is. One transaction can land in several
        /// buckets. The non-committed, WIP and invoiced buckets fill only when a project is given
        /// and it is not an office project. The overall, draft, written-off and markup buckets fill
        /// in every case, including when project is null.
        /// </summary>
        public List<StageFinancialTransactionSummary> BuildStageFinancialTransactionSummary(List<ITransactionCostValue> transactions, Project project)
        {
            var result = new List<StageFinancialTransactionSummary>();

            transactions.ForEach(t =>
            {
                //Find or create new entry for stage
                var stageTransactionSummary = result.Where(s => s.StageId == t.StageId).FirstOrDefault();
                if (stageTransactionSummary == null)
                {
                    stageTransactionSummary = new StageFinancialTransactionSummary { StageId = t.StageId };
                    result.Add(stageTransactionSummary);
                }

                if (project != null && !project.IsOfficeProject)
                {
                    // These six statuses form the non-committed group and are not counted in the
                    // overall total below.
                    if (t.StatusId == (long)Constants.RecordStatus.NONCOMMITED ||
                        t.StatusId == (long)Constants.RecordStatus.PARTIALLYWRITTENOFF ||
                        t.StatusId == (long)Constants.RecordStatus.WRITEDOWN ||
                        t.StatusId == (long)Constants.RecordStatus.PENDING ||
                        t.StatusId == (long)Constants.RecordStatus.NOTAPPLICABLE ||
                        t.StatusId == (long)Constants.RecordStatus.ERROR)
                    {
                        stageTransactionSummary.TransactionBudgetNonCommittedCost += (t.Units * t.StandardCost);
                        stageTransactionSummary.TransactionActualNonCommittedCost += (t.Units * t.ActualCost);
                        stageTransactionSummary.TransactionNonCommittedValue += t.ValueTotal;
                    }
                }

                if (project != null && !project.IsOfficeProject)
                {
                    if (t.StatusId == (long)Constants.RecordStatus.WORKINPROGRESS ||
                        t.StatusId == (long)Constants.RecordStatus.DRAFTINVOICE)
                    {
                        stageTransactionSummary.TransactionBudgetWipCost += (t.Units * t.StandardCost);
                        stageTransactionSummary.TransactionActualWipCost += (t.Units * t.ActualCost);
                        stageTransactionSummary.TransactionWipValue += t.ValueTotal;
                    }
                }

                // The overall cost and original value take WIP, written-off, draft-invoice and
                // invoiced transactions. They therefore include every amount also counted in the
                // WIP, invoiced and written-off buckets.
                if (t.StatusId == (long)Constants.RecordStatus.WORKINPROGRESS ||
                    t.StatusId == (long)Constants.RecordStatus.WRITTENOFF ||
                    t.StatusId == (long)Constants.RecordStatus.DRAFTINVOICE ||
                    t.StatusId == (long)Constants.RecordStatus.INVOICED)
                {
                    stageTransactionSummary.TransactionBudgetCost += (t.Units * t.StandardCost);
                    stageTransactionSummary.TransactionActualCost += (t.ActualCost * t.Units);
                    stageTransactionSummary.TransactionOriginalValue += t.ValueTotal;
                }

                // Draft-invoice transactions also sit in WIP and the overall total. This separate
                // sum lets updateStageTransactionValues split WIP into its draft and non-draft
                // parts.
                if (t.StatusId == (long)Constants.RecordStatus.DRAFTINVOICE)
                {
                    stageTransactionSummary.TransactionDraftInvoicedValue += t.ValueTotal;
                }

                if (project != null && !project.IsOfficeProject)
                {
                    if (t.StatusId == (long)Constants.RecordStatus.INVOICED)
                    {
                        stageTransactionSummary.TransactionBudgetInvoiceCost += (t.Units * t.StandardCost);
                        stageTransactionSummary.TransactionActualInvoiceCost += (t.ActualCost * t.Units);
                        stageTransactionSummary.TransactionInvoicedValue += t.ValueTotal;
                        // ChargeInvoiced repeats the invoiced value. updateStageTransactionValues
                        // copies it onto Stage.ChargeInvoiced, where it becomes the base for
                        // write-up and the invoice ratio.
                        stageTransactionSummary.ChargeInvoiced += t.ValueTotal;
                    }
                }

                // Written-off amounts are kept apart here and are also inside the overall total
                // above, for office projects as well.
                if (t.StatusId == (long)Constants.RecordStatus.WRITTENOFF)
                {
                    stageTransactionSummary.TransactionBudgetWrittenOffCost += (t.Units * t.StandardCost);
                    stageTransactionSummary.TransactionActualWrittenOffCost += (t.ActualCost * t.Units);
                    stageTransactionSummary.TransactionWrittenOffValue += t.ValueTotal;
                }

                // Markup is summed for every transaction, whatever its status and even when
                // project is null.
                stageTransactionSummary.TransactionRevenueMarkupExTax += t.RevenueMarkupExTax;
            });
            return result;
        }

        /// <summary>
        /// Lost stages forecast 0. Otherwise value-based and cost-recovery stages use Budget, cap
        /// stages use CapValue, and any other fee type uses Total. For example, a cap stage with
        /// CapValue 5000 and Total 3200 forecasts 5000.
        /// </summary>
        public decimal GetStageRevenueForecast(Stage stage)
        {
            if (stage.StatusTypeId != (long)Constants.StageStatusType.Lost)
            {
                switch (stage.FeeTypeId)
                {
                    case (long)Constants.FeeType.ValueBased:
                    case (long)Constants.FeeType.CostRecovery:
                        return stage.Budget;
                    case (long)Constants.FeeType.Cap:
                        return stage.CapValue;
                    default:
                        return stage.Total;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Value-based and cap stages earn what has been net invoiced plus WIP, so both Total and
        /// Fee are overwritten. A cap stage with 800 net invoiced, 300 WIP and cap 1000 sums to
        /// 1100, which is clipped to 1000. ProGoldRate and Fixed stages copy Total from the stored
        /// Fee, and every other fee type gets Total 0. NetInvoiceTotalExTax and TransactionWipValue
        /// must already hold this run's values.
        /// </summary>
        public void SetStageTotal(Stage stage)
        {
            switch (stage.FeeTypeId)
            {
                case (int)Constants.FeeType.ValueBased:
                    stage.Total = stage.NetInvoiceTotalExTax + stage.TransactionWipValue;
                    stage.Fee = stage.Total;
                    break;
                case (int)Constants.FeeType.Cap:
                    stage.Total = stage.NetInvoiceTotalExTax + stage.TransactionWipValue;
                    if (stage.Total > stage.CapValue)
                    {
                        stage.Total = stage.CapValue;
                    }
                    stage.Fee = stage.Total;
                    break;
                case (long)Constants.FeeType.ProGoldRate:
                    stage.Total = stage.Fee;
                    break;
                case (long)Constants.FeeType.Fixed:
                    stage.Total = stage.Fee;
                    break;
                default:
                    stage.Total = 0;
                    break;
            }
        }

        /// <summary>
        /// Reruns just the earned value and star rating steps on the figures already in data,
        /// without the invoice, transaction and budget steps. Stage Budget,
        /// TransactionOriginalValue and AdjustedAmountExTax must therefore already be current. Any
        /// exception is caught and dropped, leaving whatever fields were written before it was
        /// thrown.
        /// </summary>
        public void UpdateProjectEVMForWorkRole(ProjectFinancialsCalculatorData data)
        {
            // Requires both project dates and a positive Budget before comparing the dates, and
            // returns false when the start falls after the end.
            bool IsProjectAvailableForEVM(Project p)
            {
                if (p.StartDate.HasValue && 
                    p.EndDate.HasValue && 
                    p.Budget > 0m)
                {
                    return data.Project.StartDate <= data.Project.EndDate;
                }

                return false;
            }

            try
            {
                if (IsProjectAvailableForEVM(data.Project))
                {
                    updateProjectEVM(data);
                    updateProjectStarRating(data);
                }
            }
            catch (DivideByZeroException)
            {
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Clears totals that later steps build with += or that must not carry over from an earlier
        /// run on the same objects. LastActivityDate goes back to null, so a project with no
        /// transactions reports none. Stage fields such as Fee, Total and PercentComplete are
        /// assigned outright by later steps and are not cleared here.
        /// </summary>
        private void reset(ProjectFinancialsCalculatorData data)
        {
            data.Project.Invoices = 0;
            data.Project.InvoiceTotalExTax = 0;
            data.Project.InvoiceTotalIncTax = 0;
            data.Project.NetInvoiceTotalExTax = 0;
            data.Project.NetInvoiceTotalIncTax = 0;
            data.Project.CreditTotalExTax = 0;
            data.Project.CreditTotalIncTax = 0;
            data.Project.CreditReturningFeeTotalExTax = 0;
            data.Project.CreditReturningFeeTotalIncTax = 0;
            data.Project.InvoiceWriteOffExTax = 0;
            data.Project.InvoiceWriteOffIncTax = 0;
            data.Project.PaymentTotalIncTax = 0;
            data.Project.OwingTotalIncTax = 0;
            data.Project.RevenueTotalExTax = 0;
            data.Project.RevenueTotalIncTax = 0;
            data.Project.AdjustedAmountExTax	   = 0;
            data.Project.AdjustedAmountIncTax	   = 0;
            data.Project.InvoiceAndWip = 0;
            data.Project.RevenueAndWip = 0;
            data.Project.Residual = 0;
            data.Project.Cap = 0;
            data.Project.AgreedFeeAndCap = 0;
            data.Project.FeeAndCap = 0;
            data.Project.AgreedFee = 0;
            data.Project.Fee = 0;
            data.Project.Budget = 0;
            data.Project.BudgetUsed = 0;
            data.Project.BudgetRemaining = 0;
            data.Project.Residual = 0;
            data.Project.NetResidual = 0;
            data.Project.NetResidualWIP = 0;
            data.Project.ChargeInvoiced = 0;
            data.Project.ChargeWIP = 0;
            data.Project.InvoiceWip = 0;
            data.Project.PercentBudgetUsed = 0;
            data.Project.PercentBudgetRemaining = 0;
            data.Project.TransactionBudgetCost = 0;
            data.Project.TransactionBudgetInvoiceCost = 0;
            data.Project.TransactionBudgetNonCommittedCost = 0;
            data.Project.TransactionBudgetWipCost = 0;
            data.Project.TransactionActualCost = 0;
            data.Project.TransactionActualInvoiceCost = 0;
            data.Project.TransactionActualNonCommittedCost = 0;
            data.Project.TransactionActualWipCost = 0;
            data.Project.TransactionNonCommittedValue = 0;
            data.Project.TransactionOriginalValue = 0;
            data.Project.TransactionInvoicedValue = 0;
            data.Project.TransactionInvoiceMarkupValue = 0;
            data.Project.TransactionWrittenOffValue = 0;
            data.Project.TransactionWipValue = 0;
            data.Project.TransactionWipAndInvoicedValue = 0;
            // TransactionValue is tied to the just-zeroed combined WIP and invoiced value, so it
            // is 0 as well.
            data.Project.TransactionValue = data.Project.TransactionWipAndInvoicedValue;
            data.Project.TransactionBudgetWrittenOffCost = 0;
            data.Project.TransactionActualWrittenOffCost = 0;
            data.Project.RevenuePlusWipCapped = 0;
            data.Project.ProfitBudget = 0;
            data.Project.ProfitActual = 0;
            data.Project.ProfitBudgetInvoiced = 0;
            data.Project.ProfitActualInvoiced = 0;
            data.Project.ProfitBudgetEstimated = 0;
            data.Project.ProfitActualEstimated = 0;
            data.Project.ProfitPercentBudget = 0;
            data.Project.MarkupPercentBudget = 0;
            data.Project.ProfitPercentActual = 0;
            data.Project.MarkupPercentActual = 0;
            data.Project.ProfitPercentBudgetInvoiced = 0;
            data.Project.MarkupPercentBudgetInvoiced = 0;
            data.Project.ProfitPercentActualInvoiced = 0;
            data.Project.MarkupPercentActualInvoiced = 0;
            data.Project.ProfitPercentBudgetEstimated = 0;
            data.Project.MarkupPercentBudgetEstimated = 0;
            data.Project.ProfitPercentActualEstimated = 0;
            data.Project.MarkupPercentActualEstimated = 0;
            data.Project.LastActivityDate = null;
            data.Stages.ForEach(stage =>
            {
                stage.InvoiceTotalExTax = 0;
                stage.InvoiceTotalIncTax = 0;
                stage.CreditTotalExTax = 0;
                stage.CreditTotalIncTax = 0;
                stage.CreditReturningFeeTotalExTax = 0;
                stage.CreditReturningFeeTotalIncTax = 0;
                stage.InvoiceWriteOffExTax = 0;
                stage.InvoiceWriteOffIncTax = 0;
                stage.NetInvoiceTotalExTax = 0;
                stage.NetInvoiceTotalIncTax = 0;
                stage.RevenueTotalExTax = 0;
                stage.RevenueTotalIncTax = 0;
                stage.AdjustedAmountExTax	   = 0;
                stage.AdjustedAmountIncTax	   = 0;
                stage.InvoiceAndWip = 0;
                stage.RevenueAndWip = 0;
                stage.NetResidual = 0;
                stage.Residual = 0;
                stage.AgreedFeeAndCap = 0;
                stage.FeeAndCap = 0;

                stage.TransactionBudgetWrittenOffCost = 0;
                stage.TransactionActualWrittenOffCost = 0;
                stage.RevenuePlusWipCapped = 0;
            });
        }

        /// <summary>
        /// Only finalised invoices count. Each invoice's stage lines are routed by InvoiceType into
        /// write-off, fee-return, credit or invoice buckets, adding the same amount to the stage
        /// and to the project. Every amount is rounded to two places away from zero before it is
        /// added, so 10.005 adds 10.01, and project totals equal the sum of the rounded lines.
        /// Lines whose StageId matches no stage in data.Stages add to nothing, not even to the
        /// project totals.
        /// </summary>
        private void updateProjectAndStageInvoiceValues(ProjectFinancialsCalculatorData data)
        {
            // Invoices with these statuses still add their payments to PaymentTotalIncTax but are
            // left out of the Invoices count.
            var excludedStatusesFromCount = new[] { "DRAFT", "CANCELLED", "CREDITED" };
            var invoices = data.Invoices.Where(i => i.IsFinalised).ToList();
            invoices.ForEach(invoice =>
            {
                // Payments and the invoice count are taken once per invoice rather than per stage
                // line, and only for type I.
                if (invoice.InvoiceType == "I")
                {
                    data.Project.PaymentTotalIncTax += invoice.PaymentsIncTax;
                    if (!excludedStatusesFromCount.Contains(invoice.Status))
                    {
                        data.Project.Invoices++;
                    }
                }
                var invoiceStages = invoice.InvoiceStages.ToList();
                invoiceStages.ForEach(invoiceStage =>
                {
                    // The matching stages are passed to IfFirstExistsThen, whose callback does all
                    // the per-line accumulation, including the project-level totals.
                    data.Stages.Where((s) => s.Id == invoiceStage.StageId).ToList().IfFirstExistsThen((stage) =>
                    {
                        //Write Off
                        if (invoice.InvoiceType == "W")
                        {
                            stage.InvoiceWriteOffExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            stage.InvoiceWriteOffIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceWriteOffExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceWriteOffIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                        }
                        //Reversed write-off
                        if (invoice.InvoiceType == "R" && (invoice.ReverseType != null && invoice.ReverseType.Equals("WRITE-OFF")))
                        {
                            // A reversal counts as a write-off only when ReverseType is exactly
                            // WRITE-OFF. The credit branch below takes every other reversal, so
                            // each R invoice feeds exactly one of the two.
                            stage.InvoiceWriteOffExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            stage.InvoiceWriteOffIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceWriteOffExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceWriteOffIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                        }
                        //Debit or Return Fee note
                        if (invoice.InvoiceType == "D" || invoice.InvoiceType == "F")
                        {
                            // D and F lines count both as credit-returning fees and in the net
                            // invoice totals. Plain credits below leave the net invoice totals
                            // alone.
                            stage.CreditReturningFeeTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            stage.CreditReturningFeeTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.CreditReturningFeeTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.CreditReturningFeeTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            stage.NetInvoiceTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            stage.NetInvoiceTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.NetInvoiceTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.NetInvoiceTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                        }
                        //Credit Or Reversed CreditNote
                        if (invoice.InvoiceType == "C" || (invoice.InvoiceType == "R" && (invoice.ReverseType == null || !invoice.ReverseType.Equals("WRITE-OFF"))))
                        {
                            // Credits go to CreditTotal only. NetInvoiceTotal excludes them, but
                            // RevenueTotal below includes them.
                            stage.CreditTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            stage.CreditTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.CreditTotalExTax += Math.Round(invoiceStage.CreditsExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.CreditTotalIncTax += Math.Round(invoiceStage.CreditsIncTax, 2, MidpointRounding.AwayFromZero);
                        }
                        //Invoice
                        if (invoice.InvoiceType == "I")
                        {
                            // Invoices add to both the gross and the net totals. The net total is
                            // therefore invoices plus D and F lines: 1000 invoiced with a
                            // fee-return line of -200 gives 800.
                            stage.InvoiceTotalExTax += Math.Round(invoiceStage.TotalExTax, 2, MidpointRounding.AwayFromZero);
                            stage.InvoiceTotalIncTax += Math.Round(invoiceStage.TotalIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceTotalExTax += Math.Round(invoiceStage.TotalExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.InvoiceTotalIncTax += Math.Round(invoiceStage.TotalIncTax, 2, MidpointRounding.AwayFromZero);
                            stage.NetInvoiceTotalExTax += Math.Round(invoiceStage.TotalExTax, 2, MidpointRounding.AwayFromZero);
                            stage.NetInvoiceTotalIncTax += Math.Round(invoiceStage.TotalIncTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.NetInvoiceTotalExTax += Math.Round(invoiceStage.TotalExTax, 2, MidpointRounding.AwayFromZero);
                            data.Project.NetInvoiceTotalIncTax += Math.Round(invoiceStage.TotalIncTax, 2, MidpointRounding.AwayFromZero);
                        }
                    });
                });
            });
            // Revenue is invoices plus fee returns plus credits, and the adjusted amount adds
            // write-offs on top. A stage with 1000 invoiced, -100 credited and -50 written off has
            // revenue 900 and an adjusted amount of 850. The project sums are added per stage,
            // which is why reset must zero them first.
            data.Stages.ForEach(stage =>
            {
                stage.RevenueTotalExTax = stage.InvoiceTotalExTax + stage.CreditReturningFeeTotalExTax + stage.CreditTotalExTax;
                stage.RevenueTotalIncTax = stage.InvoiceTotalIncTax + stage.CreditReturningFeeTotalIncTax + stage.CreditTotalIncTax;
                data.Project.RevenueTotalExTax += stage.InvoiceTotalExTax + stage.CreditReturningFeeTotalExTax + stage.CreditTotalExTax;
                data.Project.RevenueTotalIncTax += stage.InvoiceTotalIncTax + stage.CreditReturningFeeTotalIncTax + stage.CreditTotalIncTax;
                stage.AdjustedAmountExTax = stage.InvoiceTotalExTax + stage.CreditReturningFeeTotalExTax + stage.CreditTotalExTax + stage.InvoiceWriteOffExTax;
                stage.AdjustedAmountIncTax = stage.InvoiceTotalIncTax + stage.CreditReturningFeeTotalIncTax + stage.CreditTotalIncTax + stage.InvoiceWriteOffIncTax;
                data.Project.AdjustedAmountExTax += stage.InvoiceTotalExTax + stage.CreditReturningFeeTotalExTax + stage.CreditTotalExTax + stage.InvoiceWriteOffExTax;
                data.Project.AdjustedAmountIncTax += stage.InvoiceTotalIncTax + stage.CreditReturningFeeTotalIncTax + stage.CreditTotalIncTax + stage.InvoiceWriteOffIncTax;
            });

            // Owed amount including tax is revenue minus payments plus write-offs. With 1100
            // invoiced, -110 credited, 500 paid and -100 written off it is 390. Credits and
            // write-offs lower it only when stored as negative amounts, since both are added.
            data.Project.OwingTotalIncTax = (data.Project.InvoiceTotalIncTax + data.Project.CreditReturningFeeTotalIncTax + data.Project.CreditTotalIncTax) - data.Project.PaymentTotalIncTax + data.Project.InvoiceWriteOffIncTax;
        }

        /// <summary>
        /// Copies each stage's transaction summary onto the stage, then derives combined figures,
        /// calls SetStageTotal and totals the stage's budget rows into Charge. A stage with no
        /// transactions gets an empty summary, so its transaction fields become 0 rather than
        /// keeping old values.
        /// </summary>
        private void updateStageTransactionValues(ProjectFinancialsCalculatorData data)
        {
            var transactionStatisticsByStage = BuildStageFinancialTransactionSummary(data.Transactions, data.Project);
            data.Stages.ForEach(stage =>
            {
                var stageTransactionData = transactionStatisticsByStage.Where(s => s.StageId == stage.Id).FirstOrDefault();
                if (stageTransactionData == null)
                {
                    stageTransactionData = new StageFinancialTransactionSummary();
                }

                stage.TransactionBudgetCost = stageTransactionData.TransactionBudgetCost;
                stage.TransactionBudgetInvoiceCost = stageTransactionData.TransactionBudgetInvoiceCost;
                stage.TransactionBudgetNonCommittedCost = stageTransactionData.TransactionBudgetNonCommittedCost;
                stage.TransactionBudgetWipCost = stageTransactionData.TransactionBudgetWipCost;
                stage.TransactionBudgetWrittenOffCost = stageTransactionData.TransactionBudgetWrittenOffCost;
                stage.TransactionActualWrittenOffCost = stageTransactionData.TransactionActualWrittenOffCost;
                stage.TransactionActualCost = stageTransactionData.TransactionActualCost;
                stage.TransactionActualInvoiceCost = stageTransactionData.TransactionActualInvoiceCost;
                stage.TransactionActualNonCommittedCost = stageTransactionData.TransactionActualNonCommittedCost;
                stage.TransactionActualWipCost = stageTransactionData.TransactionActualWipCost;
                stage.TransactionNonCommittedValue = stageTransactionData.TransactionNonCommittedValue;
                stage.TransactionOriginalValue = stageTransactionData.TransactionOriginalValue;
                stage.TransactionDraftInvoicedValue = stageTransactionData.TransactionDraftInvoicedValue;
                stage.TransactionWrittenOffValue = stageTransactionData.TransactionWrittenOffValue;
                stage.TransactionWipValue = stageTransactionData.TransactionWipValue;
                stage.TransactionInvoicedValue = stageTransactionData.TransactionInvoicedValue;
                // WIP plus invoiced value. The draft-invoiced value is already part of WIP,
                // because draft invoices fill both buckets.
                stage.TransactionWipAndInvoicedValue = stageTransactionData.TransactionWipValue + stageTransactionData.TransactionInvoicedValue;
                stage.TransactionValue = stage.TransactionWipAndInvoicedValue;
                // The original value also holds written-off transactions. A non-office stage with
                // 300 WIP, 500 invoiced and 100 written off therefore gets 800 - 900 = -100.
                stage.TransactionInvoiceMarkupValue = stage.TransactionValue - stageTransactionData.TransactionOriginalValue;
                stage.TransactionRevenueMarkupExTax = stageTransactionData.TransactionRevenueMarkupExTax;
                // WIP without draft-invoiced items: 300 of WIP, of which 100 sits on draft
                // invoices, leaves 200.
                stage.TransactionWipExDraftInvoiceValue = stage.TransactionWipValue - stageTransactionData.TransactionDraftInvoicedValue;
                // Reads NetInvoiceTotalExTax, so updateProjectAndStageInvoiceValues must run
                // before this step.
                stage.InvoicedAndWIP = stage.NetInvoiceTotalExTax + stage.TransactionWipValue;
                SetStageTotal(stage);
                // Charge is reset and rebuilt from the BudgetAmount of this stage's budget rows,
                // and stays 0 when there are none.
                stage.Charge = 0;
                var stageBudget = data.Budget.Where(b => b.StageId == stage.Id).ToList();
                if (stageBudget != null)
                {
                    foreach (var item in stageBudget)
                    {
                        stage.Charge += item.BudgetAmount;
                    }
                }
                stage.ChargeInvoiced = stageTransactionData.ChargeInvoiced;
            });
        }

        /// <summary>
        /// Sets each stage's Budget to its BudgetEstimate plus the Total of every budget row for
        /// that stage. An estimate of 5000 with rows of 1000 and 500 gives 6500. The value is
        /// assigned rather than added, so repeated runs do not compound. Charge sums the
        /// BudgetAmount of the same rows, not their Total.
        /// </summary>
        public void updateBudgetFinancials(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                stage.Budget = stage.BudgetEstimate;
                stage.Budget += data.Budget.Where(t => t.StageId == stage.Id).Sum(t => t.Total);
            });
        }

        /// <summary>
        /// Residual is the fee still to be invoiced and never goes below 0. Net residual also
        /// subtracts WIP and is clipped only from above, so it can go negative. A fixed stage with
        /// agreed fee 1000, 900 net invoiced and 300 WIP has Residual 100 and NetResidual -200.
        /// Stages with status Invoice, Won or Lost get 0 for both.
        /// </summary>
        private void updateStageFeeResidualAndNetResidual(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                // Fee is overwritten with Total for every stage. FeeLessMargin, set in the
                // previous step, has already read the earlier Fee.
                stage.Fee = stage.Total;

                //Calculate stage residual
                if ((stage.StatusTypeId == (int)Constants.StageStatusType.Invoice) ||
                    (stage.StatusTypeId == (int)Constants.StageStatusType.Won) ||
                    (stage.StatusTypeId == (int)Constants.StageStatusType.Lost))
                {
                    stage.Residual = 0;
                }
                else if (stage.FeeTypeId == (long)Constants.FeeType.ValueBased &&
                         stage.TransactionWipValue > 0)
                {
                    // Value-based stages with positive WIP treat the unbilled WIP as residual.
                    // With no positive WIP they fall through to 0.
                    stage.Residual = stage.TransactionWipValue;
                }
                else if (stage.FeeTypeId == (long)Constants.FeeType.Cap)
                {
                    // A cap of 1000 with 1200 net invoiced gives -200, which the clamp below
                    // raises to 0.
                    stage.Residual = stage.CapValue - (stage.NetInvoiceTotalExTax);
                }
                else if (stage.FeeTypeId == (long)Constants.FeeType.Fixed || stage.FeeTypeId == (long)Constants.FeeType.ProGoldRate)
                {
                    stage.Residual = stage.AgreedFee - (stage.NetInvoiceTotalExTax);
                }
                else
                {
                    stage.Residual = 0;
                }

                if (stage.Residual < 0)
                {
                    stage.Residual = 0;
                }

                //Calculate net stage residual
                if ((stage.StatusTypeId == (int)Constants.StageStatusType.Invoice) ||
                    (stage.StatusTypeId == (int)Constants.StageStatusType.Won) ||
                    (stage.StatusTypeId == (int)Constants.StageStatusType.Lost) ||
                    (stage.FeeTypeId == (long)Constants.FeeType.Charge) ||
                    (stage.FeeTypeId == (long)Constants.FeeType.ValueBased))
                {
                    // The return ends only this stage's callback, and ForEach carries on with the
                    // next stage. Fee types that match no branch below keep the 0 that reset gave
                    // them.
                    stage.NetResidual = 0;
                    return;
                }
                else if (stage.FeeTypeId == (long)Constants.FeeType.Cap)
                {
                    // Negative invoicing, such as credits beyond invoices, can push this above the
                    // cap, in which case it is held at CapValue.
                    stage.NetResidual = stage.CapValue - (stage.NetInvoiceTotalExTax) - stage.TransactionWipValue;
                    if (stage.NetResidual > stage.CapValue)
                    {
                        stage.NetResidual = stage.CapValue;
                    }
                }
                else if (stage.FeeTypeId == (long)Constants.FeeType.Fixed || stage.FeeTypeId == (long)Constants.FeeType.ProGoldRate)
                {
                    // With agreed fee 1000, net invoiced -100 and no WIP, the result 1100 is held
                    // at 1000.
                    stage.NetResidual = stage.AgreedFee - (stage.NetInvoiceTotalExTax) - stage.TransactionWipValue;
                    if (stage.NetResidual > stage.AgreedFee)
                    {
                        stage.NetResidual = stage.AgreedFee;
                    }
                }
            });
        }

        /// <summary>
        /// Derives per-stage figures that depend on Total, Budget, Charge and invoice values
        /// already set. These cover agreed fee, revenue forecast, write-up, WIP split, budget
        /// variance, cap usage, invoice ratio, margin and budget usage. BudgetPercentComplete is
        /// assigned only when Budget is above 0. The cap percentages are assigned only for cap
        /// stages with a positive cap. Otherwise those fields keep their earlier values.
        /// </summary>
        private void updateStageAgreedfeeCapusedRevenueforeastChargeWriteupMarkupBudgetusage(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                // Lost and invoiced stages have no agreed fee left. Every other status takes Total
                // as set by SetStageTotal.
                if ((int)stage.StatusTypeId == (int)Constants.StageStatusType.Lost)
                {
                    stage.AgreedFee = 0;
                }
                else if ((int)stage.StatusTypeId != (int)Constants.StageStatusType.Invoice)
                {
                    stage.AgreedFee = stage.Total;
                }
                else
                {
                    stage.AgreedFee = 0;
                }
                stage.RevenueForecast = GetStageRevenueForecast(stage);

                // Write-up is the adjusted amount beyond the invoiced transaction value: adjusted
                // 1100 against 1000 charged gives 100.
                stage.InvoiceWriteUpExTax = stage.AdjustedAmountExTax - stage.ChargeInvoiced;
                stage.InvoiceWriteUpIncTax = 0;
                // ChargeWIP leaves out draft-invoiced items, which go to InvoiceWip instead.
                stage.ChargeWIP = stage.TransactionWipExDraftInvoiceValue;
                stage.InvoiceWip = stage.TransactionDraftInvoicedValue;
                
                stage.TargetChargeTotal = stage.Charge;
                stage.BudgetVariance = stage.Budget - stage.Charge;

                if (stage.Budget > 0)
                {
                    // CapValue 2500 over Budget 10000 gives 25.
                    stage.BudgetPercentComplete = (stage.CapValue / stage.Budget) * 100;
                }

                if (stage.FeeTypeId == (long)Constants.FeeType.Cap && stage.CapValue > 0)
                {
                    // With no revenue nothing of the cap is used. Otherwise revenue 250 against
                    // cap 1000 gives 25 used and 75 available. Revenue above the cap makes the
                    // available percentage negative.
                    if (stage.RevenueTotalExTax == 0)
                    {
                        stage.CapUsedPercent = 0;
                        stage.CapAvailablePercent = 100;
                    }
                    else
                    {
                        stage.CapUsedPercent = (stage.RevenueTotalExTax / stage.CapValue) * 100;
                        stage.CapAvailablePercent = ((stage.CapValue - stage.RevenueTotalExTax) / stage.CapValue) * 100;
                    }
                }

                stage.WriteUpRatio = stage.RecoveryRatio;
                // Both ratios need invoiced charge and original value above 0, otherwise both are
                // 0. Adjusted 1100 against 1000 charge invoiced gives a ratio of 1.1 + 1 = 2.1 and
                // a percent of 110.
                if (stage.ChargeInvoiced > 0 && stage.TransactionOriginalValue > 0)
                {
                    stage.InvoiceRatio = (stage.AdjustedAmountExTax / stage.ChargeInvoiced) + 1;
                    stage.InvoiceRatioPercent = (stage.AdjustedAmountExTax / stage.ChargeInvoiced) * 100;

                }
                else
                {
                    stage.InvoiceRatio = 0;
                    stage.InvoiceRatioPercent = 0;
                }

                // Only the first financial control row is used. TargetProfit is a percentage and
                // is divided by 100, so a fee of 1000 at 20 gives 800. With no rows the full fee
                // is kept.
                if (data.FinancialControls.Count() > 0)
                {
                    var fc = data.FinancialControls.First();
                    stage.FeeLessMargin = stage.Fee - stage.Fee * (fc.TargetProfit / 100);
                }
                else
                {
                    stage.FeeLessMargin = stage.Fee;
                }
                if (stage.Budget > 0)
                {
                    // OverheadFactor is applied as a fraction, without dividing by 100: budget
                    // 1000 at 0.3 gives 700. Without a control row, or without a positive budget,
                    // BudgetAtCost is 0.
                    if (data.FinancialControls.Count() > 0)
                    {
                        var fc = data.FinancialControls.First();
                        stage.BudgetAtCost = stage.Budget - stage.Budget * fc.OverheadFactor;
                    }
                    else
                    {
                        stage.BudgetAtCost = 0;
                    }
                }
                else
                {
                    stage.BudgetAtCost = 0;
                }

                // BudgetUsed and BudgetRemaining come from TransactionOriginalValue measured
                // against Budget. The used percent is then taken from BudgetUsed to two decimal
                // places.
                stage.BudgetRemaining = stage.TransactionOriginalValue.CalculateRemaining(stage.Budget);
                stage.BudgetUsed = stage.TransactionOriginalValue.CalculateUsed(stage.Budget);
                stage.PercentBudgetUsed = stage.BudgetUsed.CalculatePercentUsedTo100(stage.Budget, 2);
                // The remaining percentage is measured against Budget, the same as at project
                // level.
                stage.PercentBudgetRemaining = stage.BudgetUsed.CalculatePercentRemainingTo100(stage.Budget);
            });
        }
        
        /// <summary>
        /// Only fixed and ProGoldRate stages carry unearned income: the adjusted amount minus the
        /// share of Fee earned by EstimatedProgress, floored at 0. It is kept only while
        /// PercentComplete exceeds EstimatedProgress and the stage is neither Won nor Lost,
        /// otherwise it is 0. Adjusted 600, progress 40 and fee 1000 give 600 - 400 = 200.
        /// UnearnedIncomeTransactionValue records the change from the stored value, so 150 before
        /// and 200 now gives 50.
        /// </summary>
        private void updateStageLiability(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                if (stage.FeeTypeId == (long)Constants.FeeType.Fixed || stage.FeeTypeId == (long)Constants.FeeType.ProGoldRate)
                {
                    var previousIncome = stage.UnearnedIncome ?? 0;
                    var newUnearnedIncome = stage.AdjustedAmountExTax - ((stage.EstimatedProgress / 100) * stage.Fee);
                    if (newUnearnedIncome < 0) newUnearnedIncome = 0;
                    stage.UnearnedIncome = Math.Round(stage.StatusTypeId == (long)Constants.StageStatusType.Won || stage.StatusTypeId == (long)Constants.StageStatusType.Lost ? 0 : 
                                                        stage.PercentComplete > stage.EstimatedProgress ? newUnearnedIncome : 0, 4);
                    if (previousIncome != stage.UnearnedIncome)
                    {
                        stage.UnearnedIncomeTransactionValue = Math.Round((stage.UnearnedIncome ?? 0 ) - previousIncome, 4);
                    }
                    else
                    {
                        stage.UnearnedIncomeTransactionValue = 0;
                    }
                }
            });
        }

        /// <summary>
        /// Percent complete is the invoiced share of AgreedFeeAndCap. For 250 net invoiced against
        /// 1000 that is (1 - (1000 - 250) / 1000) x 100 = 25. The result is clipped to 0..100.
        /// Value-based stages, and stages with no positive AgreedFeeAndCap, get 0. AgreedFeeAndCap
        /// comes from updateStageFeeAndCap, which must run first.
        /// </summary>
        private void updateStagePercentComplete(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                if (stage.FeeTypeId == (long)Constants.FeeType.ValueBased)
                {
                    stage.PercentComplete = 0;
                }
                else if (stage.AgreedFeeAndCap > 0)
                {
                    stage.PercentComplete = (1 - ((stage.AgreedFeeAndCap - stage.NetInvoiceTotalExTax) / stage.AgreedFeeAndCap)) * 100;
                    if (stage.PercentComplete > 100)
                        stage.PercentComplete = 100;
                }
                else
                {
                    stage.PercentComplete = 0;
                }

                if (stage.PercentComplete < 0)
                    stage.PercentComplete = 0;
            });
        }

        /// <summary>
        /// Sets each stage's fee-and-cap figures and adds them into project totals with +=, relying
        /// on reset. Project.Cap sums CapValue for every stage, whatever its fee type. Cap stages
        /// use CapValue for FeeAndCap, and for AgreedFeeAndCap unless invoiced or lost. An invoiced
        /// or lost cap stage keeps the 0 reset gave it. Other stages use AgreedFee and Fee.
        /// </summary>
        private void updateStageFeeAndCap(ProjectFinancialsCalculatorData data)
        {
            data.Stages.ForEach(stage =>
            {
                data.Project.Cap += stage.CapValue;
                if ((int)stage.FeeTypeId == (int)Constants.FeeType.Cap)
                {
                    data.Project.FeeAndCap += stage.CapValue;
                    stage.FeeAndCap = stage.CapValue;

                    if ((int)stage.StatusTypeId != (int)Constants.StageStatusType.Invoice && (int)stage.StatusTypeId != (int)Constants.StageStatusType.Lost)
                    {
                        data.Project.AgreedFeeAndCap += stage.CapValue;
                        stage.AgreedFeeAndCap = stage.CapValue;
                    }
                }
                else
                {
                    data.Project.AgreedFeeAndCap += stage.AgreedFee;
                    data.Project.FeeAndCap += stage.Fee;
                    stage.AgreedFeeAndCap = stage.AgreedFee;
                    stage.FeeAndCap = stage.Fee;
                }
            });
        }

        /// <summary>
        /// InvoiceAndWip adds WIP to the net invoice total, and RevenueAndWip adds it to revenue,
        /// which also includes credits. With 1000 net invoiced, -100 credited and 200 WIP they are
        /// 1200 and 1100. Project totals are added per stage, so reset must clear them first.
        /// </summary>
        private void updateWipWithRevenueOrAdjusted(ProjectFinancialsCalculatorData data)
        {
            foreach (var stage in data.Stages)
            {
                stage.InvoiceAndWip = stage.NetInvoiceTotalExTax + stage.TransactionWipValue;
                data.Project.InvoiceAndWip += stage.NetInvoiceTotalExTax + stage.TransactionWipValue;
                stage.RevenueAndWip = stage.RevenueTotalExTax + stage.TransactionWipValue;
                data.Project.RevenueAndWip += stage.RevenueTotalExTax + stage.TransactionWipValue;
            };
        }

        /// <summary>
        /// Profit compares revenue with each cost measure, and the percents go through
        /// profitPercentCalculator. Estimated profit uses revenue plus the stage's
        /// TransactionBillableWipValue. Revenue 900, billable WIP 200 and budget cost 700 give 400,
        /// and a percent of 400 / 1100 x 100, about 36.36.
        /// </summary>
        private void updateStageProfit(ProjectFinancialsCalculatorData data)
        {
            foreach (var stage in data.Stages)
            {
                stage.ProfitBudget = stage.RevenueTotalExTax - stage.TransactionBudgetCost;
                stage.ProfitActual = stage.RevenueTotalExTax - stage.TransactionActualCost;
                stage.ProfitBudgetWIP = stage.RevenueTotalExTax - stage.TransactionBudgetWipCost;
                stage.ProfitActualWIP = stage.RevenueTotalExTax - stage.TransactionActualWipCost;
                stage.ProfitBudgetInvoiced = stage.RevenueTotalExTax - stage.TransactionBudgetInvoiceAndWrittenOffCost;
                stage.ProfitActualInvoiced = stage.RevenueTotalExTax - stage.TransactionActualInvoiceAndWrittenOffCost;
                stage.ProfitPercentBudgetInvoiced = profitPercentCalculator(stage.RevenueTotalExTax, stage.TransactionBudgetInvoiceAndWrittenOffCost);
                stage.ProfitPercentActualInvoiced = profitPercentCalculator(stage.RevenueTotalExTax, stage.TransactionActualInvoiceAndWrittenOffCost);
                stage.RevenuePlusWipCapped = stage.RevenueTotalExTax + stage.TransactionBillableWipValue;
                stage.ProfitBudgetEstimated = stage.RevenuePlusWipCapped - stage.TransactionBudgetCost;
                stage.ProfitActualEstimated = stage.RevenuePlusWipCapped - stage.TransactionActualCost;
                stage.ProfitPercentBudgetEstimated = profitPercentCalculator(stage.RevenuePlusWipCapped, stage.TransactionBudgetCost);
                stage.ProfitPercentActualEstimated = profitPercentCalculator(stage.RevenuePlusWipCapped, stage.TransactionActualCost);
            }
        }

        /// <summary>
        /// Earned value runs only when the project has both dates, a positive Budget and at least
        /// one stage with both dates and a positive budget. Otherwise every BudgetAtCompletion is
        /// set to 0. Stage figures are computed while walking Project.Phases, then summed into each
        /// phase, then into the project from Project.Stages. CompletedDate is updated on all stages
        /// afterwards either way. An exception is logged and ends the method before EVMUpdateDate,
        /// leaving fields already written.
        /// </summary>
        private void updateProjectEVM(ProjectFinancialsCalculatorData data)
        {
            // One date is used for every comparison, so all stages are measured against the same
            // day.
            var currentDate = data.CurrentDate;

            try
            {
                if (data.Project.StartDate.HasValue &&
                    data.Project.EndDate.HasValue &&
                    data.Project.Budget > 0m &&
                    data.Project.Stages != null && 
                    data.Project.Stages.Any(stage => stage.StartDate.HasValue &&
                                                     stage.EndDate.HasValue &&
                                                     stage.Budget > 0m))
                {
                    if (data.Project.Phases != null)
                    {
                        foreach (var phase in data.Project.Phases)
                        {
                            if (phase.Stages != null)
                            {
                                foreach (var stage in phase.Stages)
                                {
                                    // A stage lacking a date or a positive budget is skipped. If
                                    // its budget is 0, its BudgetAtCompletion is zeroed below;
                                    // otherwise the stored value is kept.
                                    if (stage.StartDate.HasValue &&
                                        stage.EndDate.HasValue &&
                                        stage.Budget > 0m)
                                    {
                                        //Move Budget to BudgetAtCompletion
                                        stage.BudgetAtCompletion = stage.Budget;
                                        //Move TransactionOriginalValue to ActualCost
                                        stage.ActualCost = stage.TransactionOriginalValue;
                                        
                                        // ActualCostPercentage
                                        //ActualCost / BudgetAtCompletion
                                        stage.ActualCostPercentage = Math.Round(stage.BudgetAtCompletion > 0 ? (100 * stage.ActualCost.GetValueOrDefault(0)) / stage.BudgetAtCompletion.Value : 0, 4);

                                        // Estimated value percentage - retrieved from API estimate and edit API
                                        stage.EstimatedValuePercentage = stage.EstimatedProgress;

                                        // EstimatedValue
                                        stage.EstimatedValue = Math.Round(stage.BudgetAtCompletion > 0 ? (stage.EstimatedValuePercentage.GetValueOrDefault(0) / 100m) * stage.BudgetAtCompletion.Value : 0, 4);
                                        
                                        // PlannedValuePercentage - business days elapsed up to completion or today as a share of the planned business days, zero before the stage starts
                                        if (stage.StartDate.Value.Date <= currentDate.Date)
                                        {
                                            // This is the share of planned business days that have
                                            // passed, counted up to completion or today. For
                                            // example, 10 of 40 days gives 25. A stage with no
                                            // business day from its start to its end (a weekend)
                                            // counts as fully planned.
                                            var plannedBusinessDays = (decimal) stage.StartDate.Value.Date.BusinessDaysUntil(stage.EndDate.Value.Date);
                                            // Elapsed days are counted to CompletedDate when it is
                                            // set, otherwise to today, so a completed stage's
                                            // planned percentage stops moving. A result of 25 with
                                            // a BudgetAtCompletion of 8000 gives a PlannedValue of
                                            // 2000 below.
                                            stage.PlannedValuePercentage = plannedBusinessDays == 0m ? 100m : Math.Round((100 * (decimal) stage.StartDate.Value.Date.BusinessDaysUntil(stage.CompletedDate?.Date ?? currentDate.Date)) / plannedBusinessDays, 4);
                                        }
                                        else
                                        {
                                            // Before the start date nothing is planned, so
                                            // PlannedValue is 0 as well.
                                            stage.PlannedValuePercentage = 0m;
                                        }
                                        //PlannedValue
                                        stage.PlannedValue = Math.Round((stage.PlannedValuePercentage.Value / 100) * stage.BudgetAtCompletion.Value, 4);
                                        // NetPlannedValue 
                                        stage.NetPlannedValue = EVMCostCalculator.NetPlannedValue(stage.PlannedValuePercentage, stage.BudgetAtCompletion, stage.PlannedValue);
                                        // CPI below takes EstimatedValue against ActualCost.
                                        // EstimatedValue is EstimatedProgress applied to
                                        // BudgetAtCompletion, so 40 on 10000 gives 4000.
                                        // ActualCost here is the original transaction value.
                                        stage.NetPlannedValuePercentage = EVMCostCalculator.NetPlannedValuePercentage(stage.NetPlannedValue, stage.BudgetAtCompletion);

                                        //CPI
                                        stage.CPI = EVMCostCalculator.CPI(stage.EstimatedValue, stage.ActualCost, stage.BudgetAtCompletion);
                                        //EstimatedCostAtCompletion
                                        stage.EstimatedCostAtCompletion = EVMCostCalculator.EstimatedCostAtCompletion(stage.CPI, stage.BudgetAtCompletion);
                                        //EstimatedCostToComplete
                                        stage.EstimatedCostToComplete = EVMCostCalculator.EstimatedCostToComplete(stage.EstimatedCostAtCompletion, stage.ActualCost);
                                        //CostVariance
                                        stage.CostVariance = EVMCostCalculator.CostVariance(stage.EstimatedValue, stage.ActualCost);
                                        //CostVariancePercentage
                                        stage.CostVariancePercentage = EVMCostCalculator.CostVariancePercentage(stage.ActualCost, stage.CostVariance);

                                        //ScheduleVariance
                                        stage.ScheduleVariance = EVMCostCalculator.ScheduleVariance(stage.EstimatedValue, stage.PlannedValue);
                                        //ScheduleVariancePercentage
                                        stage.ScheduleVariancePercentage = EVMCostCalculator.ScheduleVariancePercentage(stage.PlannedValue, stage.ScheduleVariance);

                                        //InvoicedValuePercentage
                                        stage.InvoicedValuePercentage = EVMCostCalculator.InvoicedValuePercentage(stage.BudgetAtCompletion, stage.AdjustedAmountExTax);
                                        //CostRecovery
                                        stage.CostRecovery = EVMCostCalculator.CostRecovery(stage.AdjustedAmountExTax, stage.ActualCost);
                                        //CostRecoveryPercentage
                                        stage.CostRecoveryPercentage = EVMCostCalculator.CostRecoveryPercentage(stage.ActualCost, stage.CostRecovery);

                                        //CompletedDate
                                        if (stage.EstimatedProgress < 100 ||
                                            (stage.EstimatedProgress == 100 && stage.CompletedDate == null) ||
                                            (stage.StatusTypeId == (long)Constants.StageStatusType.Lost && stage.CompletedDate == null) ||
                                            stage.ForceEVMRecalculation)
                                        {
                                            // Time-based figures are recomputed only when the
                                            // stage is unfinished, has just reached 100 without a
                                            // date, is lost without a date, or is forced. A stage
                                            // already at 100 with a CompletedDate keeps its stored
                                            // durations, SPI and earned-schedule values.
                                            // NetEarnedValue below still reads that stored SPI.
                                            if (stage.EstimatedProgress == 100)
                                            {
                                                // A forced recalculation keeps an existing
                                                // completion date; otherwise reaching 100 stamps
                                                // today.
                                                if (!stage.ForceEVMRecalculation || stage.ForceEVMRecalculation && stage.CompletedDate == null)
                                                {
                                                    stage.CompletedDate = currentDate.Date;
                                                }
                                            }
                                            else if (stage.StatusTypeId != (long)Constants.StageStatusType.Lost)
                                            {
                                                // Unfinished stages that are not lost lose any
                                                // completion date, while a lost stage keeps the date
                                                // it has.
                                                stage.CompletedDate = null;
                                            }

                                            //PlannedDuration
                                            stage.PlannedDuration = EVMCostCalculator.PlannedDuration(stage.StartDate.Value.Date, stage.EndDate.Value.Date);
                                            //ActualTime
                                            stage.ActualTime = EVMCostCalculator.ActualTime(stage.StartDate.Value.Date, stage.EndDate.Value.Date, currentDate.Date,
                                                                                                stage.CompletedDate);
                                            //ActualTimePercentage
                                            stage.ActualTimePercentage = EVMCostCalculator.ActualTimePercentage(stage.ActualTime, stage.PlannedDuration);
                                            //SPI
                                            stage.SPI = EVMCostCalculator.SPI(stage.EstimatedValue, stage.PlannedDuration, stage.PlannedValue, stage.ActualTime);
                                            //EstimatedDuration
                                            stage.EstimatedDuration = stage.ActualTime == 0 ? stage.PlannedDuration : EVMCostCalculator.StageEstimatedDuration(stage.SPI, stage.PlannedDuration);
                                            //EstimatedCompletionDate
                                            stage.EstimatedCompletionDate = EVMCostCalculator.EstimatedCompletionDate(stage.StartDate.Value.Date, stage.EstimatedDuration);

                                            // EstimatedDuration falls back to PlannedDuration when
                                            // ActualTime is 0, so such a stage gets an estimated
                                            // completion on its plan. The variance then weighs
                                            // that date against today or against CompletedDate.
                                            stage.EstimatedDurationVariance = EVMCostCalculator.EstimatedDurationVariance(currentDate.Date, stage.EstimatedCompletionDate.Value.Date, stage.CompletedDate, stage.ActualTime, stage.PlannedDuration);

                                            //ES
                                            stage.EarnedSchedule = EVMCostCalculator.EarnedSchedule(stage.EstimatedValuePercentage, stage.PlannedDuration);

                                            //ESV
                                            stage.EarnedScheduleVariance = EVMCostCalculator.EarnedScheduleVariance(stage.EarnedSchedule, stage.ActualTime);

                                            //ESVP
                                            stage.EarnedScheduledVariancePercentage = EVMCostCalculator.EarnedScheduledVariancePercentage(stage.EarnedScheduleVariance, stage.ActualTime);
                                        }

                                        //NetEarnedValue
                                        stage.NetEarnedValue = EVMCostCalculator.NetEarnedValue(stage.NetPlannedValue, stage.SPI);
                                        //NetEarnedValuePercentage
                                        stage.NetEarnedValuePercentage = EVMCostCalculator.NetEarnedValuePercentage(stage.NetEarnedValue, stage.BudgetAtCompletion);

                                        // The force flag is cleared after one pass, so a later run
                                        // treats a completed stage as settled again.
                                        stage.ForceEVMRecalculation = false;
                                    }
                                    else if (stage.Budget == 0)
                                    {
                                        // Zero-budget stages drop out of the phase and project
                                        // BudgetAtCompletion sums.
                                        stage.BudgetAtCompletion = 0;
                                    }
                                }

                                // Phase BudgetAtCompletion sums all its stages, counting a null as
                                // 0, and is rounded to four places.
                                phase.BudgetAtCompletion = Math.Round(phase.Stages.Sum(s => s.BudgetAtCompletion.GetValueOrDefault(0m)), 4);
                            }

                            if (phase.Stages != null)
                            {
                                // The phase spans the earliest stage start to the latest stage
                                // end. The Any checks leave each date null when no stage has one.
                                // The block below then runs only with both dates and a positive
                                // BudgetAtCompletion.
                                var phaseStartDate = (phase.Stages.Any(stage => stage.StartDate.HasValue)) ? phase.Stages.Min(stage => stage.StartDate) : null;
                                var phaseEndDate = (phase.Stages.Any(stage => stage.EndDate.HasValue)) ? phase.Stages.Max(stage => stage.EndDate) : null;
                                if (phaseStartDate.HasValue && phaseEndDate.HasValue && phase.BudgetAtCompletion.GetValueOrDefault(0m) > 0m)
                                {
                                    // Phase cost, planned value and estimated value are sums of
                                    // the stage values. Their percentages divide by the phase
                                    // BudgetAtCompletion, so planned 3000 over 12000 gives 25.
                                    phase.ActualCost = Math.Round(phase.Stages.Sum(s => s.ActualCost.GetValueOrDefault(0m)), 4);
                                    phase.ActualCostPercentage = Math.Round(phase.BudgetAtCompletion.Value > 0 ? (100m * phase.ActualCost.Value) / phase.BudgetAtCompletion.Value : 0, 4);
                                    phase.PlannedValue = phase.Stages.Sum(s => s.PlannedValue.GetValueOrDefault(0m));
                                    phase.PlannedValuePercentage = Math.Round(phase.BudgetAtCompletion.Value == 0m ? 0m : phase.PlannedValue.Value / phase.BudgetAtCompletion.Value * 100, 4);
                                    phase.EstimatedValue = Math.Round(phase.Stages.Sum(s => s.EstimatedValue.GetValueOrDefault(0m)), 4);
                                    phase.EstimatedValuePercentage = Math.Round(phase.BudgetAtCompletion.Value == 0m ? 0m : phase.EstimatedValue.Value / phase.BudgetAtCompletion.Value * 100, 4);

                                    phase.PlannedDuration = EVMCostCalculator.PlannedDuration(phaseStartDate.Value.Date, phaseEndDate.Value.Date);

                                    //Most recent CompletedDate once all of the stages are completed
                                    var phaseCompletedDate = (phase.Stages.Count > 0 && phase.Stages.All(s => s.CompletedDate.HasValue)) ? phase.Stages.Max(s => s.CompletedDate.Value) : (DateTime?)null;
                                    // The phase counts as completed only when every stage has a
                                    // CompletedDate, and then on the latest of them. The Count
                                    // check avoids Max on an empty list, where All would still be
                                    // true.
                                    phase.ActualTime = EVMCostCalculator.ActualTime(phaseStartDate.Value.Date, phaseEndDate.Value.Date, currentDate.Date, phaseCompletedDate);

                                    phase.ActualTimePercentage = EVMCostCalculator.ActualTimePercentage(phase.ActualTime, phase.PlannedDuration);

                                    //CPI
                                    phase.CPI = EVMCostCalculator.CPI(phase.EstimatedValue, phase.ActualCost, phase.BudgetAtCompletion);
                                    //SPI
                                    //ActualTime is used for phases and projects
                                    phase.SPI = EVMCostCalculator.SPI(phase.EstimatedValue, phase.PlannedDuration, phase.PlannedValue, phase.ActualTime);
                                    // Phase variances and cost estimates are sums of stage values,
                                    // skipping stages without one. They are not recomputed from
                                    // phase totals, unlike CPI and SPI just above.
                                    phase.CostVariance = phase.Stages.Any(s => s.CostVariance.HasValue) ? phase.Stages.Where(s => s.CostVariance.HasValue).Sum(s => s.CostVariance.GetValueOrDefault(0m)) : 0m;
                                    phase.CostVariancePercentage = EVMCostCalculator.CostVariancePercentage(phase.ActualCost, phase.CostVariance);
                                    phase.ScheduleVariance = phase.Stages.Any(s => s.ScheduleVariance.HasValue) ? phase.Stages.Where(s => s.ScheduleVariance.HasValue).Sum(s => s.ScheduleVariance.GetValueOrDefault(0m)) : 0m;
                                    phase.ScheduleVariancePercentage = EVMCostCalculator.ScheduleVariancePercentage(phase.PlannedValue, phase.ScheduleVariance);

                                    phase.EstimatedCostAtCompletion = phase.Stages.Any(s => s.EstimatedCostAtCompletion.HasValue) ? phase.Stages.Where(s => s.EstimatedCostAtCompletion.HasValue).Sum(s => s.EstimatedCostAtCompletion.GetValueOrDefault(0m)) : 0m;
                                    phase.EstimatedCostToComplete = phase.Stages.Any(s => s.EstimatedCostToComplete.HasValue) ? phase.Stages.Where(s => s.EstimatedCostToComplete.HasValue).Sum(s => s.EstimatedCostToComplete.GetValueOrDefault(0m)) : 0m;

                                    //InvoicedValuePercentage
                                    phase.InvoicedValuePercentage = EVMCostCalculator.InvoicedValuePercentage(phase.BudgetAtCompletion, phase.Stages.Sum(s => s.AdjustedAmountExTax));
                                    //CostRecovery
                                    phase.CostRecovery = EVMCostCalculator.CostRecovery(phase.Stages.Sum(s => s.AdjustedAmountExTax), phase.ActualCost);
                                    //CostRecoveryPercentage
                                    phase.CostRecoveryPercentage = EVMCostCalculator.CostRecoveryPercentage(phase.ActualCost, phase.CostRecovery);

                                    // MaxStageEstimatedCompletionDate
                                    phase.EstimatedCompletionDate = phase.Stages.Any(s => s.EstimatedCompletionDate.HasValue) ? phase.Stages.Where(s => s.EstimatedCompletionDate.HasValue).Max(s => s.EstimatedCompletionDate.Value.Date) : (DateTime?)null;
                                    // EstimatedDuration = business days from Phase Start to Max Stage EstimatedCompletionDate
                                    phase.EstimatedDuration = phase.EstimatedCompletionDate != null ? phaseStartDate.Value.Date.BusinessDaysUntil(phase.EstimatedCompletionDate.Value.Date) : (int?)null;
                                    //EstimatedDurationVariance
                                    phase.EstimatedDurationVariance = EVMCostCalculator.EstimatedDurationVariance(currentDate.Date, phase.EstimatedCompletionDate,
                                                                                                                    phaseCompletedDate, phase.ActualTime,
                                                                                                                    phase.PlannedDuration);
                                    //EarnedSchedule
                                    phase.EarnedSchedule = EVMCostCalculator.EarnedSchedule(phase.EstimatedValuePercentage, phase.PlannedDuration);
                                    //EarnedScheduleVariance
                                    phase.EarnedScheduleVariance = EVMCostCalculator.EarnedScheduleVariance(phase.EarnedSchedule, phase.ActualTime);
                                    phase.EarnedScheduledVariancePercentage = EVMCostCalculator.EarnedScheduledVariancePercentage(phase.EarnedScheduleVariance, phase.ActualTime);

                                    // Net planned value is summed from the stages, while net
                                    // earned value is recomputed from that sum and the phase SPI.
                                    phase.NetPlannedValue = phase.Stages.Sum(stage => stage.NetPlannedValue.GetValueOrDefault(0m));
                                    phase.NetPlannedValuePercentage = EVMCostCalculator.NetPlannedValuePercentage(phase.NetPlannedValue, phase.BudgetAtCompletion);
                                    phase.NetEarnedValue = EVMCostCalculator.NetEarnedValue(phase.NetPlannedValue, phase.SPI);
                                    phase.NetEarnedValuePercentage = EVMCostCalculator.NetEarnedValuePercentage(phase.NetEarnedValue, phase.BudgetAtCompletion);
                                }
                            }
                        }
                    }

                    // Project totals sum Project.Stages directly rather than the phase totals. A
                    // stage's EVM fields are set only through the phase walk above.
                    data.Project.BudgetAtCompletion = data.Project.Stages != null ? Math.Round(data.Project.Stages.Sum(s => s.BudgetAtCompletion.GetValueOrDefault(0m)), 4) : 0m;
                    data.Project.ActualCost = data.Project.Stages != null ? Math.Round(data.Project.Stages.Sum(s => s.ActualCost.GetValueOrDefault(0m)), 4) : 0m;
                    data.Project.ActualCostPercentage = Math.Round(data.Project.BudgetAtCompletion.Value > 0 ? (100m * data.Project.ActualCost.Value) / data.Project.BudgetAtCompletion.Value : 0, 4);

                    // Project-level EVM needs a positive BudgetAtCompletion. With every stage
                    // budget at 0, only BudgetAtCompletion, ActualCost and ActualCostPercentage
                    // are updated.
                    if (data.Project.Stages != null && data.Project.BudgetAtCompletion > 0m)
                    {
                        data.Project.PlannedValue = Math.Round(data.Project.Stages.Where(s => s.PlannedValue.HasValue).Sum(s => s.PlannedValue.GetValueOrDefault(0m)), 4);
                        data.Project.PlannedValuePercentage = Math.Round(data.Project.BudgetAtCompletion.Value == 0m ? 0m : data.Project.PlannedValue.Value / data.Project.BudgetAtCompletion.Value * 100, 4);
                        data.Project.EstimatedValue = Math.Round(data.Project.Stages.Sum(s => s.EstimatedValue.GetValueOrDefault(0m)), 4);
                        data.Project.EstimatedValuePercentage = Math.Round(data.Project.BudgetAtCompletion.Value == 0m ? 0m : data.Project.EstimatedValue.Value / data.Project.BudgetAtCompletion.Value * 100, 4);
                        // Project duration uses the project's own dates, not the span of its
                        // stages as phases do.
                        data.Project.PlannedDuration = EVMCostCalculator.PlannedDuration(data.Project.StartDate.Value.Date, data.Project.EndDate.Value.Date);
                        // As for phases, the project is complete only when every stage has a date,
                        // and then on the latest one.
                        var projectCompletedDate = (data.Project.Stages.Count > 0 && data.Project.Stages.All(s => s.CompletedDate.HasValue)) ? data.Project.Stages.Max(s => s.CompletedDate.Value) : (DateTime?)null;
                        data.Project.ActualTime = EVMCostCalculator.ActualTime(data.Project.StartDate.Value.Date, data.Project.EndDate.Value.Date, currentDate.Date, projectCompletedDate);
                        data.Project.ActualTimePercentage = EVMCostCalculator.ActualTimePercentage(data.Project.ActualTime, data.Project.PlannedDuration);
                        //CPI
                        data.Project.CPI = EVMCostCalculator.CPI(data.Project.EstimatedValue, data.Project.ActualCost, data.Project.BudgetAtCompletion);
                        //SPI
                        //ActualTime is used for phases and projects
                        data.Project.SPI = EVMCostCalculator.SPI(data.Project.EstimatedValue, data.Project.PlannedDuration, data.Project.PlannedValue, data.Project.ActualTime);
                        data.Project.CostVariance = data.Project.Stages.Any(s => s.CostVariance.HasValue) ? data.Project.Stages.Where(s => s.CostVariance.HasValue).Sum(s => s.CostVariance.GetValueOrDefault(0m)) : 0m;
                        data.Project.CostVariancePercentage = EVMCostCalculator.CostVariancePercentage(data.Project.ActualCost, data.Project.CostVariance);
                        data.Project.ScheduleVariance = data.Project.Stages.Any(s => s.ScheduleVariance.HasValue) ? data.Project.Stages.Where(s => s.ScheduleVariance.HasValue).Sum(s => s.ScheduleVariance.GetValueOrDefault(0m)) : 0m;
                        data.Project.ScheduleVariancePercentage = EVMCostCalculator.ScheduleVariancePercentage(data.Project.PlannedValue, data.Project.ScheduleVariance);

                        data.Project.EstimatedCostAtCompletion = data.Project.Stages.Any(s => s.EstimatedCostAtCompletion.HasValue) ? data.Project.Stages.Where(s => s.EstimatedCostAtCompletion.HasValue).Sum(s => s.EstimatedCostAtCompletion.GetValueOrDefault(0m)) : 0m;
                        data.Project.EstimatedCostToComplete = data.Project.Stages.Any(s => s.EstimatedCostToComplete.HasValue) ? data.Project.Stages.Where(s => s.EstimatedCostToComplete.HasValue).Sum(s => s.EstimatedCostToComplete.GetValueOrDefault(0m)) : 0m;

                        //InvoicedValuePercentage
                        data.Project.InvoicedValuePercentage = EVMCostCalculator.InvoicedValuePercentage(data.Project.BudgetAtCompletion, data.Project.AdjustedAmountExTax);
                        //CostRecovery
                        data.Project.CostRecovery = EVMCostCalculator.CostRecovery(data.Project.AdjustedAmountExTax, data.Project.ActualCost);
                        //CostRecoveryPercentage
                        data.Project.CostRecoveryPercentage = EVMCostCalculator.CostRecoveryPercentage(data.Project.ActualCost, data.Project.CostRecovery);

                        // MaxStageEstimatedCompletionDate
                        data.Project.EstimatedCompletionDate = data.Project.Stages.Any(s => s.EstimatedCompletionDate.HasValue) ? data.Project.Stages.Where(s => s.EstimatedCompletionDate.HasValue).Max(s => s.EstimatedCompletionDate.Value.Date) : (DateTime?)null;
                        // EstimatedDuration = business days from Project Start to Max Stage EstimatedCompletionDate
                        data.Project.EstimatedDuration = data.Project.EstimatedCompletionDate != null ? data.Project.StartDate.Value.Date.BusinessDaysUntil(data.Project.EstimatedCompletionDate.Value.Date) : (int?)null;
                        //EstimatedDurationVariance
                        data.Project.EstimatedDurationVariance = EVMCostCalculator.EstimatedDurationVariance(currentDate.Date, data.Project.EstimatedCompletionDate,
                                                                                                                projectCompletedDate, data.Project.ActualTime,
                                                                                                                data.Project.PlannedDuration);
                        //EarnedSchedule
                        data.Project.EarnedSchedule = EVMCostCalculator.EarnedSchedule(data.Project.EstimatedValuePercentage, data.Project.PlannedDuration);
                        //EarnedScheduleVariance
                        data.Project.EarnedScheduleVariance = EVMCostCalculator.EarnedScheduleVariance(data.Project.EarnedSchedule, data.Project.ActualTime);
                        data.Project.EarnedScheduledVariancePercentage = EVMCostCalculator.EarnedScheduledVariancePercentage(data.Project.EarnedScheduleVariance, data.Project.ActualTime);
                        // As for phases, net planned value is a stage sum and net earned value is
                        // derived from it with the project SPI.
                        data.Project.NetPlannedValue = data.Project.Stages.Sum(stage => stage.NetPlannedValue.GetValueOrDefault(0m));
                        data.Project.NetPlannedValuePercentage = EVMCostCalculator.NetPlannedValuePercentage(data.Project.NetPlannedValue, data.Project.BudgetAtCompletion);
                        data.Project.NetEarnedValue = EVMCostCalculator.NetEarnedValue(data.Project.NetPlannedValue, data.Project.SPI);
                        data.Project.NetEarnedValuePercentage = EVMCostCalculator.NetEarnedValuePercentage(data.Project.NetEarnedValue, data.Project.BudgetAtCompletion);
                    }
                }
                else
                {
                    // Failing the gate clears BudgetAtCompletion on the project and on every
                    // stage. The other EVM fields keep their values.
                    data.Project.BudgetAtCompletion = 0m;
                    if (data.Project.Stages != null)
                    {
                        foreach (var stage in data.Project.Stages)
                        {
                            stage.BudgetAtCompletion = 0m;
                        }
                    }
                }

                // Runs whether or not the gate passed, so completion dates follow
                // EstimatedProgress and lost status even for projects without EVM. A stage at 100,
                // or lost, without a date gets today. Unfinished stages that are not lost are
                // cleared. Others keep their date.
                if (data.Project.Stages != null)
                {
                    foreach (var stage in data.Project.Stages)
                    {
                        if (stage.EstimatedProgress == 100 && (stage.CompletedDate == null))
                        {
                            stage.CompletedDate = currentDate.Date;
                        }
                        else if (stage.StatusTypeId == (long)Constants.StageStatusType.Lost && stage.CompletedDate == null)
                        {
                            stage.CompletedDate = currentDate.Date;
                        }
                        else if (stage.EstimatedProgress < 100 && stage.StatusTypeId != (long)Constants.StageStatusType.Lost)
                        {
                            stage.CompletedDate = null;
                        }
                    }
                }

                // Stamped only when nothing above threw.
                data.Project.EVMUpdateDate = DateTime.UtcNow;
            }
            catch(Exception ex)
            {
                // Errors are logged with the project id and name and not rethrown, so Calculate
                // carries on to the star rating.
                TraceLogger.LogException(ex);
                TraceLogger.LogError($"Update Project Id: {data.Project.Id} - {data.Project.Name} Exception: {ex.CreateExceptionString()}");
            }
        }

        /// <summary>
        /// Rolls stage figures up into the project by plain sums, assigning rather than adding. It
        /// then derives budget usage and the profit and markup percents from those totals. With no
        /// stages the rolled-up fields keep the values reset gave them, apart from
        /// RevenueTotalExTax, which the invoice step already accumulated. The last-invoice fields
        /// are set in both cases.
        /// </summary>
        private void updateProjectValues(ProjectFinancialsCalculatorData data)
        {
            // LastActivityDate stays null, as reset left it, when there are no transactions.
            if (data.Transactions.Count > 0)
            {
                data.Project.LastActivityDate = data.Transactions.Max(t => t.Date);
            }
            if (data.Stages.Count > 0)
            {
                data.Project.AgreedFee = data.Stages.Sum(s => s.AgreedFee);
                data.Project.Fee = data.Stages.Sum(s => s.Fee);
                data.Project.Budget = data.Stages.Sum(s => s.Budget);
                data.Project.Residual = data.Stages.Sum(s => s.Residual);
                data.Project.NetResidual = data.Stages.Sum(s => s.NetResidual);
                // Only positive NetResidualWIP values count, so one stage at -50 and another at
                // 200 give 200.
                data.Project.NetResidualWIP = data.Stages.Where(s => s.NetResidualWIP > 0).Sum(s => s.NetResidualWIP);
                data.Project.ChargeInvoiced = data.Stages.Sum(s => s.ChargeInvoiced);
                data.Project.ChargeWIP = data.Stages.Sum(s => s.ChargeWIP);
                data.Project.InvoiceWip = data.Stages.Sum(s => s.InvoiceWip);
                data.Project.InvoicedAndWIP = data.Stages.Sum(s => s.InvoicedAndWIP);
                data.Project.TransactionBudgetCost = data.Stages.Sum(s => s.TransactionBudgetCost);
                data.Project.TransactionBudgetInvoiceCost = data.Stages.Sum(s => s.TransactionBudgetInvoiceCost);
                data.Project.TransactionBudgetNonCommittedCost = data.Stages.Sum(s => s.TransactionBudgetNonCommittedCost);
                data.Project.TransactionBudgetWipCost = data.Stages.Sum(s => s.TransactionBudgetWipCost);
                data.Project.TransactionActualCost = data.Stages.Sum(s => s.TransactionActualCost);
                data.Project.TransactionActualInvoiceCost = data.Stages.Sum(s => s.TransactionActualInvoiceCost);
                data.Project.TransactionActualNonCommittedCost = data.Stages.Sum(s => s.TransactionActualNonCommittedCost);
                data.Project.TransactionActualWipCost = data.Stages.Sum(s => s.TransactionActualWipCost);
                data.Project.TransactionNonCommittedValue = data.Stages.Sum(s => s.TransactionNonCommittedValue);
                data.Project.TransactionOriginalValue = data.Stages.Sum(s => s.TransactionOriginalValue);
                data.Project.TransactionInvoicedValue = data.Stages.Sum(s => s.TransactionInvoicedValue);
                data.Project.TransactionInvoiceMarkupValue = data.Stages.Sum(s => s.TransactionInvoiceMarkupValue);
                data.Project.TransactionRevenueMarkupExTax = data.Stages.Sum(s => s.TransactionRevenueMarkupExTax);
                data.Project.TransactionWrittenOffValue = data.Stages.Sum(s => s.TransactionWrittenOffValue);
                data.Project.TransactionWipValue = data.Stages.Sum(s => s.TransactionWipValue);
                data.Project.TransactionWipAndInvoicedValue = data.Stages.Sum(s => s.TransactionWipAndInvoicedValue);
                data.Project.TransactionValue = data.Stages.Sum(s => s.TransactionWipAndInvoicedValue);
                data.Project.TransactionWipExDraftInvoiceValue = data.Stages.Sum(s => s.TransactionWipExDraftInvoiceValue);
                data.Project.TransactionDraftInvoiceValue = data.Stages.Sum(s => s.TransactionDraftInvoicedValue);
                data.Project.TransactionBudgetWrittenOffCost = data.Stages.Sum(s => s.TransactionBudgetWrittenOffCost);
                data.Project.TransactionActualWrittenOffCost = data.Stages.Sum(s => s.TransactionActualWrittenOffCost);
                data.Project.RevenuePlusWipCapped = data.Stages.Sum(s => s.RevenuePlusWipCapped);

                // Project budget usage uses the same extensions as the stages, applied to the
                // summed original value and Budget.
                data.Project.BudgetRemaining = data.Project.TransactionOriginalValue.CalculateRemaining(data.Project.Budget);
                data.Project.BudgetUsed = data.Project.TransactionOriginalValue.CalculateUsed(data.Project.Budget);
                data.Project.PercentBudgetUsed = data.Project.BudgetUsed.CalculatePercentUsedTo100(data.Project.Budget, 2);
                data.Project.PercentBudgetRemaining = data.Project.BudgetUsed.CalculatePercentRemainingTo100(data.Project.Budget);

                data.Project.ProfitBudget = data.Stages.Sum(s => s.ProfitBudget);
                data.Project.ProfitActual = data.Stages.Sum(s => s.ProfitActual);
                data.Project.ProfitBudgetInvoiced = data.Stages.Sum(s => s.ProfitBudgetInvoiced);
                data.Project.ProfitActualInvoiced = data.Stages.Sum(s => s.ProfitActualInvoiced);
                data.Project.ProfitBudgetEstimated = data.Stages.Sum(s => s.ProfitBudgetEstimated);
                data.Project.ProfitActualEstimated = data.Stages.Sum(s => s.ProfitActualEstimated);

                // Revenue is summed again from the stages and matches the total built during the
                // invoice step.
                data.Project.RevenueTotalExTax = data.Stages.Sum(s => s.RevenueTotalExTax);
                // Profit percent divides by revenue and markup percent by cost. Revenue 1000
                // against cost 800 gives 20 profit and 25 markup.
                data.Project.ProfitPercentBudget = profitPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionBudgetCost);
                data.Project.MarkupPercentBudget = markupPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionBudgetCost);
                data.Project.ProfitPercentActual = profitPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionActualCost);
                data.Project.MarkupPercentActual = markupPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionActualCost);
                data.Project.ProfitPercentBudgetInvoiced = profitPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionBudgetInvoiceAndWrittenOffCost);
                data.Project.MarkupPercentBudgetInvoiced = markupPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionBudgetInvoiceAndWrittenOffCost);
                data.Project.ProfitPercentActualInvoiced = profitPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionActualInvoiceAndWrittenOffCost);
                data.Project.MarkupPercentActualInvoiced = markupPercentCalculator(data.Project.RevenueTotalExTax, data.Project.TransactionActualInvoiceAndWrittenOffCost);

                // The estimated percents put revenue plus capped billable WIP in place of revenue.
                data.Project.ProfitPercentBudgetEstimated = profitPercentCalculator(data.Project.RevenuePlusWipCapped, data.Project.TransactionBudgetCost);
                data.Project.MarkupPercentBudgetEstimated = markupPercentCalculator(data.Project.RevenuePlusWipCapped, data.Project.TransactionBudgetCost);
                data.Project.ProfitPercentActualEstimated = profitPercentCalculator(data.Project.RevenuePlusWipCapped, data.Project.TransactionActualCost);
                data.Project.MarkupPercentActualEstimated = markupPercentCalculator(data.Project.RevenuePlusWipCapped, data.Project.TransactionActualCost);
                data.Project.WriteUpRatio = data.Project.RecoveryRatio;
            }

            var lastInvoice = data.Invoices.Where(i => i.InvoiceType == "I").OrderByDescending(i => i.Date).FirstOrDefault();
            if(lastInvoice == null)
            {
                data.Project.LastInvoiceExTax = 0;
                data.Project.LastInvoiceDate = null;
            }
            else
            {
                data.Project.LastInvoiceExTax = lastInvoice.TotalExTax;
                data.Project.LastInvoiceDate = lastInvoice.Date;
            }
        }

        /// <summary>
        /// A rating needs every stage to be dated, a non-zero project EstimatedValue from the EVM
        /// step, and no non-lost stage with a zero budget. Failing any of these, or having a null
        /// stage list, gives 0; otherwise CalculateStarRating decides. Exceptions set the rating to
        /// 0 and are logged, never rethrown.
        /// </summary>
        private void updateProjectStarRating(ProjectFinancialsCalculatorData data)
        {
            try
            {
                if (data.Project.Stages == null || 
                    (data.Project.Stages.Any(stage => !stage.StartDate.HasValue || !stage.EndDate.HasValue)) ||
                    (!data.Project.EstimatedValue.HasValue || data.Project.EstimatedValue.Value == 0m) ||
                    data.Project.Stages.Any(stage => stage.Budget == 0m && stage.StatusTypeId != (long)Constants.StageStatusType.Lost))
                {
                    data.Project.Rating = 0;
                }
                else
                {
                    data.Project.Rating = EVMCostCalculator.CalculateStarRating(data);
                }
            }
            catch(Exception ex)
            {
                data.Project.Rating = 0;
                TraceLogger.LogException(ex);
                TraceLogger.LogError($"Update star rating Project Id: {data.Project.Id} - {data.Project.Name} Exception: {ex.CreateExceptionString()}");
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Profit as a share of total: (total - cost) / total x 100, so 1000 and 600 give 40. A
        /// total of 0 or below gives 0, as does a cost equal to total, and a cost of 0 gives 100. A
        /// cost above total gives a negative result: 1000 and 1200 give -20.
        /// </summary>
        private decimal profitPercentCalculator(decimal total, decimal cost)
        {
            if (total > 0 && total - cost == total)
            {
                return 100;
            }
            if (total > 0 && total - cost != 0)
            {
                return (total - cost) / total * 100;
            }
            return 0;
        }

        /// <summary>
        /// Works like profitPercentCalculator on total plus value, with value capped at limit.
        /// Total 800, value 300 and limit 200 give a base of 1000, so a cost of 600 gives 40. A
        /// cost of 0 gives 100. A base of 0, or a base equal to cost, gives 0. A negative base is
        /// not turned away, unlike in the plain version.
        /// </summary>
        private decimal profitPercentCalculatorWithLimit(decimal total, decimal cost, decimal value, decimal limit)
        {
            if (value > limit && (total + limit) - cost != 0 && total + limit == (total + limit) - cost)
            {
                return 100;
            }
            if (value <= limit && (total + value) - cost != 0 && total + value == (total + value) - cost)
            {
                return 100;
            }
            if (value > limit && (total + limit) - cost != 0 && (total + limit) != 0)
            {
                return ((total + limit) - cost) / (total + limit) * 100;
            }
            if (value <= limit && (total + value) - cost != 0 && (total + value) != 0)
            {
                return ((total + value) - cost) / (total + value) * 100;
            }
            return 0;
        }

        /// <summary>
        /// Markup over cost: (total - cost) / cost x 100, so 1000 over 800 gives 25. A cost of 0 or
        /// below gives 0, as does a total equal to cost.
        /// </summary>
        private decimal markupPercentCalculator(decimal total, decimal cost)
        {
            if (cost > 0 && total - cost == total)
            {
                return 100;
            }
            if (cost > 0 && total - cost != 0)
            {
                return (total - cost) / cost * 100;
            }
            return 0;
        }

        /// <summary>
        /// Markup on total plus value, with value capped at limit, divided by cost. Total 800,
        /// value 300, limit 200 and cost 800 give (1000 - 800) / 800 x 100 = 25. A cost of 0 with a
        /// non-zero base gives 100, and a base equal to cost gives 0.
        /// </summary>
        private decimal markupPercentCalculatorWithLimit(decimal total, decimal cost, decimal value, decimal limit)
        {
            if (value > limit && (total + limit) - cost != 0 && total + limit == (total + limit) - cost)
            {
                return 100;
            }
            if (value <= limit && (total + value) - cost != 0 && total + value == (total + value) - cost)
            {
                return 100;
            }
            if (value > limit && (total + limit) - cost != 0 && cost != 0)
            {
                return ((total + limit) - cost) / (cost) * 100;
            }
            if (value <= limit && (total + value) - cost != 0 && cost != 0)
            {
                return ((total + value) - cost) / (cost) * 100;
            }
            return 0;
        }
        #endregion        

        #region Ids

        /// <summary>
        /// The transaction status, stage status and fee type ids under the names this calculator
        /// gives them; the values are the shared ones (WellKnownConstants, FeeType).
        /// </summary>
        private static class Constants
        {
            /// <summary>
            /// In BuildStageFinancialTransactionSummary the first six ids form the non-committed
            /// bucket. WORKINPROGRESS, WRITTENOFF, DRAFTINVOICE and INVOICED drive the WIP,
            /// overall, written-off, draft and invoiced buckets.
            /// </summary>
            public static class RecordStatus
            {
                // Not yet approved: summed as non-committed.
                public const long NONCOMMITED = WellKnownConstants.TransactionStatus.New;
                public const long PENDING = WellKnownConstants.TransactionStatus.ReadyForApproval;
                public const long PARTIALLYWRITTENOFF = WellKnownConstants.TransactionStatus.Queried;
                public const long NOTAPPLICABLE = WellKnownConstants.TransactionStatus.Rejected;
                public const long WRITEDOWN = WellKnownConstants.TransactionStatus.Edited;
                public const long ERROR = WellKnownConstants.TransactionStatus.Failed;

                public const long WORKINPROGRESS = WellKnownConstants.TransactionStatus.WIP;
                public const long WRITTENOFF = WellKnownConstants.TransactionStatus.WrittenOff;
                public const long DRAFTINVOICE = WellKnownConstants.TransactionStatus.DraftInvoice;
                public const long INVOICED = WellKnownConstants.TransactionStatus.Invoiced;
            }

            /// <summary>
            /// Invoice, Won and Lost all zero the residuals. Won and Lost also zero unearned
            /// income, and Invoice and Lost zero the agreed fee.
            /// </summary>
            public static class StageStatusType
            {
                public const long Won = (long)WellKnownConstants.StatusType.Complete;
                public const long Invoice = (long)WellKnownConstants.StatusType.Invoiced;
                public const long Lost = (long)WellKnownConstants.StatusType.Lost;
            }

            /// <summary>
            /// ProGoldRate and Fixed are handled together in residuals and liability, and in
            /// SetStageTotal their separate cases do the same thing. CostRecovery affects only the
            /// revenue forecast, and Charge only the net residual.
            /// </summary>
            public static class FeeType
            {
                public const long ProGoldRate = Models.FeeType.Budget;
                public const long ValueBased = Models.FeeType.Percentage;
                public const long Charge = Models.FeeType.NonBillable;
                public const long Cap = Models.FeeType.NonChargeable;
                public const long Fixed = Models.FeeType.Agreed;
                public const long CostRecovery = (long)WellKnownConstants.StageFeeType.BudgetOnly;
            }
        }

        #endregion
    }        
}
