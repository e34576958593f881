/*
 * Builds one page of pre-billing balance rows for a project within an organisation. Transactions
 * of a single type on stages that are neither lost nor complete are optionally narrowed by a
 * search, then grouped per invoice stage and stage into one row whose balance is the sum of their
 * revenue. An optional status filter, then ordering, shape the rows before they are paged.
 */
using System;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
	public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
	{
		public IPagingList<BalanceTransactionDTO> GetPagedBalanceTransactionsForPreBilling(long organisationId, PreBillCriteria criteria)
		{
			// Only transactions whose type id equals this value are read.
			var balanceTransactionType = 700;
			var transactions = ReadQuery<Transaction>().Where(
				x => x.OrganisationId == organisationId
					     && x.ProjectId == criteria.ProjectId
					     && x.TransactionTypeId == balanceTransactionType
					     && x.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Lost && x.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Complete)
				 ;

			// A null or empty search leaves the set unfiltered; otherwise a row matches on either
			// stage name or invoice number.
			if (!string.IsNullOrEmpty(criteria.Search))
			{
				transactions = transactions.Where(
					x => x.Stage.Name.Contains(criteria.Search)
							 || x.InvoiceNumber.Contains(criteria.Search));

			}

			// Descriptive fields come from the first row of each group; for example, rows with
			// revenue 500 and -200 give BalanceRemaining 300.
			var transactionDto = transactions
				.Select(t => new {
					t.InvoiceStageId,
					t.StageId,
					StageName = t.Stage.Name,
					t.InvoiceId,
					t.InvoiceDate,
					t.InvoiceNumber,
					InvoiceStageNetInvoiceExTax = t.InvoiceStage.NetInvoiceTotalExTax,
					InvoiceStageRevenueTotalExTax = t.InvoiceStage.RevenueTotalExTax,
					RevenueTotalExTax = t.RevenueTotalExTax
				}).GroupBy(grp => new { grp.InvoiceStageId, grp.StageId })
				.Select(s => new BalanceTransactionDTO {
					InvoiceStageId = s.Key.InvoiceStageId,
					StageId = s.Key.StageId,
					StageName = s.Select(r => r.StageName).FirstOrDefault(),
					InvoiceId = s.Select(r => r.InvoiceId).FirstOrDefault(),
					InvoiceDate = s.Select(r => r.InvoiceDate).FirstOrDefault(),
					InvoiceNumber = s.Select(r => r.InvoiceNumber).FirstOrDefault(),
					InvoiceStageNetInvoiceTotalExTax = s.Select(r => r.InvoiceStageNetInvoiceExTax).FirstOrDefault(),
					InvoiceStageRevenueTotalExTax = s.Select(r => r.InvoiceStageRevenueTotalExTax).FirstOrDefault(),
					BalanceRemaining = s.Sum(r => r.RevenueTotalExTax),
				});

			// Null or any other status keeps every group, including zero or negative balances.
			if (criteria.SelectedPreBillStatusId != null)
				if (criteria.SelectedPreBillStatusId == (long)PreBillCriteria.PreBillStatus.ShowWithBalanceRemaining)
				{
					transactionDto = transactionDto.Where(g => g.BalanceRemaining > 0);
				}

			// The fixed order keeps page contents consistent, with InvoiceStageId breaking ties
			// between equal invoice dates.
			transactionDto = transactionDto.OrderBy(g => g.InvoiceDate).ThenBy(g => g.InvoiceStageId);
			return transactionDto.ToPagingList(criteria, true);
		}
	}
}
