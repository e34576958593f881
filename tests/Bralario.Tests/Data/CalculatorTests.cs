using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Concrete;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Data
{
    /// <summary>
    /// 006's calculators over entities in memory, as the transaction, invoice and project
    /// repositories run them: the charge of a transaction, the totals and status of an invoice
    /// and the spread of its stages over their transactions, and a project's financials and
    /// earned value.
    /// </summary>
    public class CalculatorTests
    {
        #region Transaction charges

        /// <summary>
        /// Value and total of a charge by its type: time at the rate times the overtime factor (a
        /// fee rate once, whatever the hours), cash and bills at cost plus markup spread over the
        /// units, travel and office expenses at the list rate per unit.
        /// </summary>
        [Theory]
        [InlineData(100, 1, 80, 0, 1.5, 0, 3, 120, 360)]
        [InlineData(100, 50, 500, 0, 1, 0, 3, 500, 500)]
        [InlineData(200, 0, 0, 10, 1, 100, 4, 27.5, 110)]
        [InlineData(200, 0, 0, 10, 1, 100, 0, 0, 110)]
        [InlineData(500, 0, 0, 0, 1, 200, 3, 66.67, 200)]
        [InlineData(300, 0, 0.85, 0, 1, 0, 120, 0.85, 102)]
        [InlineData(400, 0, 12.5, 0, 1, 0, 2, 12.5, 25)]
        public void Charge_IsValuedByItsType(long type, long rateType, double rate, double markup, double overtime, double cost, double units, double value, double total)
        {
            var t = new Transaction { TransactionTypeId = (int)type, Rate = new Rate { TypeId = rateType }, RateVariation = new RateVariation { Value = (decimal)rate, Markup = (decimal)markup },
                Overtime = new Overtime { RateFactor = (decimal)overtime }, Cost = (decimal)cost, Units = (decimal)units, StatusId = 20 };

            new TransactionChargeCalculator().Calculate(t);

            Assert.Equal((decimal)value, t.Value);
            Assert.Equal((decimal)total, t.ValueTotal);
            Assert.Equal((decimal)total, t.WipValueTotal);
            Assert.Equal((decimal)total, t.PotentialValueTotal);
        }

        /// <summary>
        /// By status: work in progress counts as WIP with its invoice fields reset; a written-off
        /// charge or one on the office project carries no invoice and marks W/OFF, keeping its
        /// potential only on a disbursement stage; an invoiced one keeps its invoice value as
        /// potential and its revenue markup.
        /// </summary>
        [Theory]
        [InlineData(20, false, 0L, 100, 100, "", 0)]
        [InlineData(50, false, 0L, 0, 0, "W/OFF", -100)]
        [InlineData(50, false, 85L, 0, 100, "W/OFF", -100)]
        [InlineData(20, true, 0L, 0, 100, "W/OFF", 0)]
        [InlineData(60, false, 0L, 0, 130, "INV-7", 30)]
        public void Charge_FollowsItsStatus(long status, bool officeProject, long stageFeeType, double wip, double potential, string invoiceNumber, double revenueMarkup)
        {
            var t = new Transaction { TransactionTypeId = 100, Rate = new Rate { TypeId = 1 }, RateVariation = new RateVariation { Value = 50 }, Units = 2, StatusId = status,
                Project = new Project { IsOfficeProject = officeProject }, Stage = new Stage { FeeTypeId = stageFeeType }, InvoiceNumber = "INV-7", InvoiceValueTotal = 130, RevenueTotalExTax = 130, InvoiceValue = 65 };

            new TransactionChargeCalculator().Calculate(t);

            Assert.Equal(100m, t.ValueTotal);
            Assert.Equal((decimal)wip, t.WipValueTotal);
            Assert.Equal((decimal)potential, t.PotentialValueTotal);
            Assert.Equal(invoiceNumber, t.InvoiceNumber);
            Assert.Equal((decimal)revenueMarkup, t.RevenueMarkupExTax);
        }

        #endregion

        #region Invoices

        private static InvoiceCalculatorData Invoice(decimal exTax, params decimal[] transactionValues)
        {
            var invoice = new Invoice { Id = 1, InvoiceType = "I", Status = "OWING" };
            var data = new InvoiceCalculatorData { Invoice = invoice };
            data.InvoiceStages.Add(new InvoiceStage { Id = 11, InvoiceId = 1, StageId = 100, FeeTypeId = 50, TotalExTax = exTax, TotalTax = exTax / 10, TotalIncTax = exTax * 1.1m });
            long id = 1;
            foreach (var value in transactionValues)
            {
                data.Transactions.Add(new Transaction { Id = id++, StageId = 100, TransactionTypeId = 100, StatusId = 60, ValueTotal = value, InvoiceUnits = 2, DraftInvoiceUnits = 2 });
            }
            return data;
        }

        private static void Credit(InvoiceCalculatorData data, string type, string reverseType, decimal incTax)
        {
            data.Credits.Add(new Invoice { Id = 2, InvoiceType = type, ReverseType = reverseType, ParentInvoiceId = 1, Status = "CREDITED" });
            data.InvoiceStages.Add(new InvoiceStage { Id = 21, InvoiceId = 2, StageId = 100, CreditsExTax = incTax / 1.1m, CreditsTax = incTax / 11, CreditsIncTax = incTax });
        }

        /// <summary>
        /// A finalised invoice: its total from its stages, the payments against it, what is still
        /// owing, and the stage total spread over the stage's transactions as their invoiced value
        /// and revenue.
        /// </summary>
        [Fact]
        public void FinalInvoice_TotalsPaymentsOwingAndTransactionSpread()
        {
            var data = Invoice(1000m, 300m, 100m);
            data.Payments.Add(new InvoicePayment { InvoiceId = 1, AmountIncTax = 500m });
            data.Payments.Add(new InvoicePayment { InvoiceId = 9, AmountIncTax = 999m });

            new InvoiceCalculator().Calculate(data);

            Assert.Equal(1100m, data.Invoice.InvoiceTotalIncTax);
            Assert.Equal(500m, data.Invoice.PaymentsIncTax);
            Assert.Equal(600m, data.Invoice.OwingIncTax);
            Assert.Equal("OWING", data.Invoice.Status);
            Assert.False(data.Invoice.IsPaid);
            Assert.Equal(new[] { 750m, 250m }, data.Transactions.Select(t => t.InvoiceValueTotal));
            Assert.Equal(new[] { 375m, 125m }, data.Transactions.Select(t => t.InvoiceValue));
            Assert.Equal(new[] { 450m, 150m }, data.Transactions.Select(t => t.RevenueMarkupExTax));
            Assert.Equal(0m, data.InvoiceStages[0].AmountTransactionBalance);
        }

        /// <summary>
        /// Status once the invoice is covered: paid in full, or fully credited, written off or
        /// cancelled by a debit, by the type of its last document; a part credit plus payment is
        /// paid; a zero invoice with nothing against it is cancelled.
        /// </summary>
        [Theory]
        [InlineData(1000, 1100, null, null, 0, "PAID", 0)]
        [InlineData(1000, 0, "C", null, -1100, "CREDITED", 0)]
        [InlineData(1000, 0, "W", null, -1100, "WRITTENOFF", 0)]
        [InlineData(1000, 0, "D", null, -1100, "CANCELLED", 0)]
        [InlineData(1000, 1000, "C", null, -100, "PAID", 0)]
        [InlineData(1000, 0, "C", null, -100, "OWING", 1000)]
        [InlineData(0, 0, null, null, 0, "CANCELLED", 0)]
        public void InvoiceStatus_FollowsPaymentsAndItsDocuments(double exTax, double paid, string type, string reverseType, double creditIncTax, string status, double owing)
        {
            var data = Invoice((decimal)exTax, 100m);
            data.Payments.Add(new InvoicePayment { InvoiceId = 1, AmountIncTax = (decimal)paid });
            if (type != null)
            {
                Credit(data, type, reverseType, (decimal)creditIncTax);
            }

            new InvoiceCalculator().Calculate(data);

            Assert.Equal(status, data.Invoice.Status);
            Assert.Equal(status == "PAID", data.Invoice.IsPaid);
            Assert.Equal((decimal)owing, Math.Round(data.Invoice.OwingIncTax, 2));
        }

        /// <summary>
        /// A credit note of an invoice is not totalled itself: it owes nothing and asks for its
        /// parent invoice to be recalculated.
        /// </summary>
        [Fact]
        public void CreditNote_HandsOnToItsParentInvoice()
        {
            var data = new InvoiceCalculatorData { Invoice = new Invoice { Id = 2, InvoiceType = "C", ParentInvoiceId = 1, Status = "CREDITED", OwingIncTax = 50m } };

            new InvoiceCalculator().Calculate(data);

            Assert.Equal(1L, data.ProcessParentInvoiceId);
            Assert.Equal(0m, data.Invoice.OwingIncTax);
        }

        /// <summary>
        /// A draft invoice spreads each stage total over the stage's transactions as their draft
        /// invoice value (per unit too); a locked transaction keeps its value and the rest takes
        /// the remainder; prebill (type 700) rows are left out; the status is not touched.
        /// </summary>
        [Fact]
        public void DraftInvoice_SpreadsStageTotalsOverItsTransactions()
        {
            var data = Invoice(1000m, 300m, 100m);
            data.Invoice.Status = "DRAFT";
            ((Transaction)data.Transactions[0]).DraftInvoiceLocked = true;
            data.Transactions.Add(new Transaction { Id = 3, StageId = 100, TransactionTypeId = 700, ValueTotal = 50m });

            new InvoiceCalculator().Calculate(data);

            Assert.Equal(new[] { 300m, 700m, 0m }, data.Transactions.Select(t => t.DraftInvoiceValueTotal));
            Assert.Equal(new[] { 150m, 350m }, data.Transactions.Take(2).Select(t => t.DraftInvoiceValue));
            Assert.Equal("DRAFT", data.Invoice.Status);
        }

        /// <summary>
        /// A draft whose open transactions already add up to the stage total less the locked one
        /// still bills the whole stage total: the locked one keeps its value and the open ones
        /// share the rest (the remainder to the largest).
        /// </summary>
        [Fact]
        public void DraftInvoice_SpreadsTheWholeTotalBesideALockedTransaction()
        {
            var data = Invoice(700m, 100m, 200m, 300m);
            data.Invoice.Status = "DRAFT";
            ((Transaction)data.Transactions[0]).DraftInvoiceLocked = true;

            new InvoiceCalculator().Calculate(data);

            Assert.Equal(new[] { 100m, 200m, 400m }, data.Transactions.Select(t => t.DraftInvoiceValueTotal));
        }

        #endregion

        #region Project financials

        private static ProjectFinancialsCalculatorData Project(Stage stage, DateTime today)
        {
            var project = new Project { Stages = new List<Stage> { stage }, Phases = new List<Phase> { new Phase { Stages = new List<Stage> { stage } } } };
            var invoice = new Invoice { InvoiceType = "I", Status = "OWING", PaymentsIncTax = 200m, InvoiceStages = new List<InvoiceStage> { new InvoiceStage { StageId = 7, TotalExTax = 400m, TotalIncTax = 440m } } };
            var credit = new Invoice { InvoiceType = "C", Status = "CREDITED", InvoiceStages = new List<InvoiceStage> { new InvoiceStage { StageId = 7, CreditsExTax = -100m, CreditsIncTax = -110m } } };
            var draft = new Invoice { InvoiceType = "I", Status = "DRAFT", InvoiceStages = new List<InvoiceStage> { new InvoiceStage { StageId = 7, TotalExTax = 999m, TotalIncTax = 999m } } };
            return new ProjectFinancialsCalculatorData
            {
                Project = project,
                CurrentDate = today,
                Stages = project.Stages,
                Invoices = new List<Invoice> { invoice, credit, draft },
                Transactions = new List<Bralario.Models.Abstract.ITransactionCostValue>
                {
                    new TransactionCostValue { StageId = 7, StatusId = 20, Units = 2, StandardCost = 50m, ActualCost = 60m, ValueTotal = 300m },
                    new TransactionCostValue { StageId = 7, StatusId = 60, Units = 1, StandardCost = 80m, ActualCost = 90m, ValueTotal = 200m },
                },
                Budget = new List<TaskRateStaffStageSummary> { new TaskRateStaffStageSummary { StageId = 7, Total = 1000m, BudgetAmount = 900m } },
            };
        }

        /// <summary>
        /// A fixed-fee stage: invoices and credits (drafts left out) make its revenue and the
        /// project's owing amount, its transactions its WIP and costs, and from them its residual,
        /// percent complete, profit and budget use, and the share of the budget left (300 of 1000
        /// used leaves 70 percent).
        /// </summary>
        [Fact]
        public void ProjectFinancials_FixedFeeStageFromInvoicesAndTransactions()
        {
            var stage = new Stage { Id = 7, FeeTypeId = 50, Fee = 1000m };
            var data = Project(stage, new DateTime(2024, 1, 15));

            new ProjectFinancialsCalculator().Calculate(data);

            Assert.Equal(new[] { 400m, -100m, 300m, 300m }, new[] { stage.NetInvoiceTotalExTax, stage.CreditTotalExTax, stage.RevenueTotalExTax, stage.AdjustedAmountExTax });
            Assert.Equal(130m, data.Project.OwingTotalIncTax);
            Assert.Equal(1, data.Project.Invoices);
            Assert.Equal(new[] { 300m, 200m, 500m }, new[] { stage.TransactionWipValue, stage.TransactionInvoicedValue, stage.TransactionOriginalValue });
            Assert.Equal(new[] { 1000m, 1000m, 600m, 300m }, new[] { stage.Total, stage.AgreedFee, stage.Residual, stage.NetResidual });
            Assert.Equal(40m, stage.PercentComplete);
            Assert.Equal(new[] { 700m, 600m }, new[] { stage.InvoiceAndWip, stage.RevenueAndWip });
            Assert.Equal(300m - 210m, stage.ProfitActual);
            Assert.Equal(new[] { 1000m, 900m, 500m, 50m }, new[] { stage.Budget, stage.Charge, stage.BudgetUsed, stage.PercentBudgetUsed });
            Assert.Equal(data.Project.Budget, 1000m);

            new ProjectFinancialsCalculator().Calculate(data);
            Assert.Equal(300m, stage.RevenueTotalExTax);
            Assert.Equal(130m, data.Project.OwingTotalIncTax);

            data.Transactions.RemoveAt(1);
            new ProjectFinancialsCalculator().Calculate(data);
            Assert.Equal(new[] { 300m, 70m, 70m }, new[] { stage.BudgetUsed, stage.PercentBudgetRemaining, data.Project.PercentBudgetRemaining });
        }

        /// <summary>
        /// Earned value of a dated, budgeted stage: earned from its estimated progress, actual cost
        /// from its transactions, planned from the business days gone (11 of 22), and the indices and
        /// forecasts from them (CPI 400 / 500 = 0.8, cost at completion 1000 / 0.8).
        /// </summary>
        [Fact]
        public void ProjectEarnedValue_FromProgressCostsAndElapsedDays()
        {
            var stage = new Stage { Id = 7, FeeTypeId = 50, Fee = 1000m, EstimatedProgress = 40m, StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 1, 30) };
            var data = Project(stage, new DateTime(2024, 1, 15));
            data.Project.StartDate = stage.StartDate;
            data.Project.EndDate = stage.EndDate;

            new ProjectFinancialsCalculator().Calculate(data);

            Assert.Equal(new decimal?[] { 1000m, 400m, 500m }, new[] { stage.BudgetAtCompletion, stage.EstimatedValue, stage.ActualCost });
            Assert.Equal(new decimal?[] { 0.8m, 1250m, 750m, -100m, -20m }, new[] { stage.CPI, stage.EstimatedCostAtCompletion, stage.EstimatedCostToComplete, stage.CostVariance, stage.CostVariancePercentage });
            Assert.Equal(50m, stage.PlannedValuePercentage);
            Assert.Equal(new decimal?[] { 500m, 0.8m, -100m }, new[] { stage.PlannedValue, stage.SPI, stage.ScheduleVariance });
            Assert.Equal(30m, stage.InvoicedValuePercentage);
            Assert.Null(stage.CompletedDate);
        }

        /// <summary>
        /// A started stage over a weekend, with no business day planned, counts as fully planned,
        /// and the project's earned value is still brought up to date.
        /// </summary>
        [Fact]
        public void ProjectEarnedValue_WeekendStageIsFullyPlanned()
        {
            var stage = new Stage { Id = 7, FeeTypeId = 50, Fee = 1000m, EstimatedProgress = 40m, StartDate = new DateTime(2024, 1, 13), EndDate = new DateTime(2024, 1, 14) };
            var data = Project(stage, new DateTime(2024, 1, 15));
            data.Project.StartDate = stage.StartDate;
            data.Project.EndDate = stage.EndDate;

            new ProjectFinancialsCalculator().Calculate(data);

            Assert.Equal(new decimal?[] { 100m, 1000m }, new[] { stage.PlannedValuePercentage, stage.PlannedValue });
            Assert.NotNull(data.Project.EVMUpdateDate);
        }

        #endregion
    }
}
