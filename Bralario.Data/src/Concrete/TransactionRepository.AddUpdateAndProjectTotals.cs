/*
 * Reads and writes project transactions. It turns status ids into display labels and stamps or
 * clears write-off details. It maps entry objects onto Transaction entities to add, update or
 * remove them, and it runs the project queries: lists, counts, cost rows, aged-WIP totals and
 * per-day WIP summaries. Add, AddTime and UpdateOrRemove only stage changes on the context's sets,
 * and UpdateOrRemove falls back to Add when no stored row matches the entry's Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Annotations;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Data.Helpers;
using Bralario.Models.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Sets the transaction's Status text from its StatusId, so a Drafted transaction is
        /// labelled Open. A status id with no case here leaves Status as it was.
        /// </summary>
        public void setTransactionStatusDescription(Transaction transaction)
        {
            switch (transaction.StatusId)
            {
                case WellKnownData.TransactionStatuses.Drafted:
                    transaction.Status = L10n.Strings.Open;
                    break;

                case WellKnownData.TransactionStatuses.Submitted:
                    transaction.Status = L10n.Strings.Submitted;
                    break;

                case WellKnownData.TransactionStatuses.Wip:
                    transaction.Status = L10n.Strings.Wip;
                    break;

                case WellKnownData.TransactionStatuses.Resubmitted:
                    transaction.Status = L10n.Strings.Resubmitted;
                    break;

                case WellKnownData.TransactionStatuses.Queried:
                    transaction.Status = L10n.Strings.Queried;
                    break;

                case WellKnownData.TransactionStatuses.Locked:
                    transaction.Status = L10n.Strings.Locked;
                    break;

                case WellKnownData.TransactionStatuses.DraftInvoice:
                    transaction.Status = L10n.Strings.DraftInvoice;
                    break;

                case WellKnownData.TransactionStatuses.Declined:
                    transaction.Status = L10n.Strings.Declined;
                    break;

                case WellKnownData.TransactionStatuses.WrittenOff:
                    transaction.Status = L10n.Strings.WrittenOff;
                    break;

                case WellKnownData.TransactionStatuses.Invoiced:
                    transaction.Status = L10n.Strings.Invoiced;
                    break;

            }
        }

        public void SetTransactionWriteOffDetails(Transaction transaction, TransactionWriteOffDetails writeOffDetails = null)
        {
            // Looks up a staff record by the current user's name within the transaction's
            // organisation. If there is none, it logs an error and clears WriteOffStaffId instead
            // of throwing, so the write-off still goes ahead.
            var staff = this.unitOfWork.Staff.FindByUserName(transaction.OrganisationId, this.unitOfWork.CurrentUser.UserName);
            if (staff != null)
            {
                transaction.WriteOffStaffId = staff.Id;
            }
            else
            {
                transaction.WriteOffStaffId = null;
                // A transaction that has not been saved yet still has Id 0, so the log message
                // shows an empty id for it.
                var transactionId = transaction.Id != 0 ? transaction.Id.ToString() : "";
                TraceLogger.LogError($"Staff record not found for user: {this.unitOfWork.CurrentUser.UserName} while writing off transaction: { transactionId} for Organisation: {transaction.OrganisationId}");
            }
            // The default write-off date is the current user's local date with the time removed. A
            // later step may replace it.
            transaction.InvoiceDate = this.unitOfWork.CurrentUser.UserNow.Date;
            // Details with a ReasonCode of 0 or less are ignored as a whole. For example,
            // ReasonCode 0 with a WriteOffDate still keeps today's date and sets no reason or
            // comment.
            if (writeOffDetails != null && writeOffDetails.ReasonCode > 0)
            {
                transaction.ReasonCodeId = writeOffDetails.ReasonCode;
                transaction.ReasonComment = writeOffDetails.ReasonMessage;
                transaction.InvoiceDate = writeOffDetails.WriteOffDate;
            }
        }

        /// <summary>
        /// Undoes SetTransactionWriteOffDetails: clears the staff, the date and the reason code,
        /// and sets the comment to an empty string rather than null.
        /// </summary>
        public void ResetTransactionWriteOffDetails(Transaction transaction)
        {
            transaction.WriteOffStaffId = null;
            transaction.InvoiceDate = null;
            transaction.ReasonCodeId = null;
            transaction.ReasonComment = "";
        }
        /// <summary>
        /// Copies an entry onto an entity. Organisation, type, group and the default status are set
        /// only when creating, so an update keeps them. Every other field is overwritten on each
        /// call with the entry's value, null included.
        /// </summary>
        private void MapToEntity(TransactionEntry transaction, Transaction entity, bool creation)
        {
            if (creation)
            {
                entity.OrganisationId = transaction.OrganisationId;
                entity.TransactionTypeId = (int)transaction.TransactionTypeId;
                entity.GroupId = transaction.GroupId;
                entity.StatusId = (long)WellKnownData.GetDefaultTransactionStatus.Id;
            }
            entity.Date = transaction.Date;
            entity.ContactId = transaction.ContactId;
            entity.StaffId = transaction.ContactId;
            entity.TaxRuleId = transaction.TaxRuleId;
            // The rate date follows the transaction date, and the invoice rate variation starts
            // out equal to the charge rate variation.
            entity.RateDate = transaction.Date;
            entity.CostRateVariationId = transaction.CostRateVariationId;
            entity.RateVariationId = transaction.RateVariationId;
            entity.Units = transaction.Units;
            entity.Value = transaction.Value;
            entity.InvoiceRateVariationId = transaction.RateVariationId;
            if (creation)
            {
                entity.OrganisationId = transaction.OrganisationId;
            }
            entity.ProjectId = transaction.ProjectId;
            // The project must exist, because the lookup result is used without a null check. Its
            // office is written to both OfficeId and StaffOfficeId.
            long? officeId = unitOfWork.Projects.GetById(transaction.ProjectId).OfficeId;
            entity.OfficeId = officeId;
            entity.StaffOfficeId = officeId;
            entity.PhaseId = transaction.Group1Id;
            // A missing Tran1Id becomes stage 0.
            entity.StageId = transaction.Tran1Id ?? 0;
            entity.MilestoneId = transaction.Group2Id;
            entity.TaskId = transaction.Tran2Id;
            entity.ExpenseTypeId = transaction.ExpenseTypeId;
            entity.Note = transaction.Note;
            entity.BillId = transaction.BillId;
        }

        /// <summary>
        /// Zero units marks an entry as not to be stored. Any non-zero amount, negative included,
        /// passes.
        /// </summary>
        private bool IsValid(TransactionEntry transaction)
        {
            // To remove a transaction a user just needs to clear the hours/units
            if (transaction.Units == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Invoice figures mirror the charge figures only while the status is neither invoiced nor
        /// written off. After that they are left unchanged.
        /// </summary>
        private void CopyChargeToInvoice([NotNull] Transaction entity)
        {
            if (!WellKnownData.IsInvoicedOrWrittenOffStatus(entity.StatusId))
            {
                entity.InvoiceUnits = entity.Units;
                entity.InvoiceCharge = entity.Charge;
                entity.InvoiceMarkup = entity.Markup;
                entity.InvoiceTotalExTax = entity.TotalExTax;
                entity.InvoiceRateVariationId = entity.RateVariationId;
            }
        }

        public Transaction Add(TransactionEntry transaction)
        {
            // Throws only when both Rate and RateId are missing, so either one on its own is
            // enough.
            if (transaction.Rate == null && transaction.RateId == 0)
            {
                throw new ArgumentOutOfRangeException("transaction.Rate", "Rate is null");
            }

            // An entry with zero units is not added and null is returned, so callers must allow
            // for a null result.
            if (!IsValid(transaction))
                return null;

            var entity = new Transaction();
            MapToEntity(transaction, entity, true);

            entity.IsActive = true;
            DbSet().Add(entity);

            return entity;
        }

        /// <summary>
        /// Takes an entity that is already built, with no rate or units check and no mapping, and
        /// adds it through Context.Transactions rather than DbSet().
        /// </summary>
        public void AddTime(Transaction transaction)
        {
            transaction.IsActive = true;
            Context.Transactions.Add(transaction);
        }
        public Transaction Update(long organisationId, Transaction transaction, DateTime date)
        {
            // Recalculates the totals in place using the transaction's own RateVariationId, then
            // returns the same instance.
            CalculateTotal(organisationId, transaction, date, transaction.RateVariationId);

            return transaction;
        }

        public void UpdateOrRemove(TransactionEntry transaction)
        {
            // An entry whose Id matches no stored row, such as a new entry with Id 0, goes to Add,
            // which may throw for a missing rate or skip zero units.
            var transactionEntity = DbSet().FirstOrDefault(x => x.Id == transaction.Id);

            if (transactionEntity == null)
            {
                Add(transaction);
                return;
            }

            if (IsValid(transaction))
            {
                // Passing false keeps the stored organisation, type, group and status.
                MapToEntity(transaction, transactionEntity, false);
            }
            else
            {
                // Remove the transaction
                DbSet().Remove(transactionEntity);
            }
        }

        /// <summary>
        /// A projectId of 0 returns the whole organisation. Newest dates come first, and rows on
        /// the same date are ordered by CreatedDate, newest first.
        /// </summary>
        public IList<Transaction> GetAllByProjectId(long organisationId, long projectId)
        {
            IQueryable<Transaction> all = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId);

            if (projectId != 0)
            {
                all = all.Where(p => p.ProjectId == projectId);
            }

            return all.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }

        public TransactionProjectStatistics GetStatisticsByProjectId(long organisationId, long projectId)
        {
            // The organisation and project go in as the @1 and @2 parameters, not as interpolated
            // text. The four scalar subqueries return one untracked row, and MinWipDate is null
            // when no row matches.
            return Context.QueryToEntityWithoutTracking<TransactionProjectStatistics>($@"
                select 
	                (select count(*) from transactions where organisationId = @1 and projectid = @2) as [TransactionCount]
	                ,
	                (select count(*) from transactions where organisationId = @1 and projectid = @2 and TransactionTypeId = 400) as [OfficeExpensesCount]
	                ,
	                (select count(*) from transactions where organisationId = @1 and projectid = @2 and StatusId = 20) as [WipCount]
	                ,
	                (select min([Date]) from transactions where organisationId = @1 and projectid = @2 and StatusId = 20) as [MinWipDate]
            ", new Dictionary<string, object>() { { "@1", organisationId }, { "@2", projectId } }).FirstOrDefault();
        }

        public List<ITransactionCostValue> GetCostValueByProjectId(long organisationId, long projectId)
        {
            var result = new List<ITransactionCostValue>() { };

            try
            {
                // Selects only the columns TransactionCostValue reads, without change tracking.
                var transactions = Context.QueryToEntityWithoutTracking<TransactionCostValue>($@"
                SELECT Id, OrganisationId, ProjectId, StageId, StatusId, StandardCost, ActualCost, ValueTotal, [Date], Units, CreatedBy, RevenueMarkupExTax
                FROM Transactions 
                WHERE OrganisationId = @1 AND ProjectId = @2
            ", new Dictionary<string, object>() { { "@1", organisationId }, { "@2", projectId } });

                result = transactions.Select(t => (ITransactionCostValue)t).ToList();
            }
            catch (Exception ex)
            {
                // The empty list created above is what gets returned if this logger call returns
                // instead of throwing.
                TraceLogger.LogErrorAndThrowException(ex);
            }

            return result;
        }

        /// <summary>
        ///     Retrieve transaction value totals by project and stage excluding transactions that are less than/equal to ageed wip days if
        ///     the transaction status is wip.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <param name="currentDate">Use user's current date to calculate currect agedwip days. </param>
        /// <returns></returns>
        public List<StageValueTotal> GetStageTransactionTotalsExlcudingNonAgedWip(long organisationId, long projectId, DateTime currentDate)
        {
            // The aged-WIP threshold comes from the organisation's AgedWipTo1 setting. It defaults
            // to 30 days when the configuration or that value is missing.
            var configuration = unitOfWork.Organisations.GetConfigurationById(organisationId);
            var agedWipDays = 30;

            if (configuration != null)
            {
                agedWipDays = configuration.AgedWipTo1 ?? 30;
            }

            // Draft invoices count as WIP for the age test.
            var wipTransactionStatusList = new List<long>() { WellKnownData.TransactionStatuses.Wip, WellKnownData.TransactionStatuses.DraftInvoice };

            // Non-WIP rows are always kept. WIP rows are kept only when date plus threshold is
            // strictly before today. With 30 days and today 10 March, a row dated 8 February
            // reaches 10 March and is excluded, while one dated 7 February reaches 9 March and is
            // kept. SqlFunctions.DateAdd works only when the query is translated to SQL.
            var transactions = Context.Transactions.AsQueryable()
                .Where(tran => tran.OrganisationId == organisationId
                        && tran.ProjectId == projectId
                        && ((wipTransactionStatusList.Contains(tran.StatusId) && SqlFunctions.DateAdd("d", agedWipDays, tran.Date) < currentDate.Date)
                            || !wipTransactionStatusList.Contains(tran.StatusId)));


            // The filter already fixes the organisation and project, so each group is in effect
            // one stage with the sum of its ValueTotal.
            return transactions
                .GroupBy(tran => new { tran.OrganisationId, tran.ProjectId, tran.StageId })
                .Select(tranGrp => new StageValueTotal()
                {
                    OrganisationId = tranGrp.Key.OrganisationId,
                    ProjectId = tranGrp.Key.ProjectId,
                    StageId = tranGrp.Key.StageId,
                    ValueTotal = tranGrp.Sum(tran => tran.ValueTotal)
                })
                .ToList();

        }

        /// <summary>
        /// An empty projectIds list means every project in the organisation.
        /// </summary>
        public IList<AgedWipSummary> GetAgedWipSummaries(long organisationId, List<long> projectIds)
        {
            var all = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && (t.StatusId == WellKnownData.TransactionStatuses.Wip || t.StatusId == WellKnownData.TransactionStatuses.DraftInvoice));

            if (projectIds.Count != 0)
            {
                all = all.Where(p => projectIds.Contains(p.ProjectId));
            }

            // Rows are grouped by date alone, so each summary merges all selected projects for one
            // day. The nullable casts turn an empty sum or max into 0, and StatusId holds the
            // highest status id seen that day.
            var transactions = all.Select(w => new
            {
                w.Date,
                w.WipValueTotal,
                w.StatusId
            }).GroupBy(t => t.Date)
            .Select(t => new AgedWipSummary
            {
                Id = 0,
                OrganisationId = organisationId,
                WipValueTotal = t.Sum(line => (decimal?)line.WipValueTotal) ?? 0m,
                StatusId = t.Max(line => (long?)line.StatusId) ?? 0,
                Date = t.Key
            });

            return transactions.OrderByDescending(t => t.Date).ToList();
        }

        public IList<Transaction> GetAllWIPByProjectId(long organisationId, long projectId)
        {
            // Includes both WIP and draft-invoice rows. A projectId of 0 covers the whole
            // organisation.
            var all = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && (t.StatusId == WellKnownData.TransactionStatuses.Wip || t.StatusId == WellKnownData.TransactionStatuses.DraftInvoice));

            if (projectId != 0)
            {
                all = all.Where(p => p.ProjectId == projectId);
            }

            return all.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }

        public IList<Transaction> GetAllTransactionStatusWIPByProjectId(long organisationId, long projectId)
        {
            // Unlike GetAllWIPByProjectId, this leaves out draft-invoice rows.
            var all = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.StatusId == WellKnownData.TransactionStatuses.Wip);

            if (projectId != 0)
            {
                all = all.Where(p => p.ProjectId == projectId);
            }

            return all.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }

        public IList<Transaction> GetAllByProjectIdList(long organisationId, List<long> projectIds)
        {
            // An empty list returns every project's transactions, in the same order as
            // GetAllByProjectId.
            var all = Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId);

            if (projectIds.Count > 0)
            {
                all = all.Where(p => projectIds.Contains(p.ProjectId));
            }

            return all.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }
    }
}
