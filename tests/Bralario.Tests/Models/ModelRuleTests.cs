using System;
using System.Linq;
using Bralario.Models;
using Bralario.Models.Api.v3;
using Bralario.Models.Api.v3.Projects;
using Xunit;

namespace Bralario.Tests.Models
{
    /// <summary>
    /// Rules the entities of 022 work out and the services rely on. Subscription reads the grace
    /// period through the application cache (Redis, .ci/start-servers).
    /// </summary>
    public class ModelRuleTests
    {
        /// <summary>
        /// A stage's billable WIP: time-and-rates (20) bills all WIP; other fee types bill positive
        /// WIP only, up to the fee or cap on a proposal (status type 10), else up to the residual.
        /// </summary>
        [Theory]
        [InlineData(20, 20, -50, 0, 0, -50)]
        [InlineData(10, 10, 1200, 1000, 0, 1000)]
        [InlineData(50, 10, 800, 1000, 0, 800)]
        [InlineData(40, 10, 1200, 0, 0, 0)]
        [InlineData(50, 20, 500, 1000, 300, 300)]
        [InlineData(50, 20, 200, 1000, 300, 200)]
        [InlineData(30, 10, 500, 1000, 900, 0)]
        [InlineData(10, 20, -5, 1000, 900, 0)]
        public void Stage_BillableWipIsCappedByFeeOrResidual(long feeTypeId, long statusTypeId, decimal wip, decimal fee, decimal residual, decimal billable)
        {
            var stage = new Stage { FeeTypeId = feeTypeId, StatusTypeId = statusTypeId, TransactionWipValue = wip, Fee = fee, Residual = residual, RevenueTotalExTax = 100 };
            Assert.Equal(billable, stage.TransactionBillableWipValue);
            Assert.Equal(100 + billable, stage.RevenueTotalExTaxAndBillableWip);
        }

        /// <summary>
        /// Fee-limited stages (10, 40, 50) charge at most their fee; capped stages (40) use their
        /// cap for the cap figures.
        /// </summary>
        [Theory]
        [InlineData(50, 12000, 10000, 10000, 0)]
        [InlineData(10, 8000, 10000, 8000, 0)]
        [InlineData(40, 12000, 10000, 10000, 3000)]
        [InlineData(20, 12000, 10000, 12000, 0)]
        public void Stage_TotalChargeIsLimitedByTheFee(long feeTypeId, decimal original, decimal fee, decimal totalCharge, decimal capAvailable)
        {
            var stage = new Stage { FeeTypeId = feeTypeId, TransactionOriginalValue = original, Fee = fee, CapValue = 15000, InvoiceTotalExTax = 12000 };
            Assert.Equal(totalCharge, stage.TotalCharge);
            Assert.Equal(capAvailable, stage.CapAvailable);
        }

        [Theory]
        [InlineData(900, 1000, 0, 90)]
        [InlineData(1, 3, 0, 33.33)]
        [InlineData(500, 0, 0, 0)]
        [InlineData(600, 800, 200, 60)]
        public void Stage_RecoveryIsRevenueOverInvoicedAndWrittenOff(decimal revenue, decimal invoiced, decimal writtenOff, decimal percent)
        {
            var stage = new Stage { RevenueTotalExTax = revenue, TransactionInvoicedValue = invoiced, TransactionWrittenOffValue = writtenOff };
            Assert.Equal(percent, stage.RecoveryPercent);
        }

        /// <summary>
        /// The standing the master database and customer messaging record for a subscription; a
        /// paying card subscription keeps working for the grace period after it expires.
        /// </summary>
        [Theory]
        [InlineData(false, 400, 10, true, "inactive")]
        [InlineData(true, 400, 10, true, "active")]
        [InlineData(true, 400, -1, true, "grace period")]
        [InlineData(true, 400, -1, false, "expired")]
        [InlineData(true, 400, -40, true, "expired")]
        [InlineData(true, 350, 10, false, "trial")]
        [InlineData(true, 450, 10, false, "trial")]
        [InlineData(true, 550, -1, false, "expired")]
        public void Subscription_CompanyStatusFollowsExpiryGraceAndTrial(bool isActive, long productTypeId, int expiresInDays, bool savedCard, string status)
        {
            var subscription = new Subscription
            {
                IsActive = isActive,
                ProductTypeId = productTypeId,
                Expiry = DateTime.UtcNow.AddDays(expiresInDays),
                StripeGatewayId = savedCard ? "cus_1" : null,
                SaveForFuturePayment = savedCard
            };
            Assert.Equal(status, subscription.CompanyStatus);
        }

        /// <summary>
        /// A project's rating reaches the client only for a user with performance rights.
        /// </summary>
        [Theory]
        [InlineData(true, 4)]
        [InlineData(false, 0)]
        public void ProjectJson_ShowsTheRatingOnlyWithPerformanceRights(bool performance, int rating)
        {
            var project = new Project { Id = 1, Name = "Rated", Rating = 4 };
            Assert.Equal(rating, ProjectJson.ConvertProjectToJson(project, 1, "rated", performance).Rating);
        }

        /// <summary>
        /// An old estimate stored on the whole-number scale (250 for 250%) splits into full
        /// resources and a remainder that share its hours.
        /// </summary>
        [Fact]
        public void ResourcingEstimate_SplitsALegacyWholeNumberPercent()
        {
            var estimate = new ResourcingEstimateByRate { Percent = 250, Hours = 100, StartDate = new DateTime(2024, 1, 1), EndDate = new DateTime(2024, 1, 31) };
            var lines = ResourcingEstimateJson.ConvertToJson(estimate, new Configuration());
            Assert.Equal(new[] { 100m, 100m, 50m }, lines.Select(l => l.Percent).ToArray());
            Assert.Equal(new[] { 40m, 40m, 20m }, lines.Select(l => l.Hours).ToArray());
        }

        /// <summary>
        /// A numbering setup sent back by the client keeps the display option chosen.
        /// </summary>
        [Fact]
        public void NumberingJson_CopiesTheDisplayOptionBack()
        {
            var json = NumberingJson.CopyToJson(new Numbering { Prefix = "INV", DisplayOption = "PrefixAndNumber" });
            Assert.Equal("PrefixAndNumber", NumberingJson.CopyFromJson(json).DisplayOption);
        }

        /// <summary>
        /// An imported transaction's cost per hour is its actual cost without the overhead loading
        /// that Calculate adds: cost + cost * (rate - 1) * adjustment / 100.
        /// </summary>
        [Theory]
        [InlineData(50, 70, 50)]
        [InlineData(0, 70, 70)]
        public void StaffCost_ImportedActualCostLosesTheOverheadLoading(decimal adjustment, decimal actualCost, decimal cost)
        {
            var staffCost = new StaffCost { OverheadAdjustment = adjustment, ActualCost = actualCost };
            staffCost.CalculateFromActualCostForImportedTransactions(new FinancialControl { OverheadFactor = 1.8m, TargetProfit = 25 }, 1m);
            Assert.Equal(cost, staffCost.Cost);
        }
    }
}
