/*
 * Queries, rate calculations and invoice bookkeeping for transactions, mostly scoped to one
 * organisation through the Context/db sets and the unitOfWork repositories. Read methods either
 * materialise lists or hand back deferred queries that run only when the caller enumerates them.
 * Get and the paged office list pass through the shared SelectTransaction projection. The
 * calculation, write-off, transfer and invoice-record methods change tracked entities in place or
 * add or remove them, and leave saving to the caller. AddWipTransaction is the one method here
 * that calls SaveChanges, which commits every pending change in the context, not only its own
 * record.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Collections.Generic;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Identity.Abstract;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Returns WIP and draft-invoice transactions of the organisation for the given projects,
        /// newest first.
        /// </summary>
        public IList<Transaction> GetAllWIPByProjectIdList(long organisationId, List<long> projectIds)
        {
            var source = Context.Transactions.AsQueryable()
                .Where(t => t.OrganisationId == organisationId && (t.StatusId == WellKnownConstants.TransactionStatus.WIP || t.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice));

            // An empty list does not mean "every project": the else branch narrows the result to
            // transactions whose ProjectId is 0.
            if (projectIds.Count > 0)
            {
                // Contains on a local list becomes an IN clause in the database query.
                source = source.Where(p => projectIds.Contains(p.ProjectId));
            }
            else
            {
                source = source.Where(p => p.ProjectId == 0);
            }
            
            // Date decides the order, and transactions on the same date fall back to CreatedDate,
            // both descending.
            var transactions = source.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            return transactions.ToList();
        }

        public IList<Transaction> GetAllByStageId(long organisationId, long stageId)
        {
            // The organisation filter means a stage id that belongs to another organisation yields
            // an empty list, not an error.
            var source = Context.Transactions.AsQueryable()
                .Where(t => t.OrganisationId == organisationId && t.StageId == stageId);

            return source.ToList();
        }

        public IList<Transaction> GetAllByTaskId(long organisationId, long taskId)
        {
            var source = Context.Transactions.AsQueryable()
                .Where(t => t.OrganisationId == organisationId && t.TaskId == taskId);

            return source.ToList();
        }

        public int GetCountByOrganisationId(long organisationId)
        {
            // The count runs in the database; no transactions are loaded.
            return Context.Transactions.AsQueryable().Count(t => t.OrganisationId == organisationId);
        }

        public Transaction GetById(long organisationId, long id)
        {
            // Returns null when the id is absent or belongs to a different organisation.
            return Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.Id == id).FirstOrDefault();
        }

        public List<Transaction> GetMultipleById(long organisationId, List<long> ids, bool includeStage = false, bool includeStaffContact = false)
        {
            // An empty ids list matches nothing and gives an empty result.
            var transactions = Context.Transactions.AsQueryable()
                .Where(t => t.OrganisationId == organisationId && ids.Contains(t.Id) == true);

            if (includeStage)
            {
                // Eager-loads Stage in the same query, so callers can read it after ToList without
                // a further round trip.
                transactions = transactions.Include(eachTransaction => eachTransaction.Stage);
            }

            if (includeStaffContact)
            {
                transactions = transactions
                .Include(eachTransaction => eachTransaction.Staff)
                .Include(eachTransaction => eachTransaction.Contact);
            }

            return transactions.ToList();
        }

        public Transaction FindById(long transactionId)
        {
            // Looks up by key alone, without the organisation check that GetById applies.
            return Context.Transactions.Find(transactionId);
        }

        public IEnumerable<Transaction> GetAllByGroupIds(long organisationId, IList<string> groupIds)
        {
            // The query is deferred: each enumeration runs it again against the context, so the
            // caller must enumerate it while the context is alive.
            var transactions = Context.Transactions
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => groupIds.Contains(x.GroupId));

            return transactions;
        }

        public IPagingList<TransactionEntry> GetPagedOfficeTransactions(long organisationId, FilterCriteria criteria)
        {
            // Limited to transactions on office projects of the organisation.
            var query = ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId)
                .Where(x => x.Project.IsOfficeProject);

            if (String.IsNullOrWhiteSpace(criteria.Search) == false)
            {
                // The search text is a substring match against the project, stage and task names
                // and the note. Any one hit is enough to keep a row.
                query = query.Where(x => x.Project.Name.Contains(criteria.Search) ||
                                             x.Stage.Name.Contains(criteria.Search) ||
                                             x.Task.Name.Contains(criteria.Search) ||
                                             x.Note.Contains(criteria.Search));
            }

            // A null or 1 ActiveId keeps only active rows, and 0 keeps only inactive ones. Any
            // other value, such as 2, skips both branches and returns both kinds.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // The order is set before the projection, so the paged entries come newest first, with
            // CreatedDate breaking ties.
            query = query.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            return SelectTransaction(query).ToPagingList(criteria, true);
        }

        /// <summary>
        /// Fills cost, charge and totals from the rate variation, choosing one of three formulas by
        /// the rate type. The variation and its Rate must exist, or reading Rate.TypeId fails.
        /// </summary>
        public void CalculateTotal(long organisationId, Transaction transaction, DateTime date, long rateVariationId)
        {
            var rateVariation = unitOfWork.RateVariations.GetById(organisationId, rateVariationId, false);
            var type = unitOfWork.RateTypes.GetById(rateVariation.Rate.TypeId);
            // Markup rates treat Value as a tax-inclusive amount. With Value 110, tax 10, Units 4
            // and Markup 20, CostTotal is 100, Cost 25, Charge 25 × 20 × 0.01 = 5, ChargeTotal 20
            // and TotalExTax 120. Units of 0 throws DivideByZeroException, because decimal
            // division by zero throws.
            if (type.IsMarkup == true)
            {
                var calculation = unitOfWork.TaxRules.CalculateFromValueIncTax(transaction.OrganisationId, transaction.TaxRuleId, date, transaction.Value);
                transaction.CostTotal = transaction.Value - calculation.ValueTax;
                transaction.Cost = transaction.CostTotal / transaction.Units;
                transaction.Charge = transaction.Cost * rateVariation.Markup * 0.01m;
                transaction.ChargeTotal = transaction.Charge * transaction.Units;
                transaction.Markup = rateVariation.Markup;
            }
            else if (type.ChargeTotalByAmount == true)
            {
                transaction.Cost = rateVariation.Cost;
                transaction.Charge = rateVariation.Value;
                transaction.CostTotal = transaction.Units * rateVariation.Cost;
                transaction.ChargeTotal = 1 * rateVariation.Value;
                transaction.Markup = 0;
            }
            else
            {
                // Both cost and charge are per unit. With Units 3, Cost 10 and Value 50, CostTotal
                // is 30, ChargeTotal 150 and TotalExTax 180.
                transaction.Cost = rateVariation.Cost;
                transaction.Charge = rateVariation.Value;
                transaction.CostTotal = transaction.Units * rateVariation.Cost;
                transaction.ChargeTotal = transaction.Units * rateVariation.Value;
                transaction.Markup = 0;
            }
            // In every branch the total adds the charge on top of the cost rather than replacing
            // it.
            transaction.TotalExTax = transaction.CostTotal + transaction.ChargeTotal;

            // Called after every field above is set; UndoWriteOffItems uses the same helper when a
            // transaction returns to WIP.
            CopyChargeToInvoice(transaction);
        }

        /// <summary>
        /// Uses the same three formulas as CalculateTotal but with the caller's invoiceUnits. It
        /// writes only the DraftInvoice fields and InvoiceRateVariationId, and leaves Cost, Charge
        /// and the WIP totals untouched.
        /// </summary>
        public void CalculateInvoiceTotal(long organisationId, Transaction transaction, DateTime date, long invoiceRateVariationId, decimal invoiceUnits)
        {
            var rateVariation = unitOfWork.RateVariations.GetById(organisationId, invoiceRateVariationId, false);
            var type = unitOfWork.RateTypes.GetById(rateVariation.Rate.TypeId);

            // Every branch assigns all five values; the zeros are only initial values.
            decimal invoiceCost = 0, invoiceCostTotal = 0, invoiceCharge = 0, invoiceChargeTotal = 0, invoiceMarkup = 0;
            if (type.IsMarkup == true)
            {
                var calculation = unitOfWork.TaxRules.CalculateFromValueIncTax(organisationId, transaction.TaxRuleId, date, transaction.Value);
                invoiceCostTotal = transaction.Value - calculation.ValueTax;
                // An invoiceUnits of 0 throws DivideByZeroException here. The markup branch still
                // reads the transaction's own Value, not an invoice amount.
                invoiceCost = invoiceCostTotal / invoiceUnits;
                invoiceCharge = invoiceCost * rateVariation.Markup * 0.01m;
                invoiceChargeTotal = invoiceCharge * invoiceUnits;
                invoiceMarkup = rateVariation.Markup;
            }
            else if (type.ChargeTotalByAmount == true)
            {
                invoiceCost = rateVariation.Cost;
                invoiceCharge = rateVariation.Value;
                invoiceCostTotal = invoiceUnits * invoiceCost;
                // With invoiceUnits 2, Cost 10 and Value 40, invoiceCostTotal is 20,
                // invoiceChargeTotal 40 and DraftInvoiceTotalExTax 60.
                invoiceChargeTotal = 1 * invoiceCharge;
                invoiceMarkup = 0;
            }
            else
            {
                invoiceCost = rateVariation.Cost;
                invoiceCharge = rateVariation.Value;
                invoiceCostTotal = invoiceUnits * invoiceCost;
                invoiceChargeTotal = invoiceUnits * invoiceCharge;
                invoiceMarkup = 0;
            }

            // The per-unit invoiceCost is not stored; it reaches the transaction only through
            // DraftInvoiceTotalExTax.
            transaction.DraftInvoiceCharge = invoiceCharge;
            transaction.DraftInvoiceMarkup = invoiceMarkup;
            transaction.DraftInvoiceTotalExTax = invoiceCostTotal + invoiceChargeTotal;
            transaction.DraftInvoiceUnits = invoiceUnits;
            transaction.InvoiceRateVariationId = invoiceRateVariationId;
        }

        public IEnumerable<Transaction> GetAllForExcludingFromInvoice(long invoiceId, IList<long> linkedTransactionIds)
        {
            // Deferred query over every transaction on the invoice except the listed ids. An empty
            // id list returns all of them. There is no organisation filter.
            var transactions = Context.Transactions
                .Where(x => x.InvoiceId == invoiceId && !linkedTransactionIds.Contains(x.Id));

            return transactions;
        }

        public IQueryable<Transaction> Query(TransactionsCriteria criteria)
        {
            // Each criterion that is set adds a filter, and the filters are combined with AND.
            // Unset criteria leave the query as it is.
            var query = base.Query();
            
            if (criteria.ProjectId.HasValue)
            {
                query = query.Where(x => x.ProjectId == criteria.ProjectId);
            }
            if (criteria.StageId.HasValue)
            {
                query = query.Where(x => x.StageId == criteria.StageId);
            }
            if (string.IsNullOrWhiteSpace(criteria.Search) == false)
            {
                // Search matches on the contact's name or user name only.
                query = query.Where(c => c.Contact.Name.Contains(criteria.Search) ||
                                         c.Contact.UserName.Contains(criteria.Search));
            }
            if (criteria.StatusId.HasValue)
            {
                query = query.Where(x => x.StatusId == criteria.StatusId);
            }
            if (criteria.TransactionTypeId.HasValue)
            {
                // The cast lets the type id be compared with the nullable long in the criteria.
                query = query.Where(x => (long)x.TransactionTypeId == criteria.TransactionTypeId);
            }

            // Ordering by Id gives callers that page the result a stable order.
            query = query.OrderByDescending(x => x.Id);

            return query;
        }

        public IQueryable<TransactionEntry> Select(IQueryable<Transaction> query)
        {
            // Public entry to the shared projection, so callers can build a query with
            // Query(criteria) and then project it.
            var results = SelectTransaction(query);

            return results;
        }

        /// <summary>
        /// Projects transactions onto entry rows in the query itself, so only the listed columns
        /// are read. The stage and task stand in the first group and item slots (as on bill
        /// items); the entry is a draft while it is on a draft invoice.
        /// </summary>
        private IQueryable<TransactionEntry> SelectTransaction(IQueryable<Transaction> query)
        {
            // ContactName falls back from contact to staff to null. DraftInvoiceId is set only
            // while the status is DraftInvoice, and the invoice number feeds both InvoiceNumber
            // and InvoicedNumber.
            return query.Select(x => new TransactionEntry
            {
                Id = x.Id,
                OrganisationId = x.OrganisationId,
                Description = x.Description,
                ContactId = x.ContactId,
                ContactName = x.Contact != null ? x.Contact.Name : (x.Staff != null ? x.Staff.Name : null),
                Date = x.Date,
                GroupId = x.GroupId,
                CostRateId = x.CostRateId,
                CostRateVariationId = x.CostRateVariationId,
                RateId = x.RateId,
                RateVariationId = x.RateVariationId,
                Rate = x.Rate.Name,
                RateName = x.Rate.Name,
                TransactionTypeId = x.TransactionTypeId,
                Units = x.Units,
                Value = x.Value,
                ExpenseTypeId = x.ExpenseTypeId ?? 0,
                TaxRuleId = x.TaxRuleId,
                ProjectId = x.ProjectId,
                ProjectName = x.Project.Name,
                IsOrganisation = x.Project.IsOfficeProject,
                Group1Id = x.StageId,
                Group1Name = x.Stage.Name,
                Tran1Id = x.TaskId,
                Tran1Name = x.Task != null ? x.Task.Name : null,
                Note = x.Note,
                BillId = x.BillId,
                Charge = x.Charge,
                ChargeTotal = x.ChargeTotal,
                Cost = x.Cost,
                CostTotal = x.CostTotal,
                StatusId = x.StatusId,
                InvoiceId = x.InvoiceId,
                InvoiceNumber = x.InvoiceNumber,
                IsInvoiceDraft = x.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice,
                DraftInvoiceId = x.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice ? x.InvoiceId : null,
                InvoicedUnits = x.InvoiceUnits,
                InvoicedAmount = x.InvoiceValueTotal,
                InvoicedNumber = x.InvoiceNumber
            });
        }

        public TransactionEntry Get(long id)
        {
            // Starts from the parameterless inherited Query, so no organisation check applies.
            // Returns null when the id is absent.
            var query = Query().Where(x => x.Id == id);

            return Select(query).FirstOrDefault();
        }

        public Transaction GetEntity(long id)
        {
            // Key lookup with no organisation filter, unlike GetById.
            return DbSet().Find(id);
        }

        public void RemoveEntity(long id)
        {
            // The deletion takes effect only when the caller saves the context.
            var transaction = GetEntity(id);

            DbSet().Remove(transaction);
        }

        /// <summary>
        /// Runs one lookup per id. Ids that match nothing are skipped without error. The invoice
        /// quantities are zeroed, but the WIP charge and cost fields are kept.
        /// </summary>
        public void WriteOffItems(IList<long> transactionIds)
        {
            foreach (var id in transactionIds)
            {
                var transaction = DbSet().FirstOrDefault(x => x.Id == id);
                if (transaction != null)
                {
                    transaction.StatusId = WellKnownData.WrittenOffStatus.Id;
                    transaction.InvoiceCharge = 0;
                    transaction.InvoiceUnits = 0;
                    transaction.InvoiceTotalExTax = 0;
                }
            }
        }

        /// <summary>
        /// Reverses a write-off. The status goes back to WIP, the invoice fields are refilled from
        /// the charge, and the invoice number becomes an empty string rather than null.
        /// </summary>
        public void UndoWriteOffItems(IList<long> transactionIds)
        {
            foreach (var id in transactionIds)
            {
                var transaction = DbSet().FirstOrDefault(x => x.Id == id);
                if (transaction != null)
                {
                    transaction.StatusId = WellKnownData.WIPStatus.Id;
                    CopyChargeToInvoice(transaction);
                    transaction.InvoiceNumber = string.Empty;
                }
            }
        }

        /// <summary>
        /// Every transaction found is given all four hierarchy fields from the update. A slot left
        /// unset in the update therefore overwrites the existing value too. Missing ids are
        /// skipped.
        /// </summary>
        public void Transfer(TransactionUpdate update)
        {
            foreach (var id in update.Ids)
            {
                var trans = DbSet().FirstOrDefault(x => x.Id == id);
                if (trans != null)
                {
                    trans.PhaseId = update.Group1Id;
                    trans.StageId = update.Tran1Id;
                    trans.MilestoneId = update.Group2Id;
                    trans.TaskId = update.Tran2Id;
                }
            }
        }

        /// <summary>
        /// Candidates for an invoice on one project, with related data eager-loaded, newest first.
        /// </summary>
        public IList<Transaction> GetAvailableTransactionsForInvoicing(long organisationId, long projectId, long invoiceId, DateTime? fromDate, DateTime? toDate, bool? onlyIncludeWip)
        {
            var query = Context.Transactions.AsQueryable()
                .Where(t => t.OrganisationId == organisationId && t.ProjectId == projectId);

            // Only an explicit true limits the result to WIP. Null or false also keeps
            // draft-invoice transactions, but only those already on this invoiceId.
            if (onlyIncludeWip.HasValue && onlyIncludeWip.Value)
            {
                query = query.Where(t => t.StatusId == WellKnownConstants.TransactionStatus.WIP);
            }
            else
            {
                // include those transactions in WIP status or Written Off on the invoice (because we might be keeping them during recalculation of draft invoices)
                query = query.Where(t => (t.StatusId == WellKnownConstants.TransactionStatus.WIP) ||
                                         (t.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice && t.InvoiceId == invoiceId));
            }


            // Both bounds are needed, and both are inclusive. With only fromDate given, no date
            // filter applies at all.
            if (fromDate.HasValue && toDate.HasValue)
            {
                query = query.Where(t => t.Date >= fromDate && t.Date <= toDate);
            }

            // Staff with costs, offices and rates, plus stage, project, task and rate, load in one
            // query, so callers can read them from the returned list.
            query = query
                .Include(x => x.Staff)
                .Include(x => x.Staff.StaffCosts)
                .Include(x => x.Staff.StaffOffices)
                .Include(x => x.Staff)
                .Include(x => x.Staff.StaffRates)
                .Include(x => x.Stage)
                .Include(x => x.Project)
                .Include(x => x.Task)
                .Include(x => x.Rate)
                .OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate);

            return query.ToList();
        }

        /// <summary>
        /// Keeps one balance record per invoice stage and offset flag. It deletes, adds or updates
        /// that record and returns it, or null when nothing is found or created.
        /// </summary>
        public Transaction UpsertBalanceTransaction(long organisationId, long invoiceId, long invoiceStageId, decimal revenueValue, decimal netInvoiceValue, DateTime transactionDate, bool preBillOffset = false)
        {
            var query = db.Transactions
                .Where(t => t.OrganisationId == organisationId &&
                            t.InvoiceId == invoiceId &&
                            t.InvoiceStageId == invoiceStageId &&
                            t.TransactionTypeId == 700 &&
                            t.PreBillOffset == preBillOffset);

            // Pre-bill offsets are also matched on date, so each date has its own offset record.
            if (preBillOffset)
            {
                query = query.Where(t => t.Date == transactionDate);
            }

            // When several records match, only the first is used.
            var transaction = query.FirstOrDefault();

            // No revenue and no invoice value transaction should be added.  Delete the existing transaction unless it is a pre-bill offset.
            if (revenueValue == 0 && netInvoiceValue == 0)
            {

                // A pre-bill offset is never removed here. When both values are zero and no record
                // exists, the method returns null.
                if (transaction != null && !transaction.PreBillOffset)
                {
                    db.Transactions.Remove(transaction);
                }
            }
            else if (transaction == null)
            {
                // Add a new transaction of the type Invoice Balance (700)
                var invoiceStage = db.InvoiceStages.Where(i => i.OrganisationId == organisationId && i.Id == invoiceStageId).FirstOrDefault();
                // Without the invoice stage nothing is added and null is returned.
                if (invoiceStage == null) return null;

                transaction = BuildTransactionRecord(invoiceStage, revenueValue, organisationId, 60L, 700, transactionDate);
                transaction.NetInvoiceExTax = netInvoiceValue;
                transaction.NetInvoiceTotalExTax = netInvoiceValue;
                transaction.RevenueExTax = revenueValue;
                transaction.RevenueTotalExTax = revenueValue;
                transaction.PreBillOffset = preBillOffset;
                setTransactionStatusDescription(transaction);
                // Called only after the revenue and net values have been set on the new record.
                transactionChargeCalculator.CalculateRevenueMarkupFromInvoice(transaction);
                db.Transactions.Add(transaction);
            }
            else
            {
                // Update the value of the transaction (and units)
                if (preBillOffset)
                {
                    // Offsets accumulate instead of being replaced. An existing 100 / 90 record
                    // updated with 50 / 45 becomes 150 / 135.
                    revenueValue += transaction.InvoiceValue;
                    netInvoiceValue += transaction.NetInvoiceExTax;
                }

                // A single unit keeps InvoiceValue and InvoiceValueTotal equal.
                transaction.InvoiceUnits = 1;
                transaction.InvoiceValue = revenueValue;
                transaction.InvoiceValueTotal = revenueValue;
                transaction.InvoiceTotalExTax = revenueValue;
                transaction.RevenueExTax = revenueValue;
                transaction.RevenueTotalExTax = revenueValue;
                transaction.NetInvoiceExTax = netInvoiceValue;
                transaction.NetInvoiceTotalExTax = netInvoiceValue;
                transactionChargeCalculator.CalculateRevenueMarkupFromInvoice(transaction);
            }

            return transaction;
        }

        public Transaction CreateUnearnedIncomeTransaction(long organisationId, long projectId, long stageId, DateTime transactionDate, decimal value)
        {
            // The project must exist, because its Id and OfficeId are read without a check.
            var project = db.Projects.Find(projectId);
            var taxRule = unitOfWork.TaxRules.GetDefault(organisationId);
            // The record is created as Billed, with zero units and cost, the default tax rule and
            // the default overtime. It carries the amount only in UnearnedIncomeValue.
            var transaction = new Transaction
            {
                OrganisationId = organisationId,
                StatusId = WellKnownConstants.TransactionStatus.Billed,
                TransactionTypeId = 750,
                IsActive = true,
                ProjectId = project.Id,
                OfficeId = project.OfficeId,
                StaffOfficeId = project.OfficeId,
                StageId = stageId,
                Date = transactionDate,
                IsUtilised = false,
                Units = 0,
                Note = "Added by the system to record unearned income",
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
                Overtime = unitOfWork.Overtimes.Default(organisationId),
                UnearnedIncomeValue = value
            };

            // The status description is set before the record is added to the context. Saving is
            // left to the caller.
            setTransactionStatusDescription(transaction);
            db.Transactions.Add(transaction);

            return transaction;
        }

        public void AddWipTransaction(InvoiceStage invoiceStage, decimal value, long organisationId, long statusId, int transactionTypeId, DateTime transactionDate)
        {
            // Builds a one-unit WIP record whose Value, ValueTotal and TotalExTax all equal the
            // given value.
            var transaction = BuildTransactionRecord(invoiceStage, value, organisationId, statusId, transactionTypeId, transactionDate);

            transaction.Units = 1;
            transaction.ValueTotal = value;
            transaction.Value = value;
            transaction.TotalExTax = value;

            db.Transactions.Add(transaction);
            // Saves immediately, unlike the other methods here, so any unrelated pending changes
            // are committed with it.
            db.SaveChanges();
        }

        /// <summary>
        /// Keyed by bill id: the units of the organisation's transactions on each of the bills,
        /// summed in the database (the transaction side of BillItems.GetBillItemsTotalUnitsForMigration).
        /// A bill without transactions gets no entry.
        /// </summary>
        public Dictionary<long, BillTotalUnitTransaction> GetBillTotalUnitTransactionForMigration(long organisationId, List<long> billIds)
        {
            // Example: two transactions on bill 5 with 2 and 3 units give the entry 5 → 5. An
            // empty billIds list gives an empty dictionary.
            return Context.Transactions
                .Where(t => t.OrganisationId == organisationId && billIds.Contains(t.BillId))
                .GroupBy(t => t.BillId)
                .Select(group => new BillTotalUnitTransaction { BillId = group.Key, TotalUnits = group.Sum(t => t.Units) })
                .ToDictionary(btu => btu.BillId, btu => btu);
        }
    }
}
