/*
 * Declares the data-access contract for transactions and the records derived from them. Most
 * members take an organisationId first, which scopes each read or change to one organisation; the
 * rest work only from ids, entities, criteria or queries. Reads come back in four shapes:
 * dictionaries keyed by long id, paged lists, plain lists, or IQueryable queries that can be
 * composed further. Changes take either whole Transaction or TransactionEntry objects or callbacks
 * typed Action<Transaction>. Many list queries pair nullable project, stage or staff ids with a
 * required date range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Abstract;

namespace Bralario.Data.Abstract
{
	public interface ITransactionRepository
	{
		/// <summary>
		/// Keyed by stage id, with one bool per stage; dictionary keys are unique, so each stage
		/// appears at most once for the given project.
		/// </summary>
		Dictionary<long, bool> GetStagesAndHaveTransactionsMap(long organisationId, long projectId);
		/// <summary>
		/// Counts are keyed by task id here and by stage id on the next member, both within one
		/// project.
		/// </summary>
		Dictionary<long, int> GetTasksTransactionCountByProjectId(long organisationId, long projectId);
		Dictionary<long, int> GetStagesTransactionCountByProjectId(long organisationId, long projectId);
		/// <summary>
		/// Takes the same criteria as GetPagedDto but pages full Transaction entities instead of
		/// TransactionDTO objects.
		/// </summary>
		IPagingList<Transaction> GetPaged(long organisationId, TransactionsCriteria criteria);
		IPagingList<TransactionDTO> GetPagedDto(long organisationId, TransactionsCriteria criteria);
		int GetCountByOrganisationId(long organisationId);
		/// <summary>
		/// Items are typed by the ITransactionCostValue interface, not by a concrete class.
		/// </summary>
		List<ITransactionCostValue> GetCostValueByProjectId(long organisationId, long projectId);
		
		TransactionProjectStatistics GetStatisticsByProjectId(long organisationId, long projectId);
		/// <summary>
		/// Scoped by organisationId, unlike FindById and GetEntity further down, which take only an
		/// id.
		/// </summary>
		Transaction GetById(long organisationId, long id);
		/// <summary>
		/// Both include flags are optional and default to false.
		/// </summary>
		List<Transaction> GetMultipleById(long organisationId, List<long> ids, bool includeStage = false, bool includeStaffContact = false);
		/// <summary>
		/// The three create entry points differ in input: migration and plain Create take an
		/// Action&lt;Transaction&gt; callback, while import takes a ready Transaction.
		/// </summary>
		Transaction CreateForMigration(long organisationId, Action<Transaction> onCreated);
		Transaction CreateForImport(long organisationId, Transaction transaction);
		Transaction Create(long organisationId, Action<Transaction> onCreated);
		/// <summary>
		/// skipEditValidation must always be passed, while skipStatusValidation and
		/// skipLockDateValidation default to false and origTranasction defaults to null; the
		/// overload further down takes a Transaction and a date instead of an id and a callback.
		/// </summary>
		Transaction Update(long organisationId, long id, bool skipEditValidation, Action<Transaction> onUpdating, bool skipStatusValidation = false, bool skipLockDateValidation= false, Transaction origTranasction = null);
		void Delete(long organisationId, long id);
		/// <summary>
		/// Takes a staff id and a nullable fromDate; it is a separate member from
		/// QueueCostRecalculation below, which takes no staff id and a required date.
		/// </summary>
		void QueueCostReCalculation(long organisationId, long staffId, DateTime? fromDate);
		void QueueCostRecalculation(long organisationId, DateTime fromDate);
		int CountByStaffId(long organisationId, long staffId);
		int CountByTaskId(long organisationId, long taskId);
		/// <summary>
		/// Takes a list of task ids and returns a single int, not a count per task.
		/// </summary>
		int CountByTaskIds(long organisationId, List<long> taskIds);
		int CountByStageId(long organisationId, long stageId);
		int CountByInvoicedTaskId(long organisationId, long taskId);
		/// <summary>
		/// Lock, Query and Decline carry a message string, while Approve and ForceApprove take only
		/// the id.
		/// </summary>
		void Lock(long organisationId, long id, string message);
		/// <summary>
		/// This void overload is told apart from the IQueryable Query(criteria) member by its
		/// parameters alone.
		/// </summary>
		void Query(long organisationId, long id, string message);
		void Approve(long organisationId, long id);
		void Decline(long organisationId, long id, string message);
		void ForceApprove(long organisationId, long id);
		/// <summary>
		/// The write-off details are optional and default to null.
		/// </summary>
		void WriteOff(long organisationId, long id, TransactionWriteOffDetails transactionWriteOffDetails = null);
		void UndoWriteOff(long organisationId, long id);
		void ReturnToWipFromInvoice(long organisationId, Transaction transaction);
		/// <summary>
		/// Answers for a single day, whereas LockDate returns a DateTime itself.
		/// </summary>
		bool IsDayLocked(long organisationId, DateTime day);
		DateTime LockDate(long organisationId);
		void Recalculate(long organisationId, long id);
		/// <summary>
		/// A null staffId leaves the staff filter unset in the signature; the date range is
		/// required.
		/// </summary>
		IList<TransactionForTimesheetSummary> GetTimesheetsByDateRange(long organisationId, DateTime fromDate, DateTime toDate, long? staffId);
		/// <summary>
		/// projectId and stageId are nullable, while fromDate and toDate are always required.
		/// </summary>
		IList<Transaction> GetWip(long organisationId, long? projectId, long? stageId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetWrittenOff(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetWipForStaff(long organisationId, long staffId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetWrittenOffForStaff(long organisationId, long staffId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetTime(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
		/// <summary>
		/// Takes timesheet ids as strings and returns a list of strings.
		/// </summary>
		List<string> GetRemovedTimesheetIds(long organisationId, List<string> timesheetIds);
		IList<Transaction> GetTimeByStaffId(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetApproved(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
		/// <summary>
		/// skip and take express paging as an offset and a count, not as a page number.
		/// </summary>
		IList<HistoryTimesheet> History(long organisationId, long staffId, int skip, int take);
		IList<Transaction> GetAllByOrganisationId(long organisationId, DateTime fromDate, DateTime toDate);
		IList<TransactionHoursSummary> GetHoursSummary(long organisationId, long? staffId, long? reportsToId, DateTime fromDate, DateTime toDate);
		IList<TransactionProjectUtilisationSummary> GetProjectUtilisationSummary(long organisationId, long? projectId, long? staffId, DateTime fromDate, DateTime toDate);
		/// <summary>
		/// Add and UpdateOrRemove work on TransactionEntry objects rather than on Transaction
		/// entities.
		/// </summary>
		Transaction Add(TransactionEntry transaction);
		void UpdateOrRemove(TransactionEntry transaction);
		/// <summary>
		/// Parameter order differs from most members here: the two dates come first and
		/// organistionId third, so positional callers must follow this order.
		/// </summary>
		IList<Transaction> GetDateRangedByUserNameOrStaffId(DateTime fromDate, DateTime toDate, long organistionId, string userName, long? staffId);
		IList<Transaction> GetAllByProjectId(long organisationId, long projectId);
		/// <summary>
		/// Takes a Transaction and a date where the other Update takes an id and a callback.
		/// </summary>
		Transaction Update(long organisationId, Transaction transaction, DateTime date);
		void AddTime(Transaction transaction);
		Transaction FindById(long transactionId);
		IEnumerable<Transaction> GetAllByGroupIds(long organisationId, IList<string> groupIds);
		IPagingList<TransactionEntry> GetPagedOfficeTransactions(long organisationId, FilterCriteria criteria);
		/// <summary>
		/// Both total calculations return void and take the Transaction to work on; the invoice
		/// variant also takes invoiceUnits as a decimal.
		/// </summary>
		void CalculateTotal(long organisationId, Transaction transaction, DateTime date, long rateVariationId);
		void CalculateInvoiceTotal(long organisationId, Transaction transaction, DateTime date, long invoideRateVariationId, decimal invoiceUnits);
		IEnumerable<Transaction> GetAllForExcludingFromInvoice(long invoiceId, IList<long> linkedTransactionIds);
		/// <summary>
		/// updateTotals defaults to false; the revenue and net invoice values are passed as
		/// decimals.
		/// </summary>
		Transaction UpsertBalanceTransaction(long organisationId, long invoiceId, long invoiceStageId, decimal revenueValue, decimal netInvoiceValue, DateTime transactionDate, bool updateTotals = false);
		void Transfer(TransactionUpdate update);
		/// <summary>
		/// Batch forms that act on a list of transaction ids with no organisationId.
		/// </summary>
		void UndoWriteOffItems(IList<long> transactionIds);
		void WriteOffItems(IList<long> transactionIds);
		void RemoveEntity(long id);
		Transaction GetEntity(long id);
		/// <summary>
		/// Returns IQueryable&lt;Transaction&gt;, which matches Select's parameter type, so the two
		/// chain as Select(Query(criteria)) to yield IQueryable&lt;TransactionEntry&gt;.
		/// </summary>
		IQueryable<Transaction> Query(TransactionsCriteria criteria);
		IQueryable<TransactionEntry> Select(IQueryable<Transaction> query);
		IList<Transaction> GetAllByStageId(long organisationId, long stageId);
		IList<Transaction> GetAllByTaskId(long organisationId, long taskId);
		/// <summary>
		/// Both dates and onlyIncludeWip are nullable.
		/// </summary>
		IList<Transaction> GetAvailableTransactionsForInvoicing(long organisationId, long projectId, long invoiceId, DateTime? fromDate, DateTime? toDate, bool? onlyIncludeWip);
		IList<Transaction> GetInvoiceTransactions(long organisationId, long invoiceId);
		IList<Transaction> GetTimeByReportsTo(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetAllByProjectIdList(long organisationId, List<long> projectIds);
		IList<Transaction> GetAllByBillItemId(long organisationId, long billItemId);
		/// <summary>
		/// This and the three write-off and status-description setters below return void and take
		/// the Transaction to act on.
		/// </summary>
		void SetTransactionCanChange(Transaction transaction);
		IList<Transaction> GetExpensesForConnectExport(long organisationId, DateTime fromDate);
		IList<Transaction> GetExpensesForConnectExportExtraIncludes(long organisationId, DateTime fromDate);
		void setTransactionStatusDescription(Transaction transaction);
		/// <summary>
		/// writeOffDetails is optional and defaults to null.
		/// </summary>
		void SetTransactionWriteOffDetails(Transaction transaction, TransactionWriteOffDetails writeOffDetails = null);
		void ResetTransactionWriteOffDetails(Transaction transaction);
		IList<AgedWipSummary> GetAgedWipSummaries(long organisationId, List<long> projectIds);
		IList<Transaction> GetAllWIPByProjectId(long organisationId, long projectId);
		IList<Transaction> GetAllTransactionStatusWIPByProjectId(long organisationId, long projectId);
		IList<Transaction> GetAllWIPByProjectIdList(long organisationId, List<long> projectIds);
		IList<Transaction> GetAllForExport(long organisationId, DateTime fromDate, DateTime toDate);
		IList<DateTime> GetAllTransactionDatesForOrganisation(long organisationId);

		bool HasTransactionForOvertime(long organisationId, long overtimerRateId);

		IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReport(long organisationId, long? projectId, DateTime fromDate, DateTime toDate);
		IList<TransactionEntryInvoiceVsChargable> GetTransactionsInvoiceVsChargable(long organisationId, DateTime fromDate, DateTime toDate, long? managerId);
		List<DashboardUtilisation> GetStaffUtilisationSummary(long organisationId, long? staffId, DateTime fromDate, DateTime toDate);
		IList<Transaction> GetWipForRate(long organisationId, long? projectId, long? stageId, long rateId, DateTime fromDate, DateTime toDate);
		IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportByProjectManagerGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate);
		IList<TransactionEntryRevenueLast12Months> GetApprovedForLast12MonthRevenueReportGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate);
		/// <summary>
		/// Keyed by long id, with one BillTotalUnitTransaction per key, for the bill ids passed in.
		/// </summary>
		Dictionary<long, BillTotalUnitTransaction> GetBillTotalUnitTransactionForMigration(long organisationId, List<long> billIds);
		void UpdateOfficeId(long organisationId, long projectId, long officeId);
		/// <summary>
		/// The current date is passed in by the caller rather than taken as a parameterless
		/// default.
		/// </summary>
		List<StageValueTotal> GetStageTransactionTotalsExlcudingNonAgedWip(long organisationId, long projectId, DateTime currentDate);
		/// <summary>
		/// Both bounds are nullable and the total is a nullable decimal.
		/// </summary>
		decimal? GetWIPValueTotal(long orgId, long stageId, DateTime? from, DateTime? end);
		/// <summary>
		/// Takes no arguments at all, so it is not scoped to an organisation.
		/// </summary>
		int GetNewWrittenOffTransactionsWithoutWriteOffDetails();
		Transaction CreateUnearnedIncomeTransaction(long organisationId, long projectId, long stageId, DateTime transactionDate, decimal value);
		IList<Transaction> GetBalanceTransactionsByInvoiceAndStageId(long organisationId, long invoiceId, long stageId);
		IPagingList<BalanceTransactionDTO> GetPagedBalanceTransactionsForPreBilling(long organisationId, PreBillCriteria criteria);
		IList<Transaction> GetFirstLastWip(long orgId, long stageId);
		/// <summary>
		/// Argument order is invoiceStage, value, organisationId, then statusId as long and
		/// transactionTypeId as int, so it differs from most members here.
		/// </summary>
		void AddWipTransaction(InvoiceStage invoiceStage, decimal value, long organisationId, long statusId, int transactionTypeId, DateTime transactionDate);
		/// <summary>
		/// Returns a single TransactionDTO, selected by the criteria given.
		/// </summary>
		TransactionDTO GetLastTimeTransactionForStaff(long orgId, TransactionsCriteria criteria);
		IList<OfficeExpenseSummary> GetOfficeExpenseSummaryByTaskId(long organisationId, long taskId);
	}
}
