using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class InvoiceJobTests
    {
        private const long Org = 7301, ProjectId = 7302;

        /// <summary>
        /// An organisation with a 10 % tax rule, the invoice numbering rule INV (next 0007), a
        /// lump-sum stage of 1000, and a draft invoice billing 300 of it from one WIP transaction
        /// already on the draft.
        /// </summary>
        private static PracticeKit Kit(out Invoice draft, out Transaction wip)
        {
            var kit = new PracticeKit();
            var org = new Organisation { Id = Org, Slug = "invoicing" };
            var project = new Project { Id = ProjectId, OrganisationId = Org, Organisation = org, Status = new ProjectStatus { StatusTypeId = 20 }, ProjectContacts = new List<ProjectContact>() };
            kit.Db.Table<Organisation>().Add(org);
            kit.Db.Table<Project>().Add(project);
            kit.Db.Table<Numbering>().Add(new Numbering { Id = 9, OrganisationId = Org, NumberingType = "Invoice", Prefix = "INV", Format = "0000", InvoiceMaxNumber = 7, IsDefault = true });
            kit.Db.Table<TaxRule>().Add(new TaxRule { Id = 3, OrganisationId = Org, Code = "GST", Description = "GST", IsActive = true, TaxLines = new List<TaxLine> { new TaxLine { Id = 1, OrganisationId = Org, TaxRuleId = 3, Method = TaxLine.MethodIds.MethodBillPercentage, Rate = 10, From = new DateTime(2000, 1, 1), IsActive = true } } });
            var design = new Stage { Id = 20, Status = new ProjectStatus { StatusTypeId = 20 }, OrganisationId = Org, ProjectId = ProjectId, Name = "Design", FeeTypeId = FeeType.Agreed, Fee = 1000, AgreedFee = 1000, TaxRuleId = 3, StatusTypeId = 20 };
            kit.Db.Table<Stage>().Add(design);
            kit.Db.Table<FinancialControl>().Add(new FinancialControl { Id = 1, OrganisationId = Org, Start = 19010101 });
            kit.Db.Table<RateVariation>().Add(new RateVariation { Id = 6, OrganisationId = Org, RateId = 4, Start = 19010101, End = 29991231, Value = 300 });
            draft = new Invoice { Id = 1, OrganisationId = Org, ProjectId = ProjectId, Project = project, Status = "DRAFT", InvoiceNumber = "DRAFT", InvoiceType = "I", ContactId = 11, AttentionId = 12, ExchangeRate = 1, NumberingId = 9, Date = new DateTime(2024, 3, 10), From = new DateTime(2024, 3, 1), To = new DateTime(2024, 3, 31), TotalExTax = 300, InvoiceStages = new List<InvoiceStage>() };
            var stage = new InvoiceStage { Id = 30, Stage = design, OrganisationId = Org, InvoiceId = 1, Invoice = draft, StageId = 20, Name = "Design", FeeTypeId = FeeType.Agreed, AgreedFee = 1000, TaxRuleId = 3, TotalExTax = 300, PrebillingOption = 2 };
            draft.InvoiceStages.Add(stage);
            kit.Db.Table<Invoice>().Add(draft);
            kit.Db.Table<InvoiceStage>().Add(stage);
            wip = new Transaction { Id = 50, OrganisationId = Org, ProjectId = ProjectId, StageId = 20, InvoiceId = 1, InvoiceStageId = 30, StatusId = 55, Date = new DateTime(2024, 3, 4), Value = 300, ValueTotal = 300, Units = 1, DraftInvoiceUnits = 1, DraftInvoiceValue = 300, DraftInvoiceValueTotal = 300, DraftInvoiceTotalExTax = 300, TransactionTypeId = 500, RateId = 4, Rate = new Rate { Id = 4, TypeId = 1 }, Project = project, Stage = design };
            kit.Db.Table<Transaction>().Add(wip);
            return kit;
        }

        /// <summary>
        /// Job: finalising a draft numbers it from its rule, makes it OWING with its amounts
        /// fixed at the stage totals with tax, and moves the transactions on it from "on draft"
        /// (55) to invoiced (60) with the draft figures and the invoice number.
        /// </summary>
        [Fact]
        public void FinaliseDraft_NumbersTheInvoiceAndInvoicesItsWork()
        {
            var kit = Kit(out _, out var wip);

            var invoice = kit.Resolve<IInvoicesService>().FinaliseDraft(Org, 1);

            Assert.Equal(new object[] { "INV0007", "OWING", 8L }, new object[] { invoice.InvoiceNumber, invoice.Status, kit.Db.Table<Numbering>().Single().InvoiceMaxNumber });
            var stage = invoice.InvoiceStages.Single();
            Assert.Equal(new[] { 300m, 30m, 330m }, new[] { stage.AmountExTax, stage.AmountTax, stage.AmountIncTax });
            Assert.Equal(new object[] { 60L, "INV0007", 300m }, new object[] { wip.StatusId, wip.InvoiceNumber, wip.InvoiceValueTotal });
            Assert.Equal(new DateTime(2024, 3, 10), kit.Db.Table<Stage>().Single().LastInvoiceDate);
        }
    
        /// <summary>
        /// A draft that is no draft, has no client or attention, bills a lump sum over its fee,
        /// bills nothing, has no exchange rate, or whose project holds a draft credit, is refused
        /// with its own message, before anything is numbered or changed.
        /// </summary>
        [Theory]
        [InlineData("owing", "Only an invoice with the status of DRAFT can be finalised")]
        [InlineData("no contact", "contact")]
        [InlineData("no attention", "attention")]
        [InlineData("over the fee", "Capped/Fixed/Percent rates are over 100%")]
        [InlineData("zero", "zero")]
        [InlineData("no rate", "rate")]
        [InlineData("draft credit", "Cannot finalise the invoice as a draft credit exists.")]
        public void FinaliseDraft_RefusesAnIncompleteDraft(string fault, string message)
        {
            var kit = Kit(out var draft, out var wip);
            switch (fault)
            {
                case "owing": draft.Status = "OWING"; break;
                case "no contact": draft.ContactId = 0; break;
                case "no attention": draft.AttentionId = 0; break;
                case "over the fee": draft.InvoiceStages[0].TotalExTax = 1200; break;
                case "zero": draft.TotalExTax = 0; break;
                case "no rate": draft.ExchangeRate = 0; break;
                case "draft credit": kit.Db.Table<Invoice>().Add(new Invoice { Id = 2, OrganisationId = Org, ProjectId = ProjectId, InvoiceType = "C", Status = "DRAFT" }); break;
            }

            var refused = Assert.Throws<ValidationException>(() => kit.Resolve<IInvoicesService>().FinaliseDraft(Org, 1));

            Assert.Contains(message, refused.Message, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(new object[] { 7L, 55L }, new object[] { kit.Db.Table<Numbering>().Single().InvoiceMaxNumber, wip.StatusId });
        }
    
        /// <summary>
        /// Recalculating a draft for a date range bills the stage's work dated within it (both
        /// ends in), capped at the stage's residual, with the stage's tax on top; a range that
        /// ends before it starts leaves the draft as it was (here: 300 on it, not yet taxed).
        /// </summary>
        [Theory]
        [InlineData("2024-03-01", "2024-03-31", 1000, 500, 50, 550)]
        [InlineData("2024-03-04", "2024-03-19", 1000, 300, 30, 330)]
        [InlineData("2024-03-05", "2024-03-20", 1000, 200, 20, 220)]
        [InlineData("2024-03-01", "2024-03-31", 450, 450, 45, 495)]
        [InlineData("2024-03-31", "2024-03-01", 1000, 300, 0, 0)]
        public void RecalculateDraftbasedOnDates_BillsTheWorkInTheRange(string from, string to, int residual, int exTax, int tax, int incTax)
        {
            var kit = Kit(out _, out _);
            kit.Db.Table<Stage>().Single().Residual = residual;
            kit.Db.Table<Transaction>().Add(new Transaction { Id = 51, OrganisationId = Org, ProjectId = ProjectId, StageId = 20, StatusId = 20, Date = new DateTime(2024, 3, 20), Value = 200, ValueTotal = 200, Units = 1, TransactionTypeId = 500, RateId = 4, Rate = new Rate { Id = 4, TypeId = 1 } });
            var invoices = kit.Resolve<IInvoicesService>();
            var draft = invoices.GetDraftById(Org, 1, true);

            var stage = invoices.RecalculateDraftbasedOnDates(draft, DateTime.Parse(from), DateTime.Parse(to)).InvoiceStages.Single();

            Assert.Equal(new decimal[] { exTax, tax, incTax }, new[] { stage.TotalExTax, stage.TotalTax, stage.TotalIncTax });
        }
    }
}
