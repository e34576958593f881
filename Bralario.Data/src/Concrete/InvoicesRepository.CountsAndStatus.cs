/*
 * Counts and sums invoices for an organisation, project, contact or stage, using read queries
 * filtered on status strings such as "DRAFT" and "OWING". Most count methods build one query and
 * return its scalar result. The by-status methods group once and then read two counts from the
 * grouped query. UpdateInvoiceStatus gathers an invoice's credits, payments, stages and
 * transactions from both the database and the context's local tracked entities, and runs them
 * through an invoice calculator. It then either calls Update on a parent invoice and stops, or
 * writes balance and monthly pre-bill offset transactions and refreshes payment-days KPIs,
 * recording timing checkpoints along the way.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Abstract;

namespace Bralario.Data.Concrete {
  public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Invoice>, IInvoicesRepository {

    /// <summary>
    /// Counts invoice-stage rows, not invoices, so an invoice with two rows for the same stage is
    /// counted twice.
    /// </summary>
    public int CountByStageId(long organisationId, long stageId) {
      return _db.InvoiceStages.Where(i => i.OrganisationId == organisationId && i.StageId == stageId).Count();
    }

    /// <summary>
    /// Get Organisation's total draft invoices
    /// </summary>
    /// <param name="organisationId"></param>
    /// <returns></returns>
    public long GetOrganisationTotalDraftInvoices(long organisationId) {
      return ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId)
        .Where(x => x.Status == "DRAFT")
        .Count();
    }

    /// <summary>
    /// Get Organisation's total unpaid invoices
    /// </summary>
    /// <param name="organisationId"></param>
    /// <returns></returns>
    public long GetOrganisationTotalUnpaidInvoices(long organisationId) {
      return ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId)
        .Where(x => x.Status == "OWING")
        .Count();
    }

    /// <summary>
    /// The grouped query is not materialised, so each FirstOrDefault below sends its own query. A
    /// status with no rows yields the int default 0; for example, 3 drafts and no owing invoices
    /// give DraftInvoiceCount 3 and UnpaidInvoiceCount 0.
    /// </summary>
    public InvoiceCountsByStatus GetInvoiceCountsByStatus(long organisationId) {
      var invoiceCounts = ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId && (x.Status == "DRAFT" || x.Status == "OWING"))
        .GroupBy(x => x.Status)
        .Select(x => new {
          Status = x.Key,
          Count = x.Count()
        });

      var invoiceCountsByStatus = new InvoiceCountsByStatus();
      invoiceCountsByStatus.DraftInvoiceCount = invoiceCounts
        .Where(x => x.Status == "DRAFT")
        .Select(x => x.Count)
        .FirstOrDefault();
      invoiceCountsByStatus.UnpaidInvoiceCount = invoiceCounts
        .Where(x => x.Status == "OWING")
        .Select(x => x.Count)
        .FirstOrDefault();

      return invoiceCountsByStatus;
    }

    /// <summary>
    /// Same pattern as GetInvoiceCountsByStatus, narrowed to one project; a missing status again
    /// reads as 0.
    /// </summary>
    public InvoiceCountsByStatus GetInvoiceCountsByStatusByProjectId(long organisationId, long projectId) {
      var invoiceCounts = ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId && x.ProjectId == projectId && (x.Status == "DRAFT" || x.Status == "OWING"))
        .GroupBy(x => x.Status)
        .Select(x => new {
          Status = x.Key,
          Count = x.Count()
        });

      var invoiceCountsByStatus = new InvoiceCountsByStatus();
      invoiceCountsByStatus.DraftInvoiceCount = invoiceCounts
        .Where(x => x.Status == "DRAFT")
        .Select(x => x.Count)
        .FirstOrDefault();
      invoiceCountsByStatus.UnpaidInvoiceCount = invoiceCounts
        .Where(x => x.Status == "OWING")
        .Select(x => x.Count)
        .FirstOrDefault();

      return invoiceCountsByStatus;
    }

    /// <summary>
    /// Get Project's total invoices
    /// </summary>
    /// <param name="organisationId"></param>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public long GetProjectTotalInvoices(long organisationId, long projectId) {
      // Counts every status outside this list, including OWING; Contains on the array becomes a
      // set-membership test in the query.
      string[] excludedStatuses = new string[] { "DRAFT", "CANCELLED", "CREDITED" };
      return ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId)
        .Where(x => x.ProjectId == projectId)
        .Where(x => !excludedStatuses.Contains(x.Status))
        .Count();
    }

    /// <summary>
    /// Get Project's total draft invoices
    /// </summary>
    /// <param name="organisationId"></param>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public long GetProjectTotalDraftInvoices(long organisationId, long projectId) {
      return ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId)
        .Where(x => x.ProjectId == projectId)
        .Where(x => x.Status == "DRAFT")
        .Count();
    }

    /// <summary>
    /// Get Project's total unpaid invoices
    /// </summary>
    /// <param name="organisationId"></param>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public long GetProjectTotalUnpaidInvoices(long organisationId, long projectId) {
      return ReadQuery<Invoice>()
        .Where(x => x.OrganisationId == organisationId)
        .Where(x => x.ProjectId == projectId)
        .Where(x => x.Status == "OWING")
        .Count();
    }

    /// <summary>
    /// Get Project's total invoices
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public long GetProjectTotalInvoices(long projectId) {
      // Unlike the overload above, this has no organisation or status filter, so drafts, cancelled
      // and credited invoices are counted too.
      return ReadQuery<Invoice>()
        .Where(x => x.ProjectId == projectId)
        .Count();
    }

    /// <summary>
    /// Get Project's total unpaid invoices amount
    /// </summary>
    /// <param name="projectId"></param>
    /// <returns></returns>
    public decimal GetProjectTotalUnpaidInvoicesAmount(long projectId) {
      // Casting to decimal? lets Sum return null on an empty set instead of throwing under Entity
      // Framework, and ?? 0 turns that into 0.
      return ReadQuery<Invoice>()
        .Where(x => x.ProjectId == projectId)
        .Where(x => x.Status == "OWING")
        .Sum(x => (decimal?)x.OwingIncTax) ?? 0;
    }

    public long GetContactTotalInvoices(long contactId) {
      return ReadQuery<Invoice>()
        .Where(x => x.ContactId == contactId)
        .Count();
    }

    public Dictionary<long, int> GetStagesDraftInvoicesCountByProjectId(long organisationId, long projectId) {
      var items = new Dictionary<long, int>();
      // Project and draft status are checked through each stage row's Invoice navigation, not on
      // the stage row itself.
      var invoiceStages = _db.InvoiceStages.Where(invoiceStage => invoiceStage.OrganisationId == organisationId && invoiceStage.Invoice.ProjectId == projectId && invoiceStage.Invoice.Status == "DRAFT");
      // Only StageId is fetched, then grouping runs in memory. Rows with stage ids 5, 5, 9 give
      // {5: 2, 9: 1}; group keys are unique, so Add cannot hit a duplicate.
      var groupedResults = invoiceStages.Select(x => new { StageId = x.StageId })
        .ToList()
        .OrderBy(r => r.StageId)
        .GroupBy(r => r.StageId)
        .Select(grp => new { id = grp.Key, count = grp.Count() });

      foreach (var result in groupedResults) {
        items.Add(result.id, result.count);
      }

      return items;
    }

    public void UpdateInvoiceStatus(Invoice invoice) {
      // A null invoice returns silently, with nothing measured or written.
      if (invoice == null) return;

      var performanceKey = String.Format("UpdateInvoiceStatus-{0}-{1}", invoice.OrganisationId, invoice.Id);
      var performance = new MeasureDuration(performanceKey + "-Start", true);

      var invoiceCalculator = new InvoiceCalculator();
      var data = new InvoiceCalculatorData();
      data.Invoice = invoice;
      // Credits are child invoices of any type other than "I". The query sees only saved rows, so
      // the next line merges in tracked, unsaved ones, and Union keeps a single copy of an entity
      // found in both.
      List<Invoice> credits = _db.Invoices.Where(i => i.OrganisationId == invoice.OrganisationId && i.ParentInvoiceId == invoice.Id && i.InvoiceType != "I").ToList();
      credits = Context.Set<Invoice>().Local.Where(i => i.OrganisationId == invoice.OrganisationId && i.ParentInvoiceId == invoice.Id && i.InvoiceType != "I").ToList().Union(credits).ToList();
      credits.ForEach(c => data.Credits.Add(c));
      // The database query filters by invoice id only, while the local merge also requires the
      // same organisation.
      List<InvoicePayment> payments = _db.InvoicePayments.Where(p => p.InvoiceId == invoice.Id).ToList();
      payments = Context.Set<InvoicePayment>().Local.Where(i => i.OrganisationId == invoice.OrganisationId && i.InvoiceId == invoice.Id).ToList().Union(payments).ToList();
      payments.ForEach(p => data.Payments.Add(p));
      invoice.InvoiceStages.ToList().ForEach(s => data.InvoiceStages.Add(s));
      // These are stages on the credit invoices, added to the same collection as the invoice's own
      // stages.
      List<InvoiceStage> creditInvoiceStages = _db.InvoiceStages.Where(s => s.OrganisationId == invoice.OrganisationId && s.Invoice.ParentInvoiceId == invoice.Id).ToList();
      creditInvoiceStages = Context.Set<InvoiceStage>().Local
        .Where(s => s.OrganisationId == invoice.OrganisationId && s.Invoice.ParentInvoiceId == invoice.Id).ToList().Union(creditInvoiceStages).ToList();
      creditInvoiceStages.ForEach(s => data.InvoiceStages.Add(s));

      performance.Progress(performanceKey + "-Invoice data retrieved");
      List<Transaction> transactionsOnInvoice = _db.Transactions.Where(t => t.InvoiceId == invoice.Id).ToList();
      // Local transactions are first narrowed by project. The invoice-id and draft-invoice/billed
      // status filter is applied after the Union, so it also applies to the rows loaded from the
      // database.
      transactionsOnInvoice = Context.Set<Transaction>().Local.Where(t => t.ProjectId == invoice.ProjectId).ToList().Union(transactionsOnInvoice).Where(t => t.InvoiceId == invoice.Id && (t.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice || t.StatusId == WellKnownConstants.TransactionStatus.Billed)).ToList();
      transactionsOnInvoice.ForEach(t => data.Transactions.Add(t));
      performance.Progress(performanceKey + "-transactions retrieved");

      // Calculate works on data in place; the fields read afterwards, such as
      // ProcessParentInvoiceId, reflect its result.
      invoiceCalculator.Calculate(data);
      performance.Progress(performanceKey + "-calculated");


      // When the calculator points at a parent invoice, that invoice goes through Update with an
      // empty change. The method then returns, skipping balance transactions, KPI updates and the
      // final timing steps for this invoice.
      if (data.ProcessParentInvoiceId != 0) {
        this.Update(invoice.OrganisationId, data.ProcessParentInvoiceId, i => { });
        return;
      }
      // Only the invoice's own stages are balanced; the credit-invoice stages added above have a
      // different InvoiceId.
      if (data.Invoice.IsFinalised) {
        data.InvoiceStages.Where(s => s.InvoiceId == data.Invoice.Id).ToList().ForEach(invoiceStage => {
          // The balance transaction is dated on the invoice date and uses false for the last flag,
          // unlike the monthly upserts below.
          unitOfWork.Transactions.UpsertBalanceTransaction(invoice.OrganisationId, invoice.Id, invoiceStage.Id, invoiceStage.AmountTransactionBalance, invoiceStage.AmountTransactionNetInvoiceBalance, data.Invoice.Date, false); // Create/Update balance transaction with Net Amount
          if (invoiceStage.AmountTransactionBalance > 0 || invoiceStage.AmountTransactionNetInvoiceBalance > 0) {
            //--Run through the stage's transactions, group them by month, deduce the balance from the last day of the month and create pre-bill offset transaction
            var creditsOnInvoiceStage = _db.Transactions.Where(t => t.InvoiceId == invoice.Id && t.InvoiceStageId == invoiceStage.Id).ToList();
            // Balance-type transactions are left out, and the rest are grouped by the last day of
            // their month; the 3rd and 20th of March both fall under 31 March.
            creditsOnInvoiceStage.Where(t=>t.TransactionTypeId != (int)WellKnownConstants.TransactionType.Balance).GroupBy(t => t.Date.LastDayOfMonth()).ToList().ForEach(monthTransaction => {
              // Sums are negated so the offset counters the month's revenue; amounts of 1000 and
              // 500 give -1500.
              var totalExTax = monthTransaction.Sum(t => t.RevenueTotalExTax) * -1;
              var totalExTaxInvoiceNet = monthTransaction.Sum(t => t.NetInvoiceTotalExTax) * -1;
              //--If there is a pre-bill offset (i.e. credit note offset) for this month then extend it to end of month calculations
              Transaction preBillOffsetTransaction = creditsOnInvoiceStage.Where(t => t.PreBillOffset && t.Date == monthTransaction.Key).FirstOrDefault();
              if (preBillOffsetTransaction != null) {
                // An existing offset on that month-end date is added back by absolute value; an
                // offset of -200 against -1500 gives -1300.
                totalExTax = Math.Abs(preBillOffsetTransaction.RevenueTotalExTax) + totalExTax;
                totalExTaxInvoiceNet = Math.Abs(preBillOffsetTransaction.NetInvoiceTotalExTax) + totalExTaxInvoiceNet;
              }
              // Upserted with true and dated at month end, so one offset per stage per month is
              // created or updated.
              unitOfWork.Transactions.UpsertBalanceTransaction(invoice.OrganisationId, invoice.Id, invoiceStage.Id, totalExTax, totalExTaxInvoiceNet, monthTransaction.Key, true); // Create/Update kpi pre-bill offset transaction with Net Amount
            });
          }
        });
      }
      performance.Progress(performanceKey + "-Balanced");

      // Runs only after balancing, so the KPIs see the recalculated invoice.
      updatePaymentDaysKPI(invoice);
      performance.Progress(performanceKey + "-KPIs calculated");
      performance.Stop();
    }

    private void updatePaymentDaysKPI(Invoice invoice){
      // The four KPI updates run in this fixed order: invoice, contact, personnel, project.
      updateInvoicePaymentDaysKPI(invoice);
      updateContactPaymentDaysKPI(invoice);
      updatePersonnelPaymentDaysKPI(invoice);
      updateProjectPaymentDaysKPI(invoice);
    }
  }
}
