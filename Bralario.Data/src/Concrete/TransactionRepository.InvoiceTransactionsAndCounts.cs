/*
 * Reads and writes invoice-related transactions for one organisation through the repository's
 * context. A private builder makes a balancing transaction for an invoice stage, drawing on the
 * default tax rule, the default overtime and a system rate that SystemRate looks up or creates and
 * then caches in a shared field. The query methods return transactions by invoice, bill item, date
 * range or balance type, and build per-task and per-stage counts or has-transaction flags for a
 * project by grouping in the database. Two methods issue raw SQL: one bulk-updates the office of a
 * project's transactions, and the other counts recent written-off transactions that have no
 * invoice date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using TransactionStatus = Bralario.Infrastructure.WellKnownConstants.TransactionStatus;
using TransactionType = Bralario.Infrastructure.WellKnownConstants.TransactionType;

// ReSharper disable InconsistentNaming

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Builds a transaction whose value, total, ex-tax and original value fields all equal the
        /// given value, with one invoice unit and zero worked units and cost. Invoice number, date,
        /// project and office are read from invoiceStage.Invoice, so Invoice must be loaded or a
        /// NullReferenceException follows. The record is returned without being added to the
        /// context in this method.
        /// </summary>
        private Transaction BuildTransactionRecord(InvoiceStage invoiceStage, decimal value, long organisationId,
            long statusId, int transactionTypeId, DateTime transactionDate)
        {
            // The same default tax rule is used for both the applied and the entered tax rule.
            var taxRule = unitOfWork.TaxRules.GetDefault(organisationId);
            // All three rate and variation pairs point at the one system rate and its first
            // variation. Only the first SystemRate call can query or create a rate; the repeated
            // calls return the cached field.
            var newTransaction = new Transaction()
            {
                OrganisationId = organisationId,
                Invoice = invoiceStage.Invoice,
                InvoiceStage = invoiceStage,
                InvoiceUnits = 1,
                InvoiceValue = value,
                InvoiceValueTotal = value,
                InvoiceTotalExTax = value,
                InvoiceOriginalValue = value,
                InvoiceOriginalValueTotal = value,
                InvoiceNumber = invoiceStage.Invoice.InvoiceNumber,
                InvoiceDate = invoiceStage.Invoice.Date,
                StatusId = statusId,
                TransactionTypeId = transactionTypeId,
                IsActive = true,
                ProjectId = invoiceStage.Invoice.ProjectId,
                OfficeId = invoiceStage.Invoice.OfficeId,
                StaffOfficeId = invoiceStage.Invoice.OfficeId,
                StageId = invoiceStage.StageId,
                Date = transactionDate,
                IsUtilised = false,
                Units = 0,
                Note = "Added by the invoice to balance the invoice stage value to the total of the transactions",
                Cost = 0,
                Markup = 1,
                IsApprovalRequired = false,
                TaxRule = taxRule,
                EnteredTaxRule = taxRule,
                CostDate = transactionDate,
                RateDate = transactionDate,
                CostRate = SystemRate(organisationId),
                CostRateVariation = SystemRate(organisationId).Variations.FirstOrDefault(),
                Rate = SystemRate(organisationId),
                RateVariation = SystemRate(organisationId).Variations.FirstOrDefault(),
                InvoiceRate = SystemRate(organisationId),
                InvoiceRateVariation = SystemRate(organisationId).Variations.FirstOrDefault(),
                Overtime = unitOfWork.Overtimes.Default(organisationId)
            };

            //Transaction Details
            setTransactionStatusDescription(newTransaction);
            return newTransaction;
        }

        /// <summary>
        /// This function returns the system rate. If the rate is not available for the organisation then it will create a copy of it. 
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        private Rate SystemRate(long organisationId)
        {
            // systemRate is a field, so the last lookup or created rate is reused for later calls
            // on this repository while the same organisationId is passed.
            if (systemRate == null || systemRate.OrganisationId != organisationId)
            {
                // Takes the first rate of type 99 for the organisation; if there are several,
                // which one comes back is not fixed because there is no ordering.
                systemRate = db.Rates.Where(r => r.OrganisationId == organisationId && r.TypeId == 99).FirstOrDefault();
                if (systemRate == null)
                {
                    // When none exists, an inactive rate is created with a single variation from
                    // 19010101 to 99999999, so the FirstOrDefault calls on Variations in
                    // BuildTransactionRecord find it.
                    systemRate = new Rate()
                    {
                        OrganisationId = organisationId,
                        TypeId = 99,
                        Sort = 0,
                        Name = "System",
                        IsActive = false,
                    };
                    if (systemRate.Variations == null) systemRate.Variations = new List<RateVariation>();
                    systemRate.Variations.Add(new RateVariation()
                    {
                        OrganisationId = organisationId,
                        Rate = systemRate,
                        Start = 19010101,
                        End = 99999999,
                    });
                    // The new rate is only added to the set, and it is written when the context is
                    // saved. Until then the query above cannot see it, so the cached field is what
                    // stops a second copy for the same organisation.
                    db.Rates.Add(systemRate);
                }
            }
            return systemRate;
        }

        public IList<Transaction> GetInvoiceTransactions(long organisationId, long invoiceId)
        {
            // Filters on both organisation and invoice, so an invoice id belonging to another
            // organisation yields an empty list.
            var transactions = db.Transactions
                .Where(t => t.OrganisationId == organisationId && t.InvoiceId == invoiceId).ToList();

            return transactions;
        }

        public Dictionary<long, int> GetTasksTransactionCountByProjectId(long organisationId, long projectId)
        {
            var result = new Dictionary<long, int>();
            // Entity Framework translates Contains on this local list into an IN filter in the
            // SQL.
            var trasnsactionTypes = new List<int>(new[]
                {(int) TransactionType.Time, (int) TransactionType.OfficeExpense, (int) TransactionType.Cash, (int) TransactionType.Travel});

            // Only time, office expense, cash and travel entries count. Entries whose task belongs to
            // another project are excluded by the join through Task.
            var transactions = db.Transactions.Where(x => x.OrganisationId == organisationId && x.Task.ProjectId == projectId && trasnsactionTypes.Contains(x.TransactionTypeId)).Select(x => new { x.TaskId }).OrderBy(r => r.TaskId).GroupBy(r => r.TaskId);

            // Grouping and counting run in the database. The key is nullable, so ?? 0 maps a null
            // task id to 0. For example, three time entries on task 7 and one cash entry on task 9
            // give {7: 3, 9: 1}.
            foreach(var item in transactions.Select(grp => new { id = grp.Key ?? 0, count = grp.Count() }))
            {
                result.Add(item.id, item.count);
            }

            return result;
        }

        public Dictionary<long, bool> GetStagesAndHaveTransactionsMap(long organisationId, long projectId)
        {
            var result = new Dictionary<long, bool>();

            // For each stage of the project, the FirstOrDefault subquery checks whether any
            // transaction references that stage, and it runs as SQL. Stages with no transactions
            // appear with false, whereas the count methods leave such stages out.
            var transactions = Context.Stages.Where(st => st.ProjectId == projectId).Select(eachStage => new
            {
                transaction = Context.Transactions.FirstOrDefault(tx => tx.StageId == eachStage.Id),
                eachStage.Id
            }).Select(x => new { x.Id, hasTrx = x.transaction != null });
            foreach (var item in transactions.Select(grp => new { grp.Id, grp.hasTrx }))
            {
                result.Add(item.Id, item.hasTrx);
            }
            return result;
        }

        public Dictionary<long, int> GetStagesTransactionCountByProjectId(long organisationId, long projectId)
        {
            var result = new Dictionary<long, int>();
            // Unlike the task count, office expense entries are not counted here, so a stage with
            // only office expense entries is missing from the result.
            var trasnsactionTypes = new List<int>(new[]
                {(int) TransactionType.Time, (int) TransactionType.Cash, (int) TransactionType.Travel});

            var transactions = db.Transactions.Where(x => x.OrganisationId == organisationId && x.Stage.ProjectId == projectId && trasnsactionTypes.Contains(x.TransactionTypeId)).Select(x => new { x.StageId }).OrderBy(r => r.StageId).GroupBy(r => r.StageId);

            // Each key is a distinct stage id from the grouping, so Add never meets a duplicate
            // key.
            foreach (var item in transactions.Select(grp => new { id = grp.Key, count = grp.Count() }))
            {
                result.Add(item.id, item.count);
            }

            return result;
        }

        public IList<Transaction> GetAllByBillItemId(long organisationId, long billItemId)
        {
            // Newest first by transaction date, with creation time ordering entries that share a
            // date.
            return 
                Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.BillItemId == billItemId)
                    .OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }
        
        public IList<Transaction> GetAllForExport(long organisationId, DateTime fromDate, DateTime toDate)
        {
            // Both date bounds are inclusive. AsNoTracking keeps the exported rows out of the
            // change tracker, so edits to them are not saved.
            return
                Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId).Where(t => t.Date >= fromDate && t.Date <= toDate)
                    .AsNoTracking()
                    .ToList();
        }
        
        public IList<DateTime> GetAllTransactionDatesForOrganisation(long organisationId)
        {
            // Returns one date per transaction, duplicates included, untracked and in no set
            // order.
            return Context.Transactions.AsNoTracking().Where(x => x.OrganisationId == organisationId).Select(x => x.Date).ToList();
        }

        public void UpdateOfficeId(long organisationId, long projectId, long officeId)
        {
            // Values are passed as SqlParameters rather than being formatted into the command
            // text.
            var parameters = new[]
            {
                new SqlParameter("@OfficeId", officeId),
                new SqlParameter("@ProjectId", projectId),
                new SqlParameter("@OrganisationId", organisationId),
            };
            // Updates every transaction of the project in one statement, whatever its status or
            // invoice state.
            Context.SqlCommand("UPDATE dbo.Transactions SET OfficeId = @OfficeId WHERE ProjectId = @ProjectId AND OrganisationId = @OrganisationId", parameters);
        }

        public int GetNewWrittenOffTransactionsWithoutWriteOffDetails()
        {
            // Counts rows with Written status, a date within the last 60 days of the current UTC
            // time, no invoice date and a creation date after a fixed cutoff. The status value is
            // formatted directly into the SQL text.
            return ((IDbContext)db).Database.SqlQuery<int>(string.Format("select count(*) from transactions where StatusId = {0} and  date > dateadd(day,-60,GETUTCDATE()) and InvoiceDate is null and CreatedDate > '2019-08-01'", TransactionStatus.Written)).FirstOrDefault();
        }

        public IList<Transaction> GetBalanceTransactionsByInvoiceAndStageId(long organisationId, long invoiceId, long stageId)
        {
            // Returns the Balance-type transactions of one stage on one invoice, tracked, so any
            // changes made to them are saved with the context.
            var transactions = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TransactionTypeId == (int)TransactionType.Balance && t.InvoiceId == invoiceId && t.StageId == stageId);
            return transactions.ToList();
        }
    }
}
