using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// All calls are scoped by organisation; results never span organisations.
    /// </summary>
    public interface ITransactionService
    {
        /// <summary>
        /// Maps each stage of the project to whether it has any transactions.
        /// </summary>
        Dictionary<long, bool> GetStagesAndHaveTransactionsMap(long organisation, long projectId);
        Dictionary<long, int> GetStageTransactionCountByProjectId(long organisationId, long projectId);
        Dictionary<long, int> GetTasksTransactionCountByProjectId(long organisationId, long projectId);

        int CountByTaskId(long organisationId, long taskId);
        /// <summary>
        /// Counts transactions across all listed task ids; an empty list should give zero.
        /// </summary>
        int CountByTaskIds(long organisationId, List<long> taskIds);

        TransactionStatistics GetTransactionStatisticsByProjectId(long organisationId, long projectId);
        TransactionStatistics GetTransactionStatisticsByStageId(long organisationId, long stageId);


        IPagingList<Transaction> GetPaged(long organisationId, TransactionsCriteria criteria);
        /// <summary>
        /// DTO variant for lighter listings; the bulk export variant serves exports.
        /// </summary>
        IPagingList<TransactionDTO> GetPagedDto(long organisationId, TransactionsCriteria criteria);
        IPagingList<TransactionDTO> GetPagedBulkExport(long organisationId, TransactionsCriteria criteria);

        IList<Transaction> GetTransactionsByOrganisationId(long organisationId, DateTime fromDate, DateTime toDate);
        /// <summary>
        /// Overload without organisation id; the organisation comes from the criteria.
        /// </summary>
        IList<TransactionEntry> GetTransactions(TransactionsCriteria criteria); 
        IList<Transaction> GetTransactions(long organisationId, TransactionsCriteria criteria);

        // Approve only research date is so long since there are quite a few scenarios where transactions cannot be approved
        // The research is requried to return the reason for failure of transaction approval
        List<ValidationResult<Transaction>> ForceApprove(long organisationId, List<Transaction> transactionsToForceApprove);

        /// <summary>
        /// Every bulk action returns one validation result per transaction so partial failures can
        /// be reported.
        /// </summary>
        List<ValidationResult<Transaction>> WriteOff(long organisationId, List<Transaction> transactionsToWriteOff, TransactionWriteOffDetails transactionWriteOffDetails);
        List<ValidationResult<Transaction>> UndoWriteOff(long organisationId, List<Transaction> transactionsToUndoWriteoffs);
        List<ValidationResult<Transaction>> Query(long organisationId, List<Transaction> transactionsToQuery, string message);
        List<ValidationResult<Transaction>> Lock(long organisationId, List<Transaction> transactionsToLock, string message);
        int GetCountByOrganisationId(long organisationId);
        Transaction GetById(long organisationId, long id);
        List<Transaction> GetMultipleById(long organisationId, List<long> transactionIds);
        void UpdateNote(long organisationId, long transactionId, string note);
        IList<Transaction> GetByProjectId(long organisationId, long projectId);
        Transaction Delete(long organisationId, long id);

        List<TransactionNote> GetTransactionHistory(long organisationId, long transactionId);

        /// <summary>
        /// Null project or stage ids widen the search to the whole organisation.
        /// </summary>
        IList<Transaction> GetWip(long organisationId, long? projectId, long? stageId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// This is due to business logic constraints that you can only edit Wip in certain conditions
        /// but you need to return all WIP in the UI 
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        IList<Transaction> GetAllTransactionStatusWIPByProjectId(long organisationId, long projectId);

        IList<Transaction> GetWrittenOff(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
        IList<Transaction> GetTime(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
        IList<Transaction> GetTimeByStaffId(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);
        IList<Transaction> GetApproved(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// The endMonth argument comes before firstMonth; swapping them gives a wrong range.
        /// </summary>
        decimal GetUtilisationPercentByStaffId(long organisationId, long staffId, DateTime endMonth, DateTime firstMonth);
        IList<Transaction> GetTimeByReportsTo(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Moves WIP to the destination project and stage; the stage should belong to that project.
        /// </summary>
        void TransferWip(long organisationId, List<long> transactionIds, long destinationProjectId, long destinationStageId);
        /// <summary>
        /// Recalculates one staff member's transactions from an int date key onwards.
        /// </summary>
        void RecalculateStaffTransactions(long organisationId, long staffId, int fromDateInt);

        /// <summary>
        /// Organisation-wide form of the staff recalculation, starting from fromDateInt.
        /// </summary>
        void RecalculateTransactions(long organisationId, int fromDateInt);
        /// <summary>
        /// Imports a batch of existing transactions into the organisation.
        /// </summary>
        void ImportTransactions(long organisationId, List<Transaction> transactionsToImport);

        /// <summary>
        /// Null staff or reports-to ids leave that filter off.
        /// </summary>
        IList<TransactionHoursSummary> GetHoursSummary(long organisationId, long? staffId, long? reportsToId, DateTime fromDate, DateTime toDate);
        IList<TransactionProjectUtilisationSummary> GetProjectUtilisationSummary(long organisationId, long? projectId, long? staffId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Transactions for Tx.LastApproved.AddYears(-1).AddMonths(1)) == item.FirstOfMonth select new { AccountID = Stage.Project.Account.Number ?? Stage.Project.Account.AccountID },
        /// Grouped by Account ID/Number)
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns>  </returns>
        IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReport(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Used for Memory Diag Report
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="contactId"></param>
        /// <returns>A flatten list of all transactions for projects that are related to a particular account contact</returns>
        IList<TransactionEntryInvoiceVsChargable> GetTransactionsInvoiceVsChargable(long organisationId,
                                                                                    DateTime fromDate,
                                                                                    DateTime toDate,
                                                                                    long? contactId = null);

        /// <summary>
        /// A null staffId covers all staff in the organisation.
        /// </summary>
        IList<DashboardUtilisation> GetDashboardUtilisation(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// Same twelve-month revenue report, limited to projects run by the given manager and
        /// grouped by month.
        /// </summary>
        IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportByProjectManagerGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate);

        IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate);

        /// <summary>
        /// This is called only after the initial uploading of transactions 
        /// Create Unearned Income Transactions based on processed transactions in ace 
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="transactionDate"></param>
        void CreateUnearnedIncomeTransaction(long organisationId, DateTime transactionDate);
        /// <summary>
        /// Null when no WIP falls in range; null dates leave that end of the range open.
        /// </summary>
        decimal? GetWIPValueTotal(long orgId, long stageId, DateTime? fromDate, DateTime? endDate);
        /// <summary>
        /// Returns the first and last WIP transactions of a stage, which bound its date span.
        /// </summary>
        IList<Transaction> GetFirstLastWip(long orgId, long stageId);
        /// <summary>
        /// Criteria choose the staff member; returns their most recent time entry.
        /// </summary>
        TransactionDTO GetLastTimeTransactionForStaff(long orgId, TransactionsCriteria criteria);
    }
}
