using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Models;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Practice
{
    public class InvoiceJobTests
    {
        /// <summary>
        /// A project with a 10 % tax rule, the invoice numbering rule INV (next 0007), a
        /// lump-sum stage of 1000, and a draft invoice (to the staff member) billing 300 of it,
        /// 330 with tax, from one WIP transaction already on the draft (the draft as given,
        /// changed before it is stored). The kit's saves leave the project's financials to their
        /// API task (recalculated inline, they read through T-SQL).
        /// </summary>
        private static PracticeKit Kit(out Invoice draft, out Transaction wip, Action<Invoice> change = null)
        {
            var project = PracticeSetup.NewProject("Invoicing", out var staff);
            var org = project.OrganisationId;
            var tax = new TaxRule { OrganisationId = org, Code = "GST10", Description = "GST 10", IsActive = true, TaxLines = new List<TaxLine> { new TaxLine { OrganisationId = org, Code = "GST10", Description = "GST", Sequence = 1, Method = TaxLine.MethodIds.MethodBillPercentage, Rate = 10, From = new DateTime(2000, 1, 1), IsActive = true } } };
            var rule = new Numbering { OrganisationId = org, NumberingType = "Invoice", Prefix = "INV", Format = "0000", InvoiceMaxNumber = 7, IsActive = true };
            PracticeSetup.Add(tax, rule);
            var design = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20), s => { s.Fee = 1000; s.AgreedFee = 1000; s.TaxRuleId = tax.Id; });
            var termId = PracticeDb.Read(db => db.InvoiceTerms.Where(t => t.OrganisationId == org).Select(t => t.Id).First());
            draft = new Invoice { OrganisationId = org, ProjectId = project.Id, Status = "DRAFT", InvoiceNumber = "DRAFT", InvoiceType = "I", ContactId = staff.Id, AttentionId = staff.Id, CurrencyId = project.CurrencyId, InvoiceTermId = termId, ExchangeRate = 1, NumberingId = rule.Id, Date = new DateTime(2024, 3, 10), From = new DateTime(2024, 3, 1), To = new DateTime(2024, 3, 31), DueDate = new DateTime(2024, 4, 10), TotalExTax = 300, TotalTax = 30, TotalIncTax = 330, InvoiceStages = new List<InvoiceStage>() };
            draft.InvoiceStages.Add(new InvoiceStage { OrganisationId = org, StageId = design.Id, ManagerId = staff.Id, StatusId = design.StatusId, Name = "Design", FeeTypeId = FeeType.Agreed, AgreedFee = 1000, TaxRuleId = tax.Id, TotalExTax = 300, TotalTax = 30, TotalIncTax = 330, PrebillingOption = 2 });
            change?.Invoke(draft);
            PracticeSetup.Add(draft);
            var invoice = draft;
            wip = PracticeSetup.NewWork(design, 55, new DateTime(2024, 3, 4), 300, t =>
            {
                t.InvoiceId = invoice.Id;
                t.InvoiceStageId = invoice.InvoiceStages[0].Id;
                t.DraftInvoiceUnits = 1;
                t.DraftInvoiceValue = t.DraftInvoiceValueTotal = t.DraftInvoiceTotalExTax = 300;
            });
            var kit = new PracticeKit();
            kit.UnitOfWork.AsyncProjectFinancialCalculations = true;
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
            var kit = Kit(out var draft, out var wip);

            kit.Resolve<IInvoicesService>().FinaliseDraft(draft.OrganisationId, draft.Id);

            var invoice = PracticeDb.Read(db => db.Invoices.Include("InvoiceStages").Single(i => i.Id == draft.Id));
            Assert.Equal(new object[] { "INV0007", "OWING", 8L }, new object[] { invoice.InvoiceNumber, invoice.Status, PracticeDb.Read(db => db.Numberings.Single(n => n.Id == draft.NumberingId).InvoiceMaxNumber) });
            var stage = invoice.InvoiceStages.Single();
            Assert.Equal(new[] { 300m, 30m, 330m }, new[] { stage.AmountExTax, stage.AmountTax, stage.AmountIncTax });
            var work = PracticeDb.Read(db => db.Transactions.Single(t => t.Id == wip.Id));
            Assert.Equal(new object[] { 60L, "INV0007", 300m }, new object[] { work.StatusId, work.InvoiceNumber, work.InvoiceValueTotal });
            Assert.Equal(new DateTime(2024, 3, 10), PracticeDb.Read(db => db.Stages.Single(s => s.Id == stage.StageId).LastInvoiceDate));
        }

        /// <summary>
        /// A draft that is no draft, bills a lump sum over its fee, bills nothing, has no
        /// exchange rate, or whose project holds a draft credit, is refused with its own
        /// message, before anything is numbered or changed.
        /// </summary>
        [Theory]
        [InlineData("owing", "Only an invoice with the status of DRAFT can be finalised")]
        [InlineData("over the fee", "Capped/Fixed/Percent rates are over 100%")]
        [InlineData("zero", "zero")]
        [InlineData("no rate", "rate")]
        [InlineData("draft credit", "Cannot finalise the invoice as a draft credit exists.")]
        public void FinaliseDraft_RefusesAnIncompleteDraft(string fault, string message)
        {
            var kit = Kit(out var draft, out var wip, d =>
            {
                switch (fault)
                {
                    case "owing": d.Status = "OWING"; break;
                    case "over the fee": d.InvoiceStages[0].TotalExTax = 1200; break;
                    case "zero": d.TotalExTax = 0; break;
                    case "no rate": d.ExchangeRate = 0; break;
                }
            });
            if (fault == "draft credit")
            {
                PracticeSetup.Add(new Invoice { OrganisationId = draft.OrganisationId, ProjectId = draft.ProjectId, InvoiceType = "C", Status = "DRAFT", ContactId = draft.ContactId, AttentionId = draft.AttentionId, CurrencyId = draft.CurrencyId, InvoiceTermId = draft.InvoiceTermId, NumberingId = draft.NumberingId, Date = draft.Date, From = draft.From, To = draft.To, DueDate = draft.DueDate });
            }

            var refused = Assert.Throws<ValidationException>(() => kit.Resolve<IInvoicesService>().FinaliseDraft(draft.OrganisationId, draft.Id));

            Assert.Contains(message, refused.Message, StringComparison.OrdinalIgnoreCase);
            Assert.Equal(new object[] { 7L, 55L }, PracticeDb.Read(db => new object[] { db.Numberings.Single(n => n.Id == draft.NumberingId).InvoiceMaxNumber, db.Transactions.Single(t => t.Id == wip.Id).StatusId }));
        }

        /// <summary>
        /// Recalculating a draft for a date range bills the stage's work dated within it (both
        /// ends in), capped at the stage's residual, with the stage's tax on top; a range that
        /// ends before it starts leaves the draft as it was.
        /// </summary>
        [Theory]
        [InlineData("2024-03-01", "2024-03-31", 1000, 500, 50, 550)]
        [InlineData("2024-03-04", "2024-03-19", 1000, 300, 30, 330)]
        [InlineData("2024-03-05", "2024-03-20", 1000, 200, 20, 220)]
        [InlineData("2024-03-01", "2024-03-31", 450, 450, 45, 495)]
        [InlineData("2024-03-31", "2024-03-01", 1000, 300, 30, 330)]
        public void RecalculateDraftbasedOnDates_BillsTheWorkInTheRange(string from, string to, int residual, int exTax, int tax, int incTax)
        {
            var kit = Kit(out var draft, out var wip);
            PracticeDb.Change(db => db.Stages.Single(s => s.Id == wip.StageId).Residual = residual);
            PracticeSetup.NewWork(PracticeDb.Read(db => db.Stages.Single(s => s.Id == wip.StageId)), 20, new DateTime(2024, 3, 20), 200);
            var invoices = kit.Resolve<IInvoicesService>();
            var loaded = invoices.GetDraftById(draft.OrganisationId, draft.Id, true);

            var stage = invoices.RecalculateDraftbasedOnDates(loaded, DateTime.Parse(from), DateTime.Parse(to)).InvoiceStages.Single();

            Assert.Equal(new decimal[] { exTax, tax, incTax }, new[] { stage.TotalExTax, stage.TotalTax, stage.TotalIncTax });
        }

        /// <summary>
        /// Job: the work ticked for a pre-bill, with the markup allocated by revenue, all goes on
        /// the draft's stage as pre-invoiced.
        /// </summary>
        [Fact]
        public void AutoAssignWipToPreBill_AssignsEveryTickedEntry()
        {
            var kit = Kit(out var draft, out var wip);
            var design = PracticeDb.Read(db => db.Stages.Single(s => s.Id == wip.StageId));
            var ticked = new[] { 5, 12 }.Select(day => PracticeSetup.NewWork(design, 20, new DateTime(2024, 3, day), 100).Id).ToList();
            var stageId = draft.InvoiceStages[0].Id;

            kit.Resolve<IPreBillService>().AutoAssignWipToPreBill(draft.OrganisationId, draft.Id, stageId, 0, null, null, (int)Bralario.Business.Practice.Concrete.MarkupOption.RevenueAllocation, ticked);

            var work = PracticeDb.Read(db => db.Transactions.Where(t => ticked.Contains(t.Id)).OrderBy(t => t.Date).Select(t => new { t.InvoiceStageId, t.StatusId }).ToList());
            Assert.Equal(new[] { stageId + " 58", stageId + " 58" }, work.Select(t => t.InvoiceStageId + " " + t.StatusId));
        }

        /// <summary>
        /// Job: a supplier bill still open (status 2, as the bill job stores an unpaid bill) is
        /// deleted.
        /// </summary>
        [Fact]
        public void DeleteBill_RemovesAnOpenBill()
        {
            var organisation = PracticeDb.NewOrganisation("Bills", false);
            var supplier = PracticeSetupB.Contact(organisation.Id, "Supplier");
            var bill = new Bill { OrganisationId = organisation.Id, ContactId = supplier.Id, StatusId = 2, BillNumber = "B-1" };
            PracticeSetup.Add(bill);

            new PracticeKit().Resolve<IBillsService>().Delete(organisation.Id, bill.Id);

            Assert.False(PracticeDb.Read(db => db.Bills.Any(b => b.Id == bill.Id)));
        }

        /// <summary>
        /// Job: the bill count of a contact counts that contact's bills; criteria without a
        /// context type count none.
        /// </summary>
        [Fact]
        public void GetBillCount_CountsAContactsBills()
        {
            var organisation = PracticeDb.NewOrganisation("Bill count", false);
            var supplier = PracticeSetupB.Contact(organisation.Id, "Supplier");
            PracticeSetup.Add(new Bill { OrganisationId = organisation.Id, ContactId = supplier.Id, StatusId = 2, BillNumber = "B-1" });
            var bills = new PracticeKit().Resolve<IBillsService>();

            Assert.Equal(1, bills.GetBillCount(new BillsCriteria { OrganisationId = organisation.Id, ContextType = "contact", ContextId = supplier.Id }));
            Assert.Equal(0, bills.GetBillCount(new BillsCriteria { OrganisationId = organisation.Id }));
        }

        /// <summary>
        /// Job: a supplier's bill whose line comes without a disbursement list (null, as a form
        /// may send it) is stored with its line and no disbursements.
        /// </summary>
        [Fact]
        public void CreateBill_StoresALineThatComesWithoutDisbursements()
        {
            var org = PracticeSetupB.Organisation("Bills Pty").Id;
            var supplier = PracticeSetupB.Contact(org, "Supplier").Id;
            var discipline = new Discipline { OrganisationId = org, Code = "ARC", Name = "Architecture", Active = true };
            PracticeDb.Add(discipline);
            var ids = PracticeDb.Read(db => new[] { db.CostCentres.First(c => c.OrganisationId == org).Id, discipline.Id, db.ExpenseTypes.First(e => e.OrganisationId == org).Id, db.TaxRules.First(t => t.OrganisationId == org).Id });
            var line = new BillItem { Notes = "Prints", Units = 2, UnitAmount = 50, AmountExTax = 100, AmountIncTax = 100, ExpenseTypeId = ids[2], TaxRuleId = ids[3], Transactions = null };
            var bill = new Bill { ContactId = supplier, BillNumber = "B-1", StatusId = 2, Date = new DateTime(2024, 3, 1), DueDate = new DateTime(2024, 3, 31), CostCentreId = ids[0], DisciplineId = ids[1], SubTotal = 100, TotalIncTax = 100, BillItems = new List<BillItem> { line } };

            var created = new PracticeKit().Resolve<IBillsService>().Create(org, bill);

            var lines = PracticeDb.Read(db => db.BillItems.Where(i => i.BillId == created.Id).Select(i => new { i.Notes, i.Units, Disbursements = i.Transactions.Count }).ToList());
            Assert.Equal(new object[] { "Prints", 2m, 0 }, new object[] { lines.Single().Notes, lines.Single().Units, lines.Single().Disbursements });
        }
    

        /// <summary>
        /// Job: a stored bill is updated with a new line (id 0) that carries a disbursement to a
        /// project's stage; the disbursement is stored under the new line.
        /// </summary>
        [Fact]
        public void UpdateBill_StoresANewLinesDisbursementUnderIt()
        {
            var project = PracticeSetup.NewProject("Bill update", out var staff);
            var org = project.OrganisationId;
            var stage = PracticeSetup.NewStage(project, PracticeSetup.NewStatus(project, "Current", 20));
            var discipline = new Discipline { OrganisationId = org, Code = "ARC", Name = "Architecture", Active = true };
            PracticeDb.Add(discipline);
            var ids = PracticeDb.Read(db => new[] { db.ExpenseTypes.First(e => e.OrganisationId == org).Id, stage.TaxRuleId, db.RateVariations.Where(v => v.OrganisationId == org && v.Rate.TypeId == 1).OrderBy(v => v.Id).Select(v => v.RateId).First(), db.CostCentres.First(c => c.OrganisationId == org).Id });
            var bill = new Bill { OrganisationId = org, ContactId = staff.Id, StatusId = 2, BillNumber = "B-1", Date = new DateTime(2024, 3, 1), DueDate = new DateTime(2024, 3, 31), CostCentreId = ids[3], DisciplineId = discipline.Id };
            PracticeSetup.Add(bill);
            var disbursement = new Transaction { ProjectId = project.Id, OfficeId = project.OfficeId, StaffOfficeId = project.OfficeId, StageId = stage.Id, RateId = ids[2], Units = 1, Cost = 40 };
            bill.BillItems = new List<BillItem> { new BillItem { BillId = bill.Id, Notes = "Prints", Units = 1, UnitAmount = 40, AmountExTax = 40, AmountIncTax = 40, ExpenseTypeId = ids[0], TaxRuleId = ids[1], Transactions = new List<Transaction> { disbursement } } };
            var kit = new PracticeKit();
            kit.UnitOfWork.AsyncProjectFinancialCalculations = true;

            kit.Resolve<IBillsService>().Update(org, bill);

            var line = PracticeDb.Read(db => db.BillItems.Where(i => i.BillId == bill.Id).Select(i => new { i.Notes, Disbursements = i.Transactions.Select(t => t.Cost).ToList() }).Single());
            Assert.Equal(new object[] { "Prints", 40m }, new object[] { line.Notes, line.Disbursements.Single() });
        }
    }
}
