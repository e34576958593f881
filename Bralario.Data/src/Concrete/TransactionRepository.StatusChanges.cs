/*
 * Repository methods that read transactions for reports and counts, move single transactions
 * between workflow statuses, and read or enforce the organisation's transaction lock date. The
 * status methods load a transaction with GetById, check its current StatusId against the states it
 * may leave, set the new status, and then call calculateCharge followed by
 * setTransactionStatusDescription. Lock, Query, Decline, WriteOff and UndoWriteOff also create a
 * TransactionNote holding the previous and new status. Recalculation is not done here: the Queue
 * methods post API tasks through the unit of work to run after save.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Sums standard and actual cost per calendar month for one organisation, counting only
        /// Billed, CompleteAndWrittenOff, FinalTransactionForProject and Approved transactions
        /// dated inside the inclusive fromDate..toDate range and not on the project named
        /// "Internal". A month with no matching transactions produces no row, so callers get fewer
        /// than twelve rows rather than zero-filled months.
        /// </summary>
        public IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate)
        {
            // The grouping and sums run in SQL Server. ToList ends the database query, and the
            // second Select then builds the model in memory, where the nullable Key from DateAdd
            // is unwrapped with .Value.
            return this.ReadQuery<Transaction>()
                .Where(x => x.OrganisationId == organisationId && x.Date >= fromDate && x.Date <= toDate && x.Project.Name != "Internal" && (x.StatusId == WellKnownConstants.TransactionStatus.Billed || x.StatusId == WellKnownConstants.TransactionStatus.CompleteAndWrittenOff || x.StatusId == WellKnownConstants.TransactionStatus.FinalTransactionForProject || x.StatusId == WellKnownConstants.TransactionStatus.Approved))
                .GroupBy(grp => SqlFunctions.DateAdd("month", SqlFunctions.DateDiff("month", DateTime.MinValue, grp.Date), DateTime.MinValue))
                .Select(eachTx => new
                {
                    Id = 0,

                    Date = eachTx.Key,
                    StandardCostTotal = eachTx.Sum(t => t.StandardCostTotal),
                    ActualCostTotal = eachTx.Sum(t => t.ActualCostTotal),
                    ProjectId = 0,
                    StatusId = 0,
                    CreatedDate = DateTime.MinValue
                }).ToList().Select((eachTx) => new TransactionEntryRevenueLast12Months()
                {
                    Id = eachTx.Id,

                    Date = eachTx.Date.Value,
                    StandardCostTotal = eachTx.StandardCostTotal,
                    ActualCostTotal = eachTx.ActualCostTotal,
                    ProjectId = eachTx.ProjectId,
                    CreatedDate = eachTx.CreatedDate,
                    StatusId = eachTx.StatusId
                }).OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList();
        }

        /// <summary>
        /// Returns an organisation's transactions in the inclusive date range, newest Date first
        /// and then newest CreatedDate, with Task, Project, Stage and both Status navigations
        /// loaded. If both userName and staffId are given, both filters apply together.
        /// </summary>
        public IList<Transaction> GetDateRangedByUserNameOrStaffId(DateTime fromDate, DateTime toDate, long organistionId, string userName, long? staffId)
        {
            // The organisation and date filter is applied before every optional filter, so neither
            // optional filter can widen the result beyond this organisation.
            var transactionQuery = this.ReadQuery<Transaction>().Where(x => x.OrganisationId == organistionId && x.Date >= fromDate && x.Date <= toDate);
            transactionQuery = transactionQuery
                .Include(x => x.Task)
                .Include(x => x.Project)
                .Include(x => x.Project.Status)
                .Include(x => x.Stage)
                .Include(x => x.Stage.Status);
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // The contact ids are materialised first so the list can be sent as an IN list. A
                // user name that matches no contact leaves the list empty, which makes the query
                // return no transactions.
                var staffIds = this.ReadQuery<Contact>().Where(x => x.UserName == userName).Select(x => x.Id).ToList();
                //If same user has more than one role.
                transactionQuery = transactionQuery.Where(x => staffIds.Any(id => id == x.StaffId));
            }

            if (staffId.HasValue)
            {
                transactionQuery = transactionQuery.Where(x => x.StaffId == staffId);
            }

            var transactions = transactionQuery.OrderByDescending(t => t.Date).ThenByDescending(t => t.CreatedDate).ToList(); //AsNoTracking has issues with using discriminated types w Lists.

            // Each loaded entity is passed to SetTransactionCanChange before it is returned, so
            // callers receive transactions that have already been through it.
            transactions.ForEach(t => this.SetTransactionCanChange(t));

            return transactions;
        }

        private void queueProjectReCalculationAfterSave(long organisationId, long projectId)
        {
            // Delegates to the unit of work, which owns the queue of project financial
            // recalculations.
            unitOfWork.QueueProjectFinancialsReCalculation(organisationId, projectId);
        }

        /// <summary>
        /// Queues a server-side cost recalculation for one staff member's transactions, posted on
        /// the Data job queue after the unit of work saves.
        /// </summary>
        public void QueueCostReCalculation(long organisationId, long staffId, DateTime? fromDate)
        {
            // The organisation is used only for its Slug in the route. The result is dereferenced
            // directly, so the organisation must exist.
            var organisation = unitOfWork.Organisations.GetById(organisationId);
            // When fromDate is null, the query string carries the fixed value 19010101 rather than
            // omitting the parameter.
            int fromDateInt = fromDate == null ? 19010101 : fromDate.Value.DateToInt();
            unitOfWork.PostApiTaskAfterSave($"Api/v2/Organisation/{organisation.Slug}/Transactions/RecalculateStaffTransactions?staffId={staffId}&fromDateInt={fromDateInt}", null, WellKnownConstants.JobQueueType.Data);
        }

        /// <summary>
        /// Same as QueueCostReCalculation but for every transaction in the organisation, and the
        /// start date is required.
        /// </summary>
        public void QueueCostRecalculation(long organisationId, DateTime fromDate)
        {
            var organisation = unitOfWork.Organisations.GetById(organisationId);
            int fromDateInt = fromDate.DateToInt();
            unitOfWork.PostApiTaskAfterSave($"Api/v2/Organisation/{organisation.Slug}/Transactions/RecalculateTransactions?fromDateInt={fromDateInt}", null, WellKnownConstants.JobQueueType.Data);
        }

        public int CountByStaffId(long organisationId, long staffId)
        {
            // Each Count method here runs a COUNT query in the database, always limited to the
            // given organisation.
            return this.Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.StaffId == staffId).Count();
        }

        public int CountByTaskId(long organisationId, long taskId)
        {
            return this.Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaskId == taskId).Count();
        }

        public int CountByTaskIds(long organisationId, List<long> taskIds)
        {
            // Transactions with no TaskId are excluded before the cast to long. An empty taskIds
            // list gives 0.
            return this.Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaskId != null && taskIds.Contains((long)t.TaskId)).Count();
        }

        public int CountByInvoicedTaskId(long organisationId, long taskId)
        {
            // Only Billed and FinalTransactionForProject count as invoiced here.
            return this.Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.TaskId == taskId && (t.StatusId == WellKnownConstants.TransactionStatus.Billed || t.StatusId == WellKnownConstants.TransactionStatus.FinalTransactionForProject)).Count();
        }

        public int CountByStageId(long organisationId, long stageId)
        {
            return this.Context.Transactions.AsQueryable().Where(t => t.OrganisationId == organisationId && t.StageId == stageId).Count();
        }

        /// <summary>
        /// Moves an Approved transaction to Complete and records message in a note. A missing
        /// transaction, or any other status, leaves everything unchanged without an error.
        /// </summary>
        public void Lock(long organisationId, long id, string message)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                // The status is captured before it is changed so the note can record both sides of
                // the transition.
                var originalStatusId = transaction.StatusId;
                var originalStatus = transaction.Status;

                if (transaction.StatusId == WellKnownConstants.TransactionStatus.Approved)
                {
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Complete;
                    // Charges are recalculated only after StatusId has been changed, and the
                    // status description is refreshed after the charge on every transition in this
                    // file.
                    calculateCharge(transaction);
                    setTransactionStatusDescription(transaction);
                    unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
                    {
                        transactionNote.Comment = message;
                        transactionNote.FromStatus = originalStatus;
                        transactionNote.FromStatusId = originalStatusId;
                        transactionNote.ToStatus = transaction.Status;
                        transactionNote.ToStatusId = transaction.StatusId;
                        transactionNote.TransactionId = transaction.Id;
                        transactionNote.Transaction = transaction;
                    });
                }
            }
        }

        /// <summary>
        /// Sends an Approved or Complete transaction back as Queried, clears the approver and
        /// approval date, and logs message in a note. Other statuses are ignored.
        /// </summary>
        public void Query(long organisationId, long id, string message)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                var originalStatusId = transaction.StatusId;
                var originalStatus = transaction.Status;
                if (transaction.StatusId == WellKnownConstants.TransactionStatus.Approved || transaction.StatusId == WellKnownConstants.TransactionStatus.Complete)
                {
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Queried;
                    calculateCharge(transaction);
                    setTransactionStatusDescription(transaction);
                    transaction.ApprovedBy = "";
                    transaction.ApprovedDate = null;

                    unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
                    {
                        transactionNote.Comment = message;
                        transactionNote.FromStatus = originalStatus;
                        transactionNote.FromStatusId = originalStatusId;
                        transactionNote.ToStatus = transaction.Status;
                        transactionNote.ToStatusId = transaction.StatusId;
                        transactionNote.TransactionId = transaction.Id;
                        transactionNote.Transaction = transaction;
                    });
                }
            }
        }

        /// <summary>
        /// Approves a transaction from New, Rejected, Edited, ReadyForApproval, Queried or
        /// Complete, stamping the current user and the date part of the user's local now. Unlike
        /// Decline, it writes no note, and an already Approved transaction is left untouched.
        /// </summary>
        public void Approve(long organisationId, long id)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                if (transaction.StatusId == WellKnownConstants.TransactionStatus.New || transaction.StatusId == WellKnownConstants.TransactionStatus.Rejected || transaction.StatusId == WellKnownConstants.TransactionStatus.Edited || transaction.StatusId == WellKnownConstants.TransactionStatus.ReadyForApproval || transaction.StatusId == WellKnownConstants.TransactionStatus.Queried || transaction.StatusId == WellKnownConstants.TransactionStatus.Complete)
                {
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Approved;
                    calculateCharge(transaction);
                    setTransactionStatusDescription(transaction);
                    transaction.ApprovedBy = unitOfWork.CurrentUser.UserName;
                    transaction.ApprovedDate = unitOfWork.CurrentUser.UserNow.Date;
                }
            }
        }

        /// <summary>
        /// Rejects a transaction from Approved, ReadyForApproval, Edited, Queried or Complete,
        /// clearing approval details and logging message. New transactions cannot be declined.
        /// </summary>
        public void Decline(long organisationId, long id, string message)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                var originalStatusId = transaction.StatusId;
                var originalStatus = transaction.Status;

                if (transaction.StatusId == WellKnownConstants.TransactionStatus.Approved || transaction.StatusId == WellKnownConstants.TransactionStatus.ReadyForApproval || transaction.StatusId == WellKnownConstants.TransactionStatus.Edited || transaction.StatusId == WellKnownConstants.TransactionStatus.Queried || transaction.StatusId == WellKnownConstants.TransactionStatus.Complete)
                {
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Rejected;
                    calculateCharge(transaction);
                    setTransactionStatusDescription(transaction);
                    transaction.ApprovedBy = "";
                    transaction.ApprovedDate = null;
                    unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
                    {
                        transactionNote.Comment = message;
                        transactionNote.FromStatus = originalStatus;
                        transactionNote.FromStatusId = originalStatusId;
                        transactionNote.ToStatus = transaction.Status;
                        transactionNote.ToStatusId = transaction.StatusId;
                        transactionNote.TransactionId = transaction.Id;
                        transactionNote.Transaction = transaction;
                    });
                }
            }
        }

        /// <summary>
        /// Accepts a narrower set of starting states than Approve: Queried and Complete are
        /// excluded. It also marks the approval with the localised ForceApproved note.
        /// </summary>
        public void ForceApprove(long organisationId, long id)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                if (transaction.StatusId == WellKnownConstants.TransactionStatus.New || transaction.StatusId == WellKnownConstants.TransactionStatus.Rejected || transaction.StatusId == WellKnownConstants.TransactionStatus.Edited || transaction.StatusId == WellKnownConstants.TransactionStatus.ReadyForApproval)
                {
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Approved;
                    calculateCharge(transaction);
                    setTransactionStatusDescription(transaction);
                    transaction.ApprovedBy = unitOfWork.CurrentUser.UserName;
                    transaction.ApprovedDate = unitOfWork.CurrentUser.UserNow.Date;
                    transaction.ApprovalNote = Strings.ForceApproved;
                }
            }
        }

        /// <summary>
        /// Writes off an Approved transaction. Unlike the other transitions, any other status
        /// throws a ValidationException, while a missing transaction is still ignored. A null
        /// transactionWriteOffDetails is allowed and leaves the note's comment empty.
        /// </summary>
        public void WriteOff(long organisationId, long id, TransactionWriteOffDetails transactionWriteOffDetails = null)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                var originalStatusId = transaction.StatusId;
                var originalStatus = transaction.Status;

                if (transaction.StatusId != WellKnownConstants.TransactionStatus.Approved)
                {
                    throw new ValidationException(Strings.OnlyWIPTransactionsCanBeWrittenOff);
                }

                transaction.StatusId = WellKnownConstants.TransactionStatus.CompleteAndWrittenOff;
                // Write-off details are applied before calculateCharge so the charge is computed
                // with them in place.
                SetTransactionWriteOffDetails(transaction, transactionWriteOffDetails);
                calculateCharge(transaction);
                setTransactionStatusDescription(transaction);
                unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
                {
                    transactionNote.Comment = transactionWriteOffDetails == null ? string.Empty : transactionWriteOffDetails.ReasonMessage;
                    transactionNote.FromStatus = originalStatus;
                    transactionNote.FromStatusId = originalStatusId;
                    transactionNote.ToStatus = transaction.Status;
                    transactionNote.ToStatusId = transaction.StatusId;
                    transactionNote.TransactionId = transaction.Id;
                    transactionNote.Transaction = transaction;
                });
            }
        }

        /// <summary>
        /// Reverses a write-off back to Approved, clears the write-off details and logs a note with
        /// an empty comment. Transactions in any other status are ignored.
        /// </summary>
        public void UndoWriteOff(long organisationId, long id)
        {
            Transaction transaction = GetById(organisationId, id);

            if (transaction != null)
            {
                if (transaction.StatusId == WellKnownConstants.TransactionStatus.CompleteAndWrittenOff)
                {
                    var originalStatusId = transaction.StatusId;
                    var originalStatus = transaction.Status;

                    // validateProjectStatus runs before any field is changed, so if it throws, the
                    // transaction is still unmodified.
                    validateProjectStatus(transaction, false, false);
                    transaction.StatusId = WellKnownConstants.TransactionStatus.Approved;
                    calculateCharge(transaction);

                    setTransactionStatusDescription(transaction);

                    ResetTransactionWriteOffDetails(transaction);
                    unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
                    {
                        transactionNote.Comment = "";
                        transactionNote.FromStatus = originalStatus;
                        transactionNote.FromStatusId = originalStatusId;
                        transactionNote.ToStatus = transaction.Status;
                        transactionNote.ToStatusId = transaction.StatusId;
                        transactionNote.TransactionId = transaction.Id;
                        transactionNote.Transaction = transaction;
                    });
                }
            }
        }

        /// <summary>
        /// Detaches a transaction from an invoice that is being removed. It takes the entity
        /// itself, not an id, so the caller must supply it with Stage and Stage.Status loaded for
        /// billed transactions.
        /// </summary>
        public void ReturnToWipFromInvoice(long organisationId, Transaction transaction)
        {
            if (transaction != null)
            {
                // Write-off type transactions are deleted from the context instead of being
                // returned to work in progress.
                if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.WriteOff)
                {
                    //Write offs are linked to a different invoice, but have different way of storage. delete them when invoice removal is called
                    //As expense is not linked to transaction and is associated with an invoice, it'll be deleted along with the invoice
                    db.Transactions.Remove(transaction);
                    return;
                }

                // Only Billed and FinalTransactionForProject transactions are unwound. Other
                // statuses pass through unchanged.
                if (transaction.StatusId == WellKnownConstants.TransactionStatus.Billed || transaction.StatusId == WellKnownConstants.TransactionStatus.FinalTransactionForProject)
                {
                    transaction.Invoice = null;
                    transaction.InvoiceId = null;
                    transaction.InvoiceStageId = null;
                    transaction.InvoiceStage = null;

                    // If the stage is closed, the transaction cannot go back to WIP, so it becomes
                    // written off with a negative markup equal to its value. For example,
                    // ValueTotal 250 gives RevenueMarkupExTax -250. InvoiceDate is kept in this
                    // branch.
                    if (transaction.Stage.Status.IsClosedType)
                    {
                        transaction.StatusId = WellKnownConstants.TransactionStatus.CompleteAndWrittenOff;
                        transaction.RevenueMarkupExTax = decimal.MinusOne * transaction.ValueTotal;
                        SetTransactionWriteOffDetails(transaction, null);
                    }
                    else
                    {
                        // If the stage is open, the transaction returns to Approved with zero
                        // markup and no invoice date.
                        transaction.StatusId = WellKnownConstants.TransactionStatus.Approved;
                        transaction.RevenueMarkupExTax = 0M;

                        transaction.InvoiceDate = null;
                    }

                    // Every invoice-derived figure is reset before calculateCharge runs.
                    // ProRataRatio returns to 1 rather than 0, so a recalculated charge is not
                    // scaled.
                    transaction.InvoiceTotalExTax = 0M;
                    transaction.InvoiceValueTotal = 0M;
                    transaction.InvoiceValue = 0M;
                    transaction.InvoiceNumber = "";
                    transaction.InvoiceOriginalValue = 0M;
                    transaction.InvoiceOriginalValueTotal = 0M;
                    transaction.InvoiceLocked = false;
                    transaction.InvoiceRateValue = 0M;
                    transaction.InvoiceUnits = 0M;
                    transaction.RevenueExTax = 0M;
                    transaction.RevenueTotalExTax = 0M;
                    transaction.InvoiceMarkup = 0M;
                    transaction.NetInvoiceExTax = 0M;
                    transaction.NetInvoiceTotalExTax = 0M;
                    transaction.ProRataRatio = 1M;

                    calculateCharge(transaction);

                    setTransactionStatusDescription(transaction);
                }
            }
        }

        public void UpdateFinancialControls()
        {
        }

        public void UpdateRate()
        {
        }

        /// <summary>
        /// A day is locked when it falls on or before the lock date's day. With a lock date of 31
        /// January, 31 January returns true and 1 February returns false. With no lock date set,
        /// nothing is locked. The configuration is dereferenced directly, so it must exist.
        /// </summary>
        public bool IsDayLocked(long organisationId, DateTime day)
        {
            var organisationConfig = unitOfWork.Organisations.GetConfigurationById(organisationId);

            if (organisationConfig.TransactionLockDate.HasValue)
            {
                if (organisationConfig.TransactionLockDate.Value.Date >= day.Date)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Falls back in order: the configured lock date as stored (including any time part), then
        /// the organisation's creation date, then DateTime.MinValue if the organisation is not
        /// found.
        /// </summary>
        public DateTime LockDate(long organisationId)
        {
            var organisationConfig = unitOfWork.Organisations.GetConfigurationById(organisationId);

            if (organisationConfig.TransactionLockDate.HasValue)
            {
                return organisationConfig.TransactionLockDate.Value;
            }

            var organisation = unitOfWork.Organisations.GetById(organisationId);

            if (organisation != null)
            {
                return organisation.CreatedDate;
            }

            return DateTime.MinValue;
        }

        public bool HasTransactionForOvertime(long organisationId, long overtimerRateId)
        {
            // Any translates to an existence check, so the database stops at the first transaction
            // that uses this overtime rate.
            return db.Transactions.Where(eachTransaction => eachTransaction.OrganisationId == organisationId && eachTransaction.OvertimeId == overtimerRateId).Any();
        }

        /// <summary>
        /// Throws for statuses that must not be edited. A written-off transaction stays editable
        /// when it belongs to an office project or to a stage whose fee type is WriteOff. This
        /// check reads Project and Stage, so both must be loaded.
        /// </summary>
        private void validateCanEdit(Transaction transaction)
        {
            if (transaction.StatusId == WellKnownConstants.TransactionStatus.Complete ||//All invoiced status (billed, pre-billed, final) are complete
                transaction.StatusId == WellKnownConstants.TransactionStatus.Billed ||
                transaction.StatusId == WellKnownConstants.TransactionStatus.FinalTransactionForProject ||
                transaction.StatusId == WellKnownConstants.TransactionStatus.ReadyForApproval ||
                transaction.StatusId == WellKnownConstants.TransactionStatus.Edited ||
                (transaction.StatusId == WellKnownConstants.TransactionStatus.CompleteAndWrittenOff && !transaction.Project.IsOfficeProject && transaction.Stage.FeeTypeId != WellKnownConstants.FeeType.WriteOff))
            {
                throw new ValidationException(string.Format("This transaction has a status of '{0}' and cannot be modified", transaction.Status));
            }
        }

        /// <summary>
        /// Rejects a transaction whose Date is on or before the organisation's lock date. The lock
        /// date is cut to its date part, but transaction.Date is compared as stored, so a midnight
        /// transaction on the lock day is rejected.
        /// </summary>
        private void validateSystemSettings(Transaction transaction)
        {
            var org = unitOfWork.Organisations.GetConfigurationById(transaction.OrganisationId);
            if (org.TransactionLockDate.HasValue)
            {
                if (org.TransactionLockDate.Value.Date >= transaction.Date)
                {
                    throw new ValidationException(Strings.TransactionsBeforeAndOnTheXYZAreLocked.FormatString(org.TransactionLockDate.Value.Date.ToShortDateString()));
                }
            }
        }
    }
}
