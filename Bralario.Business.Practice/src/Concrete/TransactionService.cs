/*
 * Serves reads and changes of an organisation's transactions over a database unit of work, and
 * most reads pass straight to its Transactions repository. The batch status changes (query, lock,
 * force approve, write off, undo write off) share one flow. They run the repository call per
 * transaction, collect a result for each, and only if all succeeded save once and add one project
 * audit entry. TransferWip checks a destination project and stage, matches or creates tasks there
 * by name, then moves each WIP transaction before saving and auditing. Write-offs, undos and
 * deletes clear the per-user utilisation cache entry that GetUtilisationPercentByStaffId fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Keeps only the injected services as state, so every method reads and writes through the one
    /// unit of work it was given and persists by calling its SaveChanges.
    /// </summary>
    public class TransactionService : ITransactionService
    {
        /// <summary>
        /// Result of comparing a transaction's old and new note in DetectNoteEditAction; it picks
        /// which audit text UpdateNote writes, and NoChange yields no audit entry at all.
        /// </summary>
        private enum UpdateAction
        {
            Add,
            Update,
            Delete,
            NoChange
        }

        /// <summary>
        /// Source of every repository used here, of the current user used for audit entries and
        /// cache keys, and of the SaveChanges and Reset calls that end each write.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;
        /// <summary>
        /// Used here only for its ProjectAudits store, where every audit entry this service writes
        /// goes.
        /// </summary>
        private ITableUnitOfWork table;
        /// <summary>
        /// Read only by GetTransactionHistory.
        /// </summary>
        private ITransactionNoteRepository transactionNotes;
        /// <summary>
        /// Turns the current user's name into the full name stored with each audit entry.
        /// </summary>
        private IUserIdentityService userIdentityService;
        private ITaskService taskService;

        #region ctors

        public TransactionService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork table, ITransactionNoteRepository transactionNotes, IUserIdentityService userIdentityService, ITaskService taskService)
        {
            this.unitOfWork = unitOfWork;
            this.table = table;
            this.transactionNotes = transactionNotes;
            this.userIdentityService = userIdentityService;
            this.taskService = taskService;
        }
        #endregion ctors

        #region  ITransactionService Members

        public int CountByTaskId(long organisationId, long taskId) => unitOfWork.Transactions.CountByTaskId(organisationId, taskId);

        public int CountByTaskIds(long organisationId, List<long> taskIds) => unitOfWork.Transactions.CountByTaskIds(organisationId, taskIds);

        /// <summary>
        /// Loads the project's transactions once and counts them twice: all of them, and those
        /// whose TransactionTypeId equals the OfficeExpense value. For example, 12 transactions of
        /// which 3 are office expenses give Count 12 and OfficeExpensesCount 3, and an empty
        /// project gives zeros.
        /// </summary>
        public TransactionStatistics GetTransactionStatisticsByProjectId(long organisationId, long projectId)
        {
            TransactionStatistics transactionStatistics = new TransactionStatistics();
            var allTransactions = unitOfWork.Transactions.GetAllByProjectId(organisationId, projectId);
            transactionStatistics.Count = allTransactions.Count();
            transactionStatistics.OfficeExpensesCount = allTransactions.Where(t => t.TransactionTypeId == (long)TransactionType.OfficeExpense).Count();

            return transactionStatistics;
        }

        /// <summary>
        /// Same counting as the project version, over the transactions of one stage.
        /// </summary>
        public TransactionStatistics GetTransactionStatisticsByStageId(long organisationId, long stageId)
        {
            TransactionStatistics transactionStatistics = new TransactionStatistics();
            var allTransactions = unitOfWork.Transactions.GetAllByStageId(organisationId, stageId);
            transactionStatistics.Count = allTransactions.Count();
            transactionStatistics.OfficeExpensesCount = allTransactions.Where(t => t.TransactionTypeId == (long)TransactionType.OfficeExpense).Count();

            return transactionStatistics;
        }

        /// <summary>
        /// Pages through the repository, then decorates each returned entity in place: the
        /// repository's SetTransactionCanChange runs on it, and its stage gets a display Number.
        /// </summary>
        public IPagingList<Transaction> GetPaged(long organisationId, TransactionsCriteria criteria)
        {
            IPagingList<Transaction> transactionsEntries = unitOfWork.Transactions.GetPaged(organisationId, criteria);
            // ToList is needed only to reach List.ForEach; the items are the same objects as in
            // the page, so the edits show in the returned list.
            transactionsEntries.Items.ToList().ForEach(transaction =>
            {
                unitOfWork.Transactions.SetTransactionCanChange(transaction);

                if (transaction.Stage != null && transaction.Stage.Project != null)
                {
                    // With phases enabled and a phase present the number joins the two positions,
                    // so phase 2 and stage 3 give "2.3"; otherwise it is the stage position alone,
                    // "3". A stage without a loaded project keeps whatever Number it had.
                    if (transaction.Stage.Project.EnablePhases && transaction.Stage.Phase != null)
                    {
                        transaction.Stage.Number = transaction.Stage.Phase.Position + "." + transaction.Stage.Position;
                    }
                    else
                    {
                        transaction.Stage.Number = transaction.Stage.Position.ToString();
                    }
                }
            }
            );
            return transactionsEntries;
        }

        public IPagingList<TransactionDTO> GetPagedDto(long organisationId, TransactionsCriteria criteria)
        {
            return unitOfWork.Transactions.GetPagedDto(organisationId, criteria);
        }

        /// <summary>
        /// Switches the unit of work to its secondary connection and then runs the same DTO paging;
        /// this method does not switch back afterwards.
        /// </summary>
        public IPagingList<TransactionDTO> GetPagedBulkExport(long organisationId, TransactionsCriteria criteria)
        {
            unitOfWork.UseSecondaryConnection();
            return GetPagedDto(organisationId, criteria);
        }

        /// <summary>
        /// Uses only StageId from the criteria and reads StageId.Value, so criteria without a stage
        /// throw InvalidOperationException; every other criterion is ignored here.
        /// </summary>
        public IList<Transaction> GetTransactions(long organisationId, TransactionsCriteria criteria)
        {
            return unitOfWork.Transactions.GetAllByStageId(organisationId, criteria.StageId.Value);
        }

        public IList<Transaction> GetTransactionsByOrganisationId(long organisationId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetAllByOrganisationId(organisationId, fromDate, toDate);
        }

        public IList<TransactionEntryInvoiceVsChargable> GetTransactionsInvoiceVsChargable(long organisationId, DateTime fromDate, DateTime toDate, long? contactId = null)
        {
            return unitOfWork.Transactions.GetTransactionsInvoiceVsChargable(organisationId, fromDate, toDate, contactId);
        }

        /// <summary>
        /// Writes the status filter into the caller's criteria object before building the query:
        /// write-off and transfer look only at WIP, and undo write-off looks only at written-off
        /// items. If both ForWriteOff and ForUndoWriteOff are set, the first branch wins; with none
        /// of the flags, StatusId stays as the caller set it.
        /// </summary>
        public IList<TransactionEntry> GetTransactions(TransactionsCriteria criteria)
        {
            if (criteria.ForWriteOff || criteria.ForTransfer)
            {
                criteria.StatusId = WellKnownData.WIPStatus.Id;
            }
            else if (criteria.ForUndoWriteOff)
            {
                criteria.StatusId = WellKnownData.WrittenOffStatus.Id;
            }

            // The query is built first and the projected entries are materialised with ToList, so
            // the caller gets a finished list rather than a deferred sequence.
            var query = unitOfWork.Transactions.Query(criteria);
            return unitOfWork.Transactions.Select(query).ToList();
        }

        /// <summary>
        /// Each transaction gets its own try, so one failure does not stop the others. The result
        /// list keeps input order and carries an empty message for success or the exception message
        /// for failure. If any item failed, the results return before SaveChanges and without an
        /// audit.
        /// </summary>
        public List<ValidationResult<Transaction>> Query(long organisationId, List<Transaction> transactionsToQuery, string message)
        {
            var queryResult = new List<ValidationResult<Transaction>>();

            // Collects the audit text: a count header followed by one summary line per
            // transaction.
            ObjectAuditer sb = new ObjectAuditer();
            sb.IncludeChangeCount = false;

            // Overwritten on each pass, so the audit entry is filed under the project of the last
            // transaction in the list, and stays 0 if the list is empty.
            long projectId = 0;
            foreach (Transaction eachTransaction in transactionsToQuery)
            {
                projectId = eachTransaction.ProjectId;
                try
                {
                    unitOfWork.Transactions.Query(organisationId, eachTransaction.Id, message);
                    queryResult.Add(new ValidationResult<Transaction>(eachTransaction, string.Empty));
                }
                catch (Exception ex)
                {
                    // The exception's message becomes the item's validation text, so repository
                    // errors reach the caller as data rather than as a thrown exception.
                    queryResult.Add(new ValidationResult<Transaction>(eachTransaction, ex.Message));
                }
            }

            // A single failure blocks the save and the audit for the whole batch; with one failed
            // item out of five, none of the five is saved by this method.
            if (queryResult.Where(r => !r.IsValid).FirstOrDefault() != null)
            {
                return queryResult;
            }

            // The header count is the number of results, which equals the input count because
            // every item adds exactly one result.
            sb.AddText(Strings.XYZTransactionsWereQueried.FormatString(queryResult.Count()));

            foreach (Transaction eachTransaction in transactionsToQuery)
            {
                sb.AddText(eachTransaction.DisplaySummary);
            }

            // Saving comes before the audit entry, so an audit is written only after SaveChanges
            // returned without throwing.
            unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
            }

            return queryResult;
        }

        /// <summary>
        /// Same flow as Query, with the repository's Lock call per transaction and a locked-count
        /// header in the audit.
        /// </summary>
        public List<ValidationResult<Transaction>> Lock(long organisationId, List<Transaction> transactionsToLock, string message)
        {
            var lockResult = new List<ValidationResult<Transaction>>();

            ObjectAuditer sb = new ObjectAuditer();
            sb.IncludeChangeCount = false;

            long projectId = 0;
            foreach (Transaction eachTransaction in transactionsToLock)
            {
                projectId = eachTransaction.ProjectId;
                try
                {
                    unitOfWork.Transactions.Lock(organisationId, eachTransaction.Id, message);
                    lockResult.Add(new ValidationResult<Transaction>(eachTransaction, string.Empty));
                }
                catch (Exception ex)
                {
                    lockResult.Add(new ValidationResult<Transaction>(eachTransaction, ex.Message));
                }
            }

            if (lockResult.Where(r => !r.IsValid).FirstOrDefault() != null)
            {
                return lockResult;
            }

            sb.AddText(Strings.XYZTransactionsWereLocked.FormatString(lockResult.Count()));

            foreach (Transaction eachTransaction in transactionsToLock)
            {
                sb.AddText(eachTransaction.DisplaySummary);
            }

            unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
            }

            return lockResult;
        }

        /// <summary>
        /// Same flow as Query; the repository's ForceApprove takes no message, and the audit header
        /// reports a manual change to approved.
        /// </summary>
        public List<ValidationResult<Transaction>> ForceApprove(long organisationId, List<Transaction> transactionsToForceApprove)
        {
            var forceApproveResult = new List<ValidationResult<Transaction>>();

            ObjectAuditer sb = new ObjectAuditer();
            sb.IncludeChangeCount = false;

            long projectId = 0;
            foreach (Transaction eachTransaction in transactionsToForceApprove)
            {
                projectId = eachTransaction.ProjectId;
                try
                {
                    unitOfWork.Transactions.ForceApprove(organisationId, eachTransaction.Id);
                    forceApproveResult.Add(new ValidationResult<Transaction>(eachTransaction, string.Empty));
                }
                catch (Exception ex)
                {
                    forceApproveResult.Add(new ValidationResult<Transaction>(eachTransaction, ex.Message));
                }
            }

            if (forceApproveResult.Where(r => !r.IsValid).FirstOrDefault() != null)
            {
                return forceApproveResult;
            }

            sb.AddText(Strings.XYZTransactionsWereManuallyChangedtToApproved.FormatString(forceApproveResult.Count()));

            foreach (Transaction eachTransaction in transactionsToForceApprove)
            {
                sb.AddText(eachTransaction.DisplaySummary);
            }

            unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
            }

            return forceApproveResult;
        }

        /// <summary>
        /// Same flow as Query, with two differences: each successful write-off clears the acting
        /// user's cached utilisation, and the audit header also carries the write-off date.
        /// </summary>
        public List<ValidationResult<Transaction>> WriteOff(long organisationId, List<Transaction> transactionsToWriteOff, TransactionWriteOffDetails transactionWriteOffDetails)
        {
            var writeOffResult = new List<ValidationResult<Transaction>>();

            ObjectAuditer sb = new ObjectAuditer();
            sb.IncludeChangeCount = false;

            long projectId = 0;
            foreach (Transaction eachTransaction in transactionsToWriteOff)
            {
                projectId = eachTransaction.ProjectId;
                try
                {
                    unitOfWork.Transactions.WriteOff(organisationId, eachTransaction.Id, transactionWriteOffDetails);
                    writeOffResult.Add(new ValidationResult<Transaction>(eachTransaction, string.Empty));

                    // Same key format as GetUtilisationPercentByStaffId, so the current user's
                    // next call recomputes. It is the acting user's entry that is cleared, not
                    // that of whoever booked the time.
                    string cacheKey = string.Format("user_timesheet_utilisation_{0}", unitOfWork.CurrentUser.UserName);
                    ApplicationDataCache.Clear(cacheKey);
                }
                catch (Exception ex)
                {
                    writeOffResult.Add(new ValidationResult<Transaction>(eachTransaction, ex.Message));
                }
            }

            if (writeOffResult.Where(r => !r.IsValid).FirstOrDefault() != null)
            {
                return writeOffResult;
            }

            // Without write-off details the header uses the current local date instead, formatted
            // as a short date.
            DateTime writeOffDate = transactionWriteOffDetails != null ? transactionWriteOffDetails.WriteOffDate : DateTime.Now;
            sb.AddText(Strings.XYZTransactionsWereWrittenOff.FormatString(writeOffResult.Count(), writeOffDate.ToShortDateString()));

            foreach (Transaction eachTransaction in transactionsToWriteOff)
            {
                // Lines for transactions with a reason code show that code together with the
                // summary; the others show the summary only.
                sb.AddText(eachTransaction.ReasonCodeId.HasValue ? eachTransaction.DisplayReasonCodeAndSummary : eachTransaction.DisplaySummary);
            }

            unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
            }

            return writeOffResult;
        }

        /// <summary>
        /// Same flow as WriteOff without details. It returns written-off items to WIP and clears
        /// the acting user's utilisation cache after each success.
        /// </summary>
        public List<ValidationResult<Transaction>> UndoWriteOff(long organisationId, List<Transaction> transactionsToUndoWriteoffs)
        {
            var undowriteOffResult = new List<ValidationResult<Transaction>>();

            ObjectAuditer sb = new ObjectAuditer();
            sb.IncludeChangeCount = false;

            long projectId = 0;
            foreach (Transaction eachTransaction in transactionsToUndoWriteoffs)
            {
                projectId = eachTransaction.ProjectId;
                try
                {
                    unitOfWork.Transactions.UndoWriteOff(organisationId, eachTransaction.Id);
                    undowriteOffResult.Add(new ValidationResult<Transaction>(eachTransaction, string.Empty));

                    string cacheKey = string.Format("user_timesheet_utilisation_{0}", unitOfWork.CurrentUser.UserName);
                    ApplicationDataCache.Clear(cacheKey);
                }
                catch (Exception ex)
                {
                    undowriteOffResult.Add(new ValidationResult<Transaction>(eachTransaction, ex.Message));
                }
            }

            if (undowriteOffResult.Where(r => !r.IsValid).FirstOrDefault() != null)
            {
                return undowriteOffResult;
            }

            sb.AddText(Strings.XYZTransactionsWereReturnedToWip.FormatString(undowriteOffResult.Count()));

            foreach (Transaction eachTransaction in transactionsToUndoWriteoffs)
            {
                sb.AddText(eachTransaction.DisplaySummary);
            }

            unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(sb.ToString()))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
            }

            return undowriteOffResult;
        }

        /// <summary>
        /// Asks the note repository for one page with PageSize 0, filtered to this transaction, and
        /// returns that page's items as a list.
        /// </summary>
        public List<TransactionNote> GetTransactionHistory(long organisationId, long transactionId)
        {
            return transactionNotes.GetPaged(organisationId, new TransactionNoteCriteria { PageSize = 0, TransactionId = transactionId }).Items.ToList();
        }

        #region CRUD operations

        public int GetCountByOrganisationId(long organisationId)
        {
            return unitOfWork.Transactions.GetCountByOrganisationId(organisationId );
        }

        public Transaction GetById(long organisationId, long id)
        {
            return unitOfWork.Transactions.GetById( organisationId, id );
        }

        public List<Transaction> GetMultipleById(long organisationId, List<long> transactionIds)
        {
            return unitOfWork.Transactions.GetMultipleById( organisationId, transactionIds, true, true );
        }

        /// <summary>
        /// Does nothing when the transaction is not found. Otherwise it saves the new note, then
        /// audits the edit under the transaction's project. The audit happens only when the old and
        /// new text differ and the change maps to a non-blank message.
        /// </summary>
        public void UpdateNote(long organisationId, long transactionId, string note)
        {
            Transaction transction = unitOfWork.Transactions.GetById(organisationId, transactionId);
            string oldValue = transction?.Note;
            string newValue = note;

            if (transction != null)
            {
                transction.Note = note;
                unitOfWork.SaveChanges();
            }

            // string.Compare treats two nulls as equal and a null as different from any string, so
            // a change from null to "x" reaches the audit path.
            if (transction != null && string.Compare(oldValue, newValue) != 0)
            {
                var sb = new ObjectAuditer();

                // For example, an old note of null and a new note of "   " differ under Compare,
                // but DetectNoteEditAction returns NoChange. The message is then empty, and the
                // saved edit gets no audit entry.
                var action = DetectNoteEditAction(oldValue, newValue);
                string auditMsg = string.Empty;
                // Office-expense messages carry no staff name, so they use separate texts; time
                // messages also read Staff.Name.
                if (transction.TransactionTypeId == (long)TransactionType.OfficeExpense)
                {
                    auditMsg = GetAuditMsgForOfficeExpense(action, transction.DateDisplay, transction.Rate.Name, transction.Units);
                }
                else
                {
                    auditMsg = GetAuditMsgForTime(action, transction.DateDisplay, transction.Staff.Name, transction.Rate.Name, transction.Units);
                }

                if(!string.IsNullOrWhiteSpace(auditMsg))
                {
                    sb.AddText(auditMsg);
                    table.ProjectAudits.Add(organisationId, transction.ProjectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), sb.ToString());
                }
            }
        }

        /// <summary>
        /// Throws ValidationException with the not-found text when the id does not resolve within
        /// the organisation. The summary and project id are read before the repository delete so
        /// that the audit can still describe the removed item. The returned entity is the one
        /// loaded before deletion.
        /// </summary>
        public Transaction Delete(long organisationId, long id)
        {
            var transaction = GetById(organisationId, id);
            if (transaction == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            string toBeDeletedDisplaySummary = transaction.DisplaySummary;
            long projectId = transaction.ProjectId;
            unitOfWork.Transactions.Delete(organisationId, id);

            // Clears the acting user's cached utilisation, as write-offs do.
            string cacheKey = string.Format("user_timesheet_utilisation_{0}", unitOfWork.CurrentUser.UserName);
            ApplicationDataCache.Clear(cacheKey);

            unitOfWork.SaveChanges();
            // The audit entry is written after SaveChanges and is skipped when the transaction had
            // no summary text.
            if (!string.IsNullOrEmpty(toBeDeletedDisplaySummary))
            {
                table.ProjectAudits.Add(organisationId, projectId, unitOfWork.CurrentUser.UserName, userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName), Strings.TransactionDeletedXYZ.FormatString(toBeDeletedDisplaySummary));
            }
            return transaction;
        }
        #endregion

        public IList<Transaction> GetFirstLastWip(long orgId, long stageId)
        {
            return unitOfWork.Transactions.GetFirstLastWip(orgId, stageId);
        }

        public decimal? GetWIPValueTotal(long orgId, long stageId, DateTime? fromDate, DateTime? endDate)
        {
            return unitOfWork.Transactions.GetWIPValueTotal(orgId, stageId, fromDate, endDate);
        }

        public IList<Transaction> GetWip(long organisationId, long? projectId, long? stageId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetWip(organisationId, projectId, stageId, fromDate, toDate);
        }

        public IList<Transaction> GetAllTransactionStatusWIPByProjectId(long organisationId, long projectId)
        {
            return unitOfWork.Transactions.GetAllTransactionStatusWIPByProjectId(organisationId, projectId);
        }

        public IList<Transaction> GetWrittenOff(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetWrittenOff(organisationId, projectId, fromDate, toDate);
        }

        public IList<Transaction> GetTime(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetTime(organisationId, projectId, fromDate, toDate);
        }

        public IList<TransactionProjectUtilisationSummary> GetProjectUtilisationSummary(long organisationId, long? projectId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetProjectUtilisationSummary(organisationId, projectId, staffId, fromDate, toDate);
        }

        public IList<DashboardUtilisation> GetDashboardUtilisation(long organisationId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            // Named for the dashboard but served by the repository's staff utilisation summary.
            return unitOfWork.Transactions.GetStaffUtilisationSummary(organisationId, staffId, fromDate, toDate);
        }

        public IList<TransactionHoursSummary> GetHoursSummary(long organisationId, long? staffId, long? reportsToId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetHoursSummary(organisationId, staffId, reportsToId, fromDate, toDate);
        }

        public IList<Transaction> GetTimeByStaffId(long organisationId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetTimeByStaffId(organisationId, staffId, fromDate, toDate);
        }
        
        public IList<Transaction> GetTimeByReportsTo(long organisationId, long? staffId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetTimeByReportsTo(organisationId, staffId, fromDate, toDate);
        }

        public IList<Transaction> GetByProjectId(long organisationId, long projectId)
        {
            return unitOfWork.Transactions.GetAllByProjectId(organisationId, projectId);
        }

        public IList<Transaction> GetApproved(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetApproved( organisationId, projectId, fromDate, toDate );
        }

        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReport(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetApprovedForLast12MonthRevenueReport(organisationId, projectId, fromDate, toDate);
        }

        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetApprovedForLast12MonthRevenueReportGroupedByMonth(organisationId, fromDate, toDate);
        }

        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportByProjectManagerGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate)
        {
            return unitOfWork.Transactions.GetApprovedForLast12MonthRevenueReportByProjectManagerGroupedByMonth(organisationId, managerId, fromDate, toDate);
        }

        /// <summary>
        /// Returns a whole-number percentage of utilised units over all units booked by the staff
        /// member between firstMonth and endMonth; the repository call takes firstMonth as its
        /// start and endMonth as its end.
        /// </summary>
        public decimal GetUtilisationPercentByStaffId(long organisationId, long staffId, DateTime endMonth, DateTime firstMonth)
        {
            // The result is cached under the current user's name, not under staffId, so only the
            // caller's own utilisation is cached; that of another staff member is worked out
            // afresh.
            string cacheKey = string.Format("user_timesheet_utilisation_{0}", unitOfWork.CurrentUser.UserName);
            // Looked up only to decide the caching condition passed below; a user with no staff
            // record in the organisation never has the result cached.
            var currentStaff = unitOfWork.Staff.Current(organisationId);

            CacheDecimal result = ApplicationDataCache.GetOrAddWithCachingCondition(cacheKey, currentStaff != null && currentStaff.Id == staffId, () =>
            {
                var list = unitOfWork.Transactions.GetTimeByStaffId(organisationId, staffId, firstMonth, endMonth);

                // Units on the project numbered "Internal" always count as non-utilised, whatever
                // IsUtilised says; the remaining units split on IsUtilised.
                decimal utilisedTime = list.Where(p => p.Project.Number != "Internal" && p.IsUtilised == true).Sum(p => p.Units);
                decimal nonUtilisedTime = list.Where(p => p.Project.Number == "Internal" || p.IsUtilised == false).Sum(p => p.Units);

                decimal utilisationPercentage = default(decimal);
                // For example, 30 utilised and 10 non-utilised units give 30 / 40 * 100 = 75. 30
                // and 0 give 100, and no utilised units give 0. Math.Round on a decimal rounds
                // halves to even, so 62.5 becomes 62.
                if (utilisedTime > 0 && nonUtilisedTime == 0)
                {
                    utilisationPercentage = 100;
                }
                if (utilisedTime > 0 && nonUtilisedTime > 0)
                {
                    utilisationPercentage = Math.Round((utilisedTime / (utilisedTime + nonUtilisedTime)) * 100);
                }
                
                return new CacheDecimal { Value = utilisationPercentage };
            });

            return result.Value;
        }

        public Dictionary<long, int> GetTasksTransactionCountByProjectId(long organisationId, long projectId)
        {
            return unitOfWork.Transactions.GetTasksTransactionCountByProjectId(organisationId, projectId);
        }

        public Dictionary<long, int> GetStageTransactionCountByProjectId(long organisationId, long projectId)
        {
            return unitOfWork.Transactions.GetStagesTransactionCountByProjectId(organisationId, projectId);
        }

        public Dictionary<long, bool> GetStagesAndHaveTransactionsMap(long organisation, long projectId)
        {
            return unitOfWork.Transactions.GetStagesAndHaveTransactionsMap(organisation, projectId);
        }

        /// <summary>
        /// Validates the destination first, then requires every selected transaction to be in WIP
        /// before anything changes, so one non-WIP item stops the whole transfer with a
        /// ValidationException.
        /// </summary>
        public void TransferWip(long organisationId, List<long> transactionIds, long destinationProjectId, long destinationStageId)
        {
            Project destinationProject = unitOfWork.Projects.GetById(organisationId, destinationProjectId, false, false, false);
            var destinationStage = unitOfWork.Stages.GetById(organisationId, destinationStageId);
            // The checks run in this order, so a missing project is reported before a missing
            // stage, and the stage must belong to that same project.
            if (destinationProject == null)
            {
                throw new ValidationException("Invalid destination project");
            }
            if (destinationProject.OrganisationId != organisationId)
            {
                throw new ValidationException("Destination project does not belong to same organisation");
            }
            if (destinationStage == null)
            {
                throw new ValidationException("Invalid destination stage");
            }
            if (destinationStage.ProjectId != destinationProject.Id)
            {
                throw new ValidationException("Selected stage does not belong to selected project");
            }
            List<Transaction> transactions = unitOfWork.Transactions.GetMultipleById(organisationId, transactionIds,
                true, false);
            List<Transaction> transactionsToMigrate = new List<Transaction>();

            Project sourceProject = null;

            // The source project is taken from the first loaded transaction only; the audit treats
            // every moved item as coming from that project.
            if (transactions.Count > 0)
            {
                var sourceProjectId = transactions.FirstOrDefault().ProjectId;
                sourceProject = unitOfWork.Projects.GetById(sourceProjectId);
            }

            // List.ForEach stops at the first lambda that throws, and no transaction has been
            // updated or task created yet at that point.
            transactions.ForEach(eachTransaction =>
            {
                if (eachTransaction.StatusId != WellKnownData.WIPStatus.Id)
                {
                    throw new ValidationException("Cannot transfer the transaction not in WIP state.");
                }

                // Items already on the destination stage are left out, so repeating a transfer
                // with the same selection moves nothing.
                if (eachTransaction.StageId != destinationStageId)
                {
                    // On stages that allow only their own rates, the transaction's rate must have
                    // a variation on the transaction date whose StageId is the destination stage.
                    // Zeros go in for the staff, contact, role and employment category filters, as
                    // the inline notes label them.
                    if (destinationStage.SpecificRatesOnly)
                    {
                        var staffRateVariationForDestinationProject = unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, eachTransaction.RateId, eachTransaction.Date.Date, 0 /*staffId*/, destinationStageId, 0 /*contactId*/, 0 /*roleId*/, 0 /*employmentCategoryId*/);

                        if (staffRateVariationForDestinationProject == null || staffRateVariationForDestinationProject.StageId != destinationStageId)
                        {
                            throw new ValidationException("Cannot transfer the transaction because stage specific rate does not exists.");
                        }
                    }
                    transactionsToMigrate.Add(eachTransaction);
                }
            });

            // With nothing to move, no tasks are created, nothing is saved and no audit entry is
            // written.
            if (transactionsToMigrate.Count() == 0)
            {
                return;
            }

            // Runs before the updates so that every task the moved items need already exists and
            // has been saved.
            var transactionAndNewTaskMap = EnsureTasksOnDestinationProject(organisationId, destinationProject, destinationStage, transactionsToMigrate);

            transactionsToMigrate.ForEach(eachTransaction =>
            {
                // Project and ProjectId, and Stage and StageId, are set together so that each
                // navigation matches its key; OfficeId follows the destination project.
                unitOfWork.Transactions.Update(organisationId, eachTransaction.Id, false, transactionToUpdate =>
                {
                    transactionToUpdate.Project = destinationProject;
                    transactionToUpdate.ProjectId = destinationProject.Id;
                    transactionToUpdate.OfficeId = destinationProject.OfficeId;
                    transactionToUpdate.Stage = destinationStage;
                    transactionToUpdate.StageId = destinationStage.Id;

                    // A fresh GUID is made per moved transaction and assigned as GroupId only for
                    // the three listed type ids.
                    string newTransactionGuid = Guid.NewGuid().ToString();

                    if (transactionToUpdate.TransactionTypeId == 100 || transactionToUpdate.TransactionTypeId == 200 || transactionToUpdate.TransactionTypeId == 300)
                    {
                        transactionToUpdate.GroupId = newTransactionGuid;
                    }

                    //Update status for unearned income.
                    if (destinationStage.FeeTypeId == WellKnownData.FeeTypeUnearnedIncome.Id)
                    {
                        // Unearned-income stages take the item out of WIP straight away as written
                        // off, with write-off details set through the repository with null
                        // details.
                        transactionToUpdate.StatusId = WellKnownData.WrittenOffStatus.Id;
                        unitOfWork.Transactions.SetTransactionWriteOffDetails(transactionToUpdate, null);
                    }

                    //Update status for disbursements/recoverables
                    if (destinationStage.StatusTypeId == WellKnownData.CompletedItemStatusType.Id || destinationStage.StatusTypeId == WellKnownData.FixedFeeItemStatusType.Id)
                    {
                        // Both status checks can apply; either one marks the item written off, and
                        // meeting both repeats the same change.
                        transactionToUpdate.StatusId = WellKnownData.WrittenOffStatus.Id;
                        unitOfWork.Transactions.SetTransactionWriteOffDetails(transactionToUpdate, null);
                    }

                    // Only items that had a task are remapped. The map from
                    // EnsureTasksOnDestinationProject is keyed by the originally loaded
                    // transaction object, not by the instance passed to this callback.
                    if (transactionToUpdate.Task != null)
                    {
                        transactionToUpdate.Task = transactionAndNewTaskMap[eachTransaction];
                        transactionToUpdate.TaskId = transactionToUpdate.Task.Id;
                    }
                }, true, true, null);
            });
            // One save covers all moved transactions, and the audit entries follow it.
            unitOfWork.SaveChanges();


            this.AuditLogWipTransfer(organisationId, transactionsToMigrate.Count, sourceProject, destinationProject, destinationStage);
        }

        /// <summary>
        /// Runs the repository update, with no field changes, on every transaction of the staff
        /// member dated from fromDate on. Failures are logged with the transaction id and skipped,
        /// and a failed item does not count towards the batch.
        /// </summary>
        public void RecalculateStaffTransactions(long organisationId, long staffId, int fromDateInt)
        {
            DateTime fromDate = fromDateInt.IntToDate();
            int counter = 0;
            // Passes null for the user name and the staff id for the other key, with
            // DateTime.MaxValue as an open upper bound.
            List<Transaction> transactions = unitOfWork.Transactions.GetDateRangedByUserNameOrStaffId(fromDate, DateTime.MaxValue, organisationId, null, staffId).ToList();

            TraceLogger.LogTrace(string.Format("Start - RecalculateStaffTransactions for organisation id -> {0} staff Id -> {1} ", organisationId, staffId));

            transactions.ForEach(eachTransaction =>
            {
                try
                {
                    // The callback changes nothing; the effect comes from Update itself, called
                    // with its first flag true and the two after the callback false.
                    unitOfWork.Transactions.Update(organisationId, eachTransaction.Id, true, transactionToUpdate =>
                    {
                    }, false, false, null);

                    // The count first reaches 500 after the 500th successful item, so the save
                    // happens on the 501st and covers 501 updates. The counter then restarts at 1,
                    // and each later save covers 500. Reset follows each intermediate save.
                    if (counter == 500)
                    {
                        unitOfWork.SaveChanges();
                        unitOfWork.Reset();
                        counter = 0;
                    }
                    counter++;
                }
                catch (Exception ex)
                {
                    TraceLogger.LogError("Error - RecalculateStaffTransactions for organisation id "
                        + string.Format(" -> {0} staff Id -> {1} -> Tx id -> {2}. ", organisationId, staffId, eachTransaction.Id) 
                        + "Error -> " + ex.Message + " + Stacktrace -> " + ex.StackTrace);
                }
               
            });

            TraceLogger.LogTrace("Complete - RecalculateStaffTransactions for "
                + string.Format("organisation id -> {0} staff Id -> {1} ", organisationId, staffId));
            // Saves whatever the last partial batch left pending.
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Same batching and error handling as RecalculateStaffTransactions, over every transaction
        /// of the organisation from fromDate on.
        /// </summary>
        public void RecalculateTransactions(long organisationId, int fromDateInt)
        {
            DateTime fromDate = fromDateInt.IntToDate();
            var transactions = unitOfWork.Transactions.GetAllByOrganisationId(organisationId, fromDate, DateTime.MaxValue);
            int counter = 0;

            TraceLogger.LogTrace("Start - RecalculateTransactions for "
                 + string.Format("organisation id -> {0}", organisationId));

            transactions.ToList().ForEach(eachTransaction =>
            {
                try
                {
                    unitOfWork.Transactions.Update(organisationId, eachTransaction.Id, true, transactionToUpdate =>
                    {
                    }, false, false, null);

                    if (counter == 500)
                    {
                        unitOfWork.SaveChanges();
                        unitOfWork.Reset();
                        counter = 0;
                    }
                    counter++;
                }
                catch (Exception ex)
                {
                    TraceLogger.LogError("Error - RecalculateTransactions for organisation id "
                        + string.Format(" -> {0} Tx id -> {1}. ", organisationId, eachTransaction.Id)
                        + "Error -> " + ex.Message + " + Stacktrace -> " + ex.StackTrace);
                }
                
            });

            TraceLogger.LogTrace("Complete - RecalculateTransactions for "
               + string.Format("organisation id -> {0}", organisationId));
            unitOfWork.SaveChanges();
        }
        
        #endregion

        #region Private helpers

        /// <summary>
        /// Writes nothing when the source project could not be loaded. A move within one project
        /// writes a single entry naming the destination stage. A move across projects writes the
        /// same message to both projects, so each project's history shows it.
        /// </summary>
        private void AuditLogWipTransfer(long organisationId, int countOfTransferredTransactions, Project sourceProject, Project destinationProject, Stage destinationStage)
        {
            if (sourceProject != null)
            {
                // Holds the acting user's full name, stored with each audit entry below.
                string destinationProjectBarLink = userIdentityService.GetUserFullName(unitOfWork.CurrentUser.UserName);
                string auditMessage;

                if (sourceProject.Id == destinationProject.Id)
                {

                    auditMessage = string.Format(Strings.XYZTransactionsTransferredToABCStage, countOfTransferredTransactions, destinationStage.Name);
                    table.ProjectAudits.Add(organisationId, sourceProject.Id, unitOfWork.CurrentUser.UserName, destinationProjectBarLink, auditMessage);
                    return;
                }

                auditMessage = string.Format(Strings.XYZTransactionsTransferredFromProjectABCToPQRProjectSTUStage, countOfTransferredTransactions, sourceProject.Name, destinationProject.Name, destinationStage.Name);

                table.ProjectAudits.Add(organisationId, sourceProject.Id, unitOfWork.CurrentUser.UserName, destinationProjectBarLink, auditMessage);
                table.ProjectAudits.Add(organisationId, destinationProject.Id, unitOfWork.CurrentUser.UserName, destinationProjectBarLink, auditMessage);
            }
        }

        /// <summary>
        /// Maps each transaction that has a task to a task of the same name on the destination
        /// stage, creating one where none exists. Names match case-insensitively, first among the
        /// stage's tasks and then among tasks created earlier in this call. Items from tasks named
        /// "Design" and "design" therefore share one new task.
        /// </summary>
        private Dictionary<Transaction, Task> EnsureTasksOnDestinationProject(long organisationId, Project destinationProject, Stage destinationStage, List<Transaction> transactionsToTransfer)
        {
            var transactionAndNewTaskMap = new Dictionary<Transaction, Task>();
            List<Task> unSavedTask = new List<Task>();

            transactionsToTransfer.ForEach(eachTransaction =>
            {
                // Items without a task get no map entry, and TransferWip skips the task remap for
                // them.
                var existingTask = eachTransaction.Task;
                if (existingTask == null)
                {
                    return;
                }

                string existingTaskName = existingTask.Name;

                Task destinationTask = destinationStage.Tasks.Where(eachTask => eachTask.Name.ToLower() == (existingTaskName.ToLower())).FirstOrDefault();

                if (destinationTask == null)
                {
                    destinationTask = unSavedTask.Where(eachTask => eachTask.Name.ToLower() == (existingTaskName.ToLower())).FirstOrDefault();
                }

                if (destinationTask == null)
                {
                    destinationTask = unitOfWork.Tasks.Create( organisationId, destinationStage, newTask =>
                                                                                                    {
                                                                                                        newTask.Name = eachTransaction.Task.Name;
                                                                                                        newTask.StageId = destinationStage.Id;
                                                                                                        newTask.ProjectId = destinationProject.Id;
                                                                                                        newTask.OfficeId = destinationProject.OfficeId;
                                                                                                    }
                                                             );

                    // A new task goes after the stage's task with the highest Sort. The
                    // pre-increment also raises that last task's own Position, for example from 4
                    // to 5, and the new task gets the same 5.
                    if (destinationStage.Tasks.Any())
                    {
                        Task lastTask = destinationStage.Tasks.OrderBy(eachTask => eachTask.Sort).LastOrDefault();

                        destinationTask.Sort = lastTask.Sort + 1;
                        destinationTask.Position = destinationTask.Position = ++lastTask.Position;
                    }
                    else
                    {
                        // On a stage with no tasks, the new task takes the stage's Sort plus 1 and
                        // Position 1.
                        destinationTask.Sort = destinationStage.Sort + 1;
                        destinationTask.Position = 1;
                    }

                    unSavedTask.Add(destinationTask);
                   
                }
                transactionAndNewTaskMap.Add(eachTransaction, destinationTask);
            });

            // One save covers all created tasks; positions across the project's work breakdown are
            // recomputed only if something was created.
            unitOfWork.SaveChanges();
            if (unSavedTask.Count > 0)
            {
                unitOfWork.WorkBreakdown.UpdatePositions(organisationId, destinationProject.Id, destinationProject.EnablePhases);
            }
            return transactionAndNewTaskMap;
        }

        /// <summary>
        /// Points one transaction at a destination-stage task named exactly like its source task,
        /// with case-sensitive matching, unlike EnsureTasksOnDestinationProject. A new task gets
        /// only a Sort and is saved at once, so its Id can be copied onto the transaction.
        /// </summary>
        private void SetDestinationTaskForTx(long organisationId, Stage destinationStage, Project destinationProject, Transaction txToMigrate)
        {
            // A transaction with no TaskId, or whose task does not load, is left unchanged.
            Task sourceTask = null != txToMigrate.TaskId ? unitOfWork.Tasks.GetById(organisationId, txToMigrate.TaskId.Value) : null;
            if (null == sourceTask) return;

            var destinationTask = destinationStage.Tasks.Where(eachTask => eachTask.Name == sourceTask.Name).FirstOrDefault();

            if (null == destinationTask)
            {
                Task newTask = unitOfWork.Tasks.Create( organisationId, destinationStage, lambdaNewTask =>
                                                                            {
                                                                                lambdaNewTask.Name = sourceTask.Name;
                                                                                lambdaNewTask.StageId = destinationStage.Id;
                                                                                lambdaNewTask.ProjectId = destinationProject.Id;
                                                                                lambdaNewTask.OfficeId = destinationProject.OfficeId;
                                                                            }
                                                    );

                if (destinationStage.Tasks.Any())
                {
                    Task lastStage = destinationStage.Tasks.OrderBy( eachTask => eachTask.Sort ).LastOrDefault();
                    newTask.Sort = lastStage.Sort + 1;
                }
                else
                {
                    newTask.Sort = destinationStage.Sort + 1;
                }

                unitOfWork.SaveChanges();
                destinationTask = newTask;
            }

            txToMigrate.TaskId = destinationTask.Id;
            txToMigrate.Task = destinationTask;
        }

        /// <summary>
        /// Decides the kind of note edit, where blank means null, empty or whitespace. Blank to
        /// text is Add, text to other text is Update and text to blank is Delete. Equal values and
        /// blank to blank are NoChange, so "" to "  " gives NoChange.
        /// </summary>
        private UpdateAction DetectNoteEditAction(string oldValue, string newValue)
        {
            if (string.Compare(oldValue, newValue) == 0)
            {
                return UpdateAction.NoChange;
            }

            if (string.IsNullOrWhiteSpace(oldValue))
            {
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    return UpdateAction.Add;
                }

                return UpdateAction.NoChange;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(newValue))
                {
                    return UpdateAction.Update;
                }

                return UpdateAction.Delete;
            }
        }

        /// <summary>
        /// Turns the edit kind into a formatted time-note audit message, or an empty string for
        /// NoChange. The format arguments are {0} the literal 1, {1} the date, {2} the staff name,
        /// {3} the rate name and {4} the units.
        /// </summary>
        private string GetAuditMsgForTime(UpdateAction action, string transactionDate, string staffName, string rateName, decimal units)
        {
            string auditMessage = string.Empty;
            switch (action)
            {
                case UpdateAction.Add:
                    auditMessage = Strings.AuditNewTransactionNote;
                    break;
                case UpdateAction.Update:
                    auditMessage = Strings.AuditUpdateTransactionNote;
                    break;
                case UpdateAction.Delete:
                    auditMessage = Strings.AuditDeleteTransactionNote;
                    break;
                case UpdateAction.NoChange:
                default:
                    auditMessage = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(auditMessage))
                return string.Format(auditMessage, 1, transactionDate, staffName, rateName, units);
            else
                return string.Empty;
        }

        /// <summary>
        /// Office-expense version of GetAuditMsgForTime without a staff name: {0} is 1, {1} the
        /// date, {2} the rate name and {3} the units.
        /// </summary>
        private string GetAuditMsgForOfficeExpense(UpdateAction action, string transcationDate, string rateName, decimal units)
        {
            string auditMessage = string.Empty;
            switch (action)
            {
                case UpdateAction.Add:
                    auditMessage = Strings.AuditNewOfficeExpenseNote;
                    break;
                case UpdateAction.Update:
                    auditMessage = Strings.AuditEditOfficeExpenseNote;
                    break;
                case UpdateAction.Delete:
                    auditMessage = Strings.AuditDeleteOfficeExpenseNote;
                    break;
                case UpdateAction.NoChange:
                default:
                    auditMessage = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(auditMessage))
                return string.Format(auditMessage, 1, transcationDate, rateName, units);
            else
                return string.Empty;
        }

        /// <summary>
        /// Imports each transaction with its office taken from its project and copied to
        /// StaffOfficeId. Any exception for one item, including one from the project lookup, drops
        /// that item without a report while the rest continue. A single save at the end persists
        /// what was created.
        /// </summary>
        public void ImportTransactions(long organisationId, List<Transaction> transactionsToImport)
        {
            transactionsToImport.ForEach(eachTransaction =>
            {
                try
                {
                    eachTransaction.OfficeId = unitOfWork.Projects.GetByIdFast(organisationId, eachTransaction.ProjectId).OfficeId;
                    eachTransaction.StaffOfficeId = eachTransaction.OfficeId;
                    // Set on every pass; this method does not restore the earlier value
                    // afterwards.
                    unitOfWork.SuppressAPITasks = true;
                    unitOfWork.Transactions.CreateForImport(organisationId, eachTransaction);
                }
                catch (Exception)
                {

                }
            });
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Creates one unearned-income transaction per qualifying stage, dated transactionDate, for
        /// the stage's UnearnedIncome amount, saving after each stage. The caller's
        /// SuppressAPITasks setting is remembered and put back after the final save.
        /// </summary>
        public void CreateUnearnedIncomeTransaction(long organisationId, DateTime transactionDate)
        {
            bool bSuppressAPITasks = unitOfWork.SuppressAPITasks;
            unitOfWork.SuppressAPITasks = true;
            int counter = 0;

            IList<Stage> allUnearnedIncomeStages = unitOfWork.Stages.GetForUnearnedIncomeTransaction(organisationId);

            foreach(var unearnedIncomeStage in allUnearnedIncomeStages)
            {
                // UnearnedIncome is read with .Value, so a stage returned here without an amount
                // throws InvalidOperationException.
                unitOfWork.Transactions.CreateUnearnedIncomeTransaction(organisationId, unearnedIncomeStage.ProjectId, unearnedIncomeStage.Id, transactionDate, unearnedIncomeStage.UnearnedIncome.Value);
                unitOfWork.SaveChanges();
                counter = counter + 1;

                // From the fiftieth stage on, the unit of work is reset after each stage, and
                // suppression is set again right after every Reset so later creations stay
                // suppressed.
                if (counter >= 50)
                {
                    unitOfWork.Reset();
                    unitOfWork.SuppressAPITasks = true;
                }
            }

            //Updating Entry effective date
            unitOfWork.Organisations.UpdateEEVTransactionDate(organisationId, transactionDate);
            // Saves the organisation's updated date before the suppression flag goes back to the
            // caller's value.
            unitOfWork.SaveChanges();
            unitOfWork.SuppressAPITasks = bSuppressAPITasks;
        }

        public TransactionDTO GetLastTimeTransactionForStaff(long orgId, TransactionsCriteria criteria)
        {
            return unitOfWork.Transactions.GetLastTimeTransactionForStaff(orgId, criteria);
        }

        #endregion
    }
}
