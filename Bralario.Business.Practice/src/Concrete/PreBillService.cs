/*
 * Assigns work-in-progress (WIP) transactions to an invoice stage of a pre-bill, and estimates how
 * much WIP a pre-bill balance would cover. AutoAssignWipToPreBill loads the invoice, the stage and
 * the stage's balance transactions. It selects WIP by date or by id, then gives each item bill and
 * net values, either as a pro-rata split of the balance totals or by a bill/net ratio. It then
 * updates each transaction through the unit of work, upserts one offsetting balance per month-end
 * and saves once. GetApproximateWipValues walks the stage's WIP oldest first against a balance to
 * give low and high bounds.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
	public class PreBillService : IPreBillService
	{
		/// <summary>
		/// Shared by all methods; AutoAssignWipToPreBill stages its updates and upserts here and
		/// commits them with a single SaveChanges.
		/// </summary>
		private readonly IDatabaseUnitOfWork _unitOfWork;

		private readonly IProrataCalculatorService _prorataCalculatorService;

		private ITransactionChargeCalculator _transactionChargeCalculator;

		public PreBillService(IDatabaseUnitOfWork unitOfWork, IProrataCalculatorService prorataCalculatorService, ITransactionChargeCalculator transactionChargeCalculator)
		{
			_unitOfWork = unitOfWork;
			_prorataCalculatorService = prorataCalculatorService;
			_transactionChargeCalculator = transactionChargeCalculator;
		}

		public IPagingList<BalanceTransactionDTO> GetPagedBalanceTransactionsForPreBilling(long organisationId, PreBillCriteria criteria)
		{
			return _unitOfWork.Transactions.GetPagedBalanceTransactionsForPreBilling(organisationId, criteria);
		}

		public void AutoAssignWipToPreBill(long organisationId, long invoiceId, long invoiceStageId, int assignWipOption, DateTime? wipStartDate, DateTime? wipEndDate, int markupOption, List<long> wipTransactionIds)
		{
			// Lookups are scoped by organisation; a missing invoice or stage throws before any
			// transaction is touched.
			var invoice = _unitOfWork.Invoices.GetById(organisationId, invoiceId);

			if (invoice == null)
			{
				throw new ValidationException(string.Format("Invoice id: {0} not found", invoiceId));
			}

			var invoiceStage = invoice.InvoiceStages.Where(s => s.Id == invoiceStageId).FirstOrDefault();

			if (invoiceStage == null)
			{
				throw new ValidationException(string.Format("Invoice stage id: {0} not found", invoiceStageId));
			}

			// Transaction lookups use the stage's StageId, while invoiceStageId (the invoice stage
			// row) is what gets written onto transactions.
			var balanceTransactions = _unitOfWork.Transactions.GetBalanceTransactionsByInvoiceAndStageId(organisationId, invoiceId, invoiceStage.StageId);

			// Only used by the ratio path further down; lines flagged PreBillOffset are skipped
			// when picking it.
			var balanceTransaction = balanceTransactions.Where(t => !t.PreBillOffset).FirstOrDefault();

			var totalBillValue = 0.0m;
			var totalNetValue = 0.0m;

			// With no balance transactions both totals stay zero, so the pro-rata path splits zero
			// across the WIP.
			if (balanceTransactions.Count > 0)
			{
				//set totals
				totalBillValue = balanceTransactions.Sum(t => t.RevenueTotalExTax);
				totalNetValue = balanceTransactions.Sum(t => t.NetInvoiceTotalExTax);
			}

			var wipTransactions = new List<Transaction>();

			// All spans DateTime.MinValue to MaxValue; DateRange uses the given dates, and a null
			// date becomes DateTime.MinValue. Any other option loads the explicit ids. Either way
			// the items are ordered by date, then creation date.
			if (assignWipOption == (int)WipAssignmentOption.All || assignWipOption == (int)WipAssignmentOption.DateRange)
			{
				var start = assignWipOption == (int)WipAssignmentOption.All ? DateTime.MinValue : wipStartDate.GetValueOrDefault();
				var end = assignWipOption == (int)WipAssignmentOption.All ? DateTime.MaxValue : wipEndDate.GetValueOrDefault();

				wipTransactions = _unitOfWork.Transactions.GetWip(organisationId, null, invoiceStage.StageId, start, end)
					.OrderBy(t => t.Date).ThenBy(t => t.CreatedDate).ToList();
			}
			else
			{
				wipTransactions = _unitOfWork.Transactions.GetMultipleById(organisationId, wipTransactionIds)
					.OrderBy(x => x.Date).ThenBy(x => x.CreatedDate).ToList();
			}

			var wipTransactionsToUpdate = new List<Transaction>();

			if (wipTransactions.Count > 0)
			{
				// These three markup options take the pro-rata path; any other value applies the
				// single bill/net ratio.
				if (markupOption == (int)MarkupOption.DoNotApply || markupOption == (int)MarkupOption.RevenueAllocation || markupOption == (int)MarkupOption.CostAllocation)
				{
					#region ProRataAllocation
					var proRataLines = new List<ProrataLine>();

					var proRataNetLines = new List<ProrataLine>();

					//generate pro-rata lines for bill total and net total
					wipTransactions.ForEach(a =>
					{
						proRataLines.Add(new ProrataLine(a.Id, a.Description, a.ValueTotal));
						proRataNetLines.Add(new ProrataLine(a.Id, a.Description, a.ValueTotal));
					});

					//calculate prorata value for Bill total
					proRataLines = _prorataCalculatorService.Process(proRataLines, totalBillValue, false);

					//calculate for Net Invoice total
					proRataNetLines = _prorataCalculatorService.Process(proRataNetLines, totalNetValue, false);

					// Each pro-rata line is matched back by id. The net share fills the draft and
					// net fields, the bill share fills the invoice and revenue fields.
					// ProRataRatio is net share over own value: ValueTotal 200 with net share 150
					// gives 0.75, and a zero ValueTotal gives 0.
					foreach (var proRata in proRataLines)
					{
						var proRataNetLine = proRataNetLines.Where(t => t.Id == proRata.Id).FirstOrDefault();
						var wipTransaction = wipTransactions.Where(t => t.Id == proRata.Id).FirstOrDefault();

						if (wipTransaction != null)
						{
							wipTransaction.DraftInvoiceTotalExTax = proRataNetLine.Result;
							wipTransaction.DraftInvoiceValueTotal = proRataNetLine.Result;

							wipTransaction.NetInvoiceTotalExTax = proRataNetLine.Result;

							wipTransaction.InvoiceValueTotal = proRata.Result;
							wipTransaction.InvoiceTotalExTax = wipTransaction.InvoiceValueTotal;
							wipTransaction.RevenueTotalExTax = wipTransaction.InvoiceTotalExTax;

							wipTransaction.ProRataRatio = wipTransaction.ValueTotal == 0 ? 0 : proRataNetLine.Result / wipTransaction.ValueTotal;

							wipTransactionsToUpdate.Add(wipTransaction);
						}
					}
					#endregion
				}
				else
				{
					#region Standard Bill/Net Ratio Applied
					// Stays 0 when no non-offset balance transaction exists, making every invoice
					// value zero. Example: revenue 1200 over net 1000 gives 1.2, so WIP of 500 is
					// billed at 600 while net stays 500.
					var avgMarkUp = 0.0m;

					//Get the ratio of bill total/net total from Balance transaction
					if(balanceTransaction != null)
					{
						avgMarkUp = balanceTransaction.RevenueTotalExTax / balanceTransaction.NetInvoiceTotalExTax;
					}

					foreach (var transaction in wipTransactions)
					{
						transaction.DraftInvoiceTotalExTax = transaction.ValueTotal;
						transaction.DraftInvoiceValueTotal = transaction.ValueTotal;

						transaction.NetInvoiceTotalExTax = transaction.ValueTotal;

						transaction.InvoiceValueTotal = transaction.ValueTotal * avgMarkUp;
						transaction.InvoiceTotalExTax = transaction.InvoiceValueTotal;
						transaction.RevenueTotalExTax = transaction.InvoiceTotalExTax;

						transaction.ProRataRatio = 1;

						wipTransactionsToUpdate.Add(transaction);
					}
					#endregion
				}

				var updatedWipTransactionsToUpdate = new List<Transaction>();

				// Update applies the callback to the stored transaction, linking it to the invoice
				// and stage and copying in the values computed above.
				foreach (var transaction in wipTransactionsToUpdate)
				{
					var updatedTran = _unitOfWork.Transactions.Update(organisationId, transaction.Id, true, updatedTran =>
					{
						updatedTran.InvoiceId = invoiceId;
						updatedTran.InvoiceStageId = invoiceStageId;
						updatedTran.DraftInvoiceDate = invoice.Date;
						updatedTran.DraftInvoiceNumber = invoice.InvoiceNumber;

						updatedTran.DraftInvoiceLocked = false;

						// Quantity-rate items start at one unit, others keep their own units. The
						// rate lookup may then replace the units and set the rate value.
						updatedTran.DraftInvoiceUnits = (transaction.Rate.TypeId == (int)RateType.Quantity) ? 1 : transaction.Units;
						updatedTran.DraftInvoiceValue = transaction.Value;
						updatedTran.DraftInvoiceValueTotal = transaction.DraftInvoiceValueTotal;
						updatedTran.DraftInvoiceTotalExTax = transaction.DraftInvoiceTotalExTax;

						var rateCalc = _unitOfWork.Rates.CalculateUnitsAndUnitValue(organisationId, invoice.ProjectId, invoiceStage.StageId, updatedTran.InvoiceRateId, updatedTran.Date, transaction.NetInvoiceTotalExTax, updatedTran.DraftInvoiceUnits);

						if (rateCalc != null)
						{
							updatedTran.InvoiceRateVariationId = rateCalc.Rate.RateVariationId;
							updatedTran.DraftInvoiceUnits = rateCalc.Units;
							updatedTran.DraftInvoiceRateValue = rateCalc.UnitValue;
						}

						// Invoice fields mirror the draft fields and must follow the rate lookup
						// so they pick up its units and rate value.
						updatedTran.DraftInvoiceOriginalValue = updatedTran.DraftInvoiceValue;
						updatedTran.DraftInvoiceOriginalValueTotal = updatedTran.DraftInvoiceValueTotal;
						updatedTran.InvoiceCharge = updatedTran.DraftInvoiceCharge;
						updatedTran.InvoiceLocked = updatedTran.DraftInvoiceLocked;
						updatedTran.InvoiceMarkup = updatedTran.DraftInvoiceMarkup;
						updatedTran.InvoiceOriginalValue = updatedTran.DraftInvoiceOriginalValue;
						updatedTran.InvoiceOriginalValueTotal = updatedTran.DraftInvoiceOriginalValueTotal;
						updatedTran.InvoiceRateValue = updatedTran.DraftInvoiceRateValue;

						updatedTran.InvoiceTotalExTax = transaction.InvoiceTotalExTax;
						updatedTran.InvoiceUnits = updatedTran.DraftInvoiceUnits;
						updatedTran.InvoiceValueTotal = transaction.InvoiceValueTotal;

						updatedTran.RevenueTotalExTax = updatedTran.InvoiceTotalExTax;

						updatedTran.NetInvoiceTotalExTax = transaction.NetInvoiceTotalExTax;
						// Per-unit values are totals divided by units, rounded to 2 places away
						// from zero (net 100 over 3 units gives 33.33). Zero units gives 0 instead
						// of dividing.
						updatedTran.NetInvoiceExTax = updatedTran.InvoiceUnits == 0 ? 0 : Math.Round(transaction.NetInvoiceTotalExTax / updatedTran.InvoiceUnits, 2, MidpointRounding.AwayFromZero);

						updatedTran.InvoiceValue = updatedTran.InvoiceUnits == 0 ? 0 : Math.Round(transaction.InvoiceValueTotal / updatedTran.InvoiceUnits, 2, MidpointRounding.AwayFromZero);
						updatedTran.RevenueExTax = updatedTran.InvoiceValue;

						updatedTran.InvoiceDate = invoice.Date;
						updatedTran.DraftInvoiceDate = invoice.Date;
						updatedTran.InvoiceNumber = invoice.InvoiceNumber;
						updatedTran.DraftInvoiceNumber = invoice.InvoiceNumber;

						updatedTran.StatusId = (long)TransactionStatusType.Preinvoiced;

						updatedTran.ProRataRatio = transaction.ProRataRatio;

						// Runs last so the markup is computed from the fully populated
						// transaction.
						_transactionChargeCalculator.CalculateRevenueMarkup(updatedTran);
					});

					updatedWipTransactionsToUpdate.Add(updatedTran);
				}

				// Applied to the objects returned by Update, after the callbacks have run.
				foreach(var transaction in updatedWipTransactionsToUpdate)
				{
					transaction.PotentialValue = transaction.Value;
					transaction.PotentialValueTotal = transaction.ValueTotal;
				}

				// Transactions are grouped by month-end of their date, and one balance is upserted
				// per month with negated revenue and net sums. Example: March items with revenue
				// 300 and 200 give -500 dated 31 March.
				var dates = updatedWipTransactionsToUpdate.Select(t => t.Date.LastDayOfMonth()).Distinct().ToList();

				foreach (var date in dates)
				{
					_unitOfWork.Transactions.UpsertBalanceTransaction(organisationId, invoiceId, invoiceStageId, updatedWipTransactionsToUpdate
						.Where(t => t.Date.LastDayOfMonth() == date)
						.Sum(t => t.RevenueTotalExTax) * -1, updatedWipTransactionsToUpdate.Where(t => t.Date.LastDayOfMonth() == date).Sum(t => t.NetInvoiceTotalExTax) * -1, date, true);
				}

				// One commit covers every transaction update and balance upsert.
				_unitOfWork.SaveChanges();
			}
			else
			{
				// Reached when the selection finds nothing; nothing has been written at this
				// point.
				throw new ValidationException("No WIP transactions found.");
			}
		}

		public PreBillApproximateValues GetApproximateWipValues(long organisationId, long stageId, decimal preBillBalance)
		{
			// Only WIP is considered, unbounded by date, oldest first, so the estimate consumes
			// the earliest items first.
			var wipTransactions = _unitOfWork.Transactions.GetWip(organisationId, null, stageId, DateTime.MinValue, DateTime.MaxValue)
				.OrderBy(t => t.Date).ThenBy(t => t.CreatedDate).ToList();

			var remainingPreBillBalance = preBillBalance;

			PreBillApproximateValues wipValue = new PreBillApproximateValues();

			if (wipTransactions != null && wipTransactions.Count > 0)
			{
				// Items that fit in the remaining balance add to both bounds. The first item that
				// exceeds it adds only to HighWIP and ends the walk. Example: balance 1000 with
				// WIP 400, 500, 300 gives low 900, high 1200, and all three ids.
				foreach (var wipTransaction in wipTransactions)
				{
					var wipValueTotal = wipTransaction.ValueTotal;

					if (wipValueTotal <= remainingPreBillBalance)
					{
						wipValue.LowWIP += wipValueTotal;
						wipValue.HighWIP += wipValueTotal;
						wipValue.WipTransactionIds.Add(wipTransaction.Id);
					}
					else
					{
						wipValue.HighWIP += wipValueTotal;
						wipValue.WipTransactionIds.Add(wipTransaction.Id);
						break;
					}

					remainingPreBillBalance = remainingPreBillBalance - wipValueTotal;

					// An exact match ends the walk so no further item is added to HighWIP.
					if (remainingPreBillBalance == 0)
					{
						break;
					}
				}
			}

			// An exact fit allows neither markup nor markdown. A zero low bound rules out markup,
			// and equal bounds rule out markdown.
			if (wipValue.LowWIP == preBillBalance)
			{
				wipValue.IsEqual = true;
				wipValue.CanMarkup = false;
				wipValue.CanMarkdown = false;
			}
			else if(wipValue.LowWIP == 0)
			{
				wipValue.CanMarkup = false;
			}

			if(wipValue.HighWIP == wipValue.LowWIP)
			{
				wipValue.CanMarkdown = false;
			}

			return wipValue;
		}
	}
}
