/*
 * Recalculates one invoice held in an InvoiceCalculatorData: its totals, credit and write-off
 * breakdowns, amount owing, status, and the pro-rated values of each stage's transactions, all
 * written onto the object passed in. Calculate sends a non-finalised "I" invoice through a
 * draft-only pro-rating pass and stops early for invoices it should not process. Otherwise it runs
 * reset, sum, processPayments, updateStatus, updateZeroValueInvoices and proRataTransactions in
 * that order, each step reading totals the earlier ones left behind. The pro-rating is handed to a
 * ProrateCalculatorProvider and the revenue markup to a TransactionChargeCalculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Common;

namespace Bralario.Data.Concrete {
	/// <summary>
	/// Keeps no per-call state beyond its two collaborators, which are set once in the constructor;
	/// every result is written onto the InvoiceCalculatorData argument, which Calculate also
	/// returns.
	/// </summary>
	public class InvoiceCalculator : Bralario.Data.Abstract.IInvoiceCalculator {

		/// <summary>
		/// Spreads a target ex-tax total over a list of ProrataLine values; used by both the draft
		/// and the finalised pro-rating passes.
		/// </summary>
		private IProrateCalculatorProvider _prorateCalculatorProvider;
		/// <summary>
		/// Recomputes a transaction's revenue markup once its pro-rated invoice or draft values
		/// have been written.
		/// </summary>
		private Bralario.Data.Abstract.ITransactionChargeCalculator _transactionChargeCalculator;

		/// <summary>
		/// Creates the concrete collaborators directly, so no other implementation can be supplied
		/// through this constructor.
		/// </summary>
		public InvoiceCalculator() {
			_prorateCalculatorProvider = new ProrateCalculatorProvider();
			_transactionChargeCalculator = new TransactionChargeCalculator();
		}

		/// <summary>
		/// Mutates data in place and returns the same instance; every path assumes InvoiceStages,
		/// Transactions, Credits and Payments are non-null lists.
		/// </summary>
		public Bralario.Models.InvoiceCalculatorData Calculate(Bralario.Models.InvoiceCalculatorData data) {

			// Only process Draft invoices = recalculate
			if ( isDraftThenUpdate( data ) ) {
				// Draft path ends here: totals were rebuilt by reset, but credits, payments,
				// status and the finalised transaction values are left as they were.
				return data;
			}

			// Only process Final invoices with no ParentInvoiceId
			if ( !shouldProcess(data) ) {
				// An invoice skipped here may still have had OwingIncTax and
				// ProcessParentInvoiceId changed by shouldProcess.
				return data;
			}

			// The order matters: sum adds credits onto the figures reset seeds, processPayments
			// and updateStatus read those sums, and proRataTransactions uses the stage Revenue and
			// NetInvoice totals that sum has finished.
			reset(data);
			sum(data);
			processPayments(data);
			updateStatus(data);
			updateZeroValueInvoices(data);
			proRataTransactions(data);

			return data;
		}

		/// <summary>
		/// Only handles an "I" invoice that is not finalised; it rebuilds totals, then spreads each
		/// stage's TotalExTax over that stage's non-balance transactions and stores the results in
		/// the Draft* fields only.
		/// </summary>
		private bool isDraftThenUpdate(InvoiceCalculatorData data) {
			if ( data.Invoice != null && data.Invoice.InvoiceType == "I" && !data.Invoice.IsFinalised ) {

				// Seeds the invoice and stage totals from the stage rows, just as the finalised
				// path does, before the draft values are recalculated.
				reset(data);

				data.InvoiceStages.Where( s => s.InvoiceId == data.Invoice.Id ).ToList().ForEach( invoiceStage => {

					// Stages with fee type 40 or 20 pro-rate from DraftInvoiceOriginalValueTotal,
					// all others from ValueTotal.
					bool isRateBased = (invoiceStage.FeeTypeId == 40) || (invoiceStage.FeeTypeId == 20);

					List<ProrataLine> prorataLines = new List<ProrataLine>();

					// Balance-type transactions are left out, so only ordinary lines take part in
					// the spread.
					List<IInvoiceTransactionCalculation> transactions = data.Transactions.Where( t => t.StageId == invoiceStage.StageId && t.TransactionTypeId != WellKnownConstants.TransactionType.Balance ).ToList();
					transactions.ForEach( t => {

						decimal total = isRateBased ? t.DraftInvoiceOriginalValueTotal : t.ValueTotal;

						// add to prorata lines
						prorataLines.Add(
							new ProrataLine {
								Description = t.Id.ToString(),
								Id = t.Id,
								IsBalanceLine = false,
								IsLocked = t.DraftInvoiceLocked || total < 0 || (invoiceStage.PrebillingOption.HasValue && invoiceStage.PrebillingOption.Value == 3),
								Value = total,
								Result = total
							} );
					} );

					// The target is the stage's own TotalExTax, with no credit or prebill
					// adjustment as in proRataTransactions; a line is locked when the transaction
					// is draft-locked, its total is negative, or the stage has PrebillingOption 3.
					List<ProrataLine> prorataResult = _prorateCalculatorProvider.Process(prorataLines, invoiceStage.TotalExTax, true);

					transactions.ForEach( t => {
						// Results are matched back by transaction Id; a transaction with no
						// matching result line keeps its previous draft values.
						ProrataLine transPro = prorataResult.Where( r => t.Id == r.Id ).FirstOrDefault();
						if(transPro != null){
							t.DraftInvoiceValueTotal = transPro.Result;
							t.DraftInvoiceTotalExTax = t.DraftInvoiceValueTotal;
							// Unit value is the total divided by units, rounded to 2 places away
							// from zero; for example, 100 over 3 units gives 33.33, and zero units
							// gives 0 rather than a division by zero.
							t.DraftInvoiceValue = t.DraftInvoiceUnits == 0 ? 0 : Math.Round(transPro.Result / t.DraftInvoiceUnits,2,MidpointRounding.AwayFromZero);

							// Calculate the revenue markup from pro-rated Invoice transaction data
							_transactionChargeCalculator.CalculateRevenueMarkupFromInvoice( t );
						}
					} );
				} );

				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns true for a finalised invoice with type "I", and for a finalised document of
		/// another type when it has no positive parent id.
		/// </summary>
		private bool shouldProcess(InvoiceCalculatorData data) {

			// Do nothing if no invoice 
			if ( data.Invoice == null ) {
				return false;
			}

			// Non-finalised invoices are not processed here
			if ( !data.Invoice.IsFinalised ) {
				return false;
			}

			// Do nothing if we're not processing invoices/debits 
			if ( data.Invoice.InvoiceType != "I" && data.Invoice.ParentInvoiceId != null ) {

				// Only process if reversal/credit/write-off has no parent invoice id
				if ( ( data.Invoice.ParentInvoiceId ?? 0 ) > 0 ) {
					// For example, a document with ParentInvoiceId 42 gets OwingIncTax 0 and
					// ProcessParentInvoiceId 42, so that the caller can recalculate invoice 42; a
					// parent id of 0 or less falls through and the document is processed.
					data.Invoice.OwingIncTax = 0m;
					data.ProcessParentInvoiceId = data.Invoice.ParentInvoiceId.Value;
					return false;
				}
			}

			// Reached by finalised "I" invoices and by non-"I" documents whose parent id is null,
			// zero or negative.
			return true;
		}

		/// <summary>
		/// Zeroes every invoice-level total, then rebuilds the base figures from this invoice's
		/// stages; sum relies on this starting point and only ever adds to it.
		/// </summary>
		private void reset(InvoiceCalculatorData data) {

			// totals from stages in this invoice
			data.Invoice.TotalExTax = 0m;
			data.Invoice.TotalTax = 0m;
			data.Invoice.TotalIncTax = 0m;

			data.Invoice.InvoiceTotalExTax = 0m;
			data.Invoice.InvoiceTotalTax = 0m;
			data.Invoice.InvoiceTotalIncTax = 0m;

			// totals for all credits
			data.Invoice.CreditReturningFeeTotalExTax = 0m;
			data.Invoice.CreditReturningFeeTotalTax = 0m;
			data.Invoice.CreditReturningFeeTotalIncTax = 0m;

			data.Invoice.CreditTotalExTax = 0m;
			data.Invoice.CreditTotalTax = 0m;
			data.Invoice.CreditTotalIncTax = 0m;

			data.Invoice.CreditsExTax = 0m;
			data.Invoice.CreditsTax = 0m;
			data.Invoice.CreditsIncTax = 0m;

			data.Invoice.AmountExTax = 0m;
			data.Invoice.AmountTax = 0m;
			data.Invoice.AmountIncTax = 0m;

			data.Invoice.WriteOffExTax = 0m;
			data.Invoice.WriteOffTax = 0m;
			data.Invoice.WriteOffIncTax = 0m;

			data.Invoice.InvoiceWriteOffExTax = 0m;
			data.Invoice.InvoiceWriteOffTax = 0m;
			data.Invoice.InvoiceWriteOffIncTax = 0m;

			// totals from revenues
			data.Invoice.RevenueTotalExTax = 0m;
			data.Invoice.RevenueTotalTax = 0m;
			data.Invoice.RevenueTotalIncTax = 0m;

			// invoice total
			data.Invoice.NetInvoiceTotalExTax = 0m;
			data.Invoice.NetInvoiceTotalTax = 0m;
			data.Invoice.NetInvoiceTotalIncTax = 0m;

			data.Invoice.AdjustedAmountExTax = 0m;
			data.Invoice.AdjustedAmountTax = 0m;
			data.Invoice.AdjustedAmountIncTax = 0m;
			
			data.Invoice.OwingIncTax = 0m;

			data.Invoice.PaymentsIncTax = 0m;

			// Each stage's Amount, AdjustedAmount, Revenue and NetInvoice figures start equal to
			// its own totals, so credits added in sum land on top of the stage's invoiced value.
			data.InvoiceStages.Where( s => s.InvoiceId == data.Invoice.Id ).ToList().ForEach( invoiceStage => {
				invoiceStage.AmountInvoicedPercent = invoiceStage.InvoicedPercent;

				invoiceStage.InvoiceTotalExTax = invoiceStage.TotalExTax;
				invoiceStage.InvoiceTotalTax = invoiceStage.TotalTax;
				invoiceStage.InvoiceTotalIncTax = invoiceStage.TotalIncTax;

				invoiceStage.AmountExTax = invoiceStage.TotalExTax;
				invoiceStage.AmountTax = invoiceStage.TotalTax;
				invoiceStage.AmountIncTax = invoiceStage.TotalIncTax;

				invoiceStage.AdjustedAmountExTax = invoiceStage.TotalExTax;
				invoiceStage.AdjustedAmountTax = invoiceStage.TotalTax;
				invoiceStage.AdjustedAmountIncTax = invoiceStage.TotalIncTax;

				invoiceStage.RevenueTotalExTax = invoiceStage.TotalExTax;
				invoiceStage.RevenueTotalTax = invoiceStage.TotalTax;
				invoiceStage.RevenueTotalIncTax = invoiceStage.TotalIncTax;

				invoiceStage.NetInvoiceTotalExTax = invoiceStage.TotalExTax;
				invoiceStage.NetInvoiceTotalTax = invoiceStage.TotalTax;
				invoiceStage.NetInvoiceTotalIncTax = invoiceStage.TotalIncTax;

				// The invoice-level totals become the sum of its stage totals; for example, stages
				// of 100 and 50 ex tax give TotalExTax, AmountExTax and the other sums 150 each.
				data.Invoice.TotalExTax += invoiceStage.TotalExTax;
				data.Invoice.TotalTax += invoiceStage.TotalTax;
				data.Invoice.TotalIncTax += invoiceStage.TotalIncTax;

				data.Invoice.InvoiceTotalExTax += invoiceStage.TotalExTax;
				data.Invoice.InvoiceTotalTax += invoiceStage.TotalTax;
				data.Invoice.InvoiceTotalIncTax += invoiceStage.TotalIncTax;

				data.Invoice.AmountExTax += invoiceStage.TotalExTax;
				data.Invoice.AmountTax += invoiceStage.TotalTax;
				data.Invoice.AmountIncTax += invoiceStage.TotalIncTax;

				data.Invoice.RevenueTotalExTax += invoiceStage.TotalExTax;
				data.Invoice.RevenueTotalTax += invoiceStage.TotalTax;
				data.Invoice.RevenueTotalIncTax += invoiceStage.TotalIncTax;

				data.Invoice.NetInvoiceTotalExTax += invoiceStage.TotalExTax;
				data.Invoice.NetInvoiceTotalTax += invoiceStage.TotalTax;
				data.Invoice.NetInvoiceTotalIncTax += invoiceStage.TotalIncTax;

				data.Invoice.AdjustedAmountExTax += invoiceStage.TotalExTax;
				data.Invoice.AdjustedAmountTax += invoiceStage.TotalTax;
				data.Invoice.AdjustedAmountIncTax += invoiceStage.TotalIncTax;


				// null out credit values for this stage seeing this invoice might be a donor invoice 
				// where funds were transferred from
				invoiceStage.CreditReturningFeeTotalExTax = 0m;
				invoiceStage.CreditReturningFeeTotalTax = 0m;
				invoiceStage.CreditReturningFeeTotalIncTax = 0m;

				invoiceStage.CreditTotalExTax = 0m;
				invoiceStage.CreditTotalTax = 0m;
				invoiceStage.CreditTotalIncTax = 0m;

				invoiceStage.CreditsExTax = 0m;
				invoiceStage.CreditsTax = 0m;
				invoiceStage.CreditsIncTax = 0m;

				invoiceStage.InvoiceWriteOffExTax = 0m;
				invoiceStage.InvoiceWriteOffTax = 0m;
				invoiceStage.InvoiceWriteOffIncTax = 0m;
			} );

			// Ids of the credit-type documents (any type but "I") present in Credits; stages
			// belonging to those documents show their own Credits figures as their Amount.
			List<long> creditId = data.Credits.Where( c => c.InvoiceType != "I" ).Select( i => i.Id ).Distinct().ToList();
			if ( creditId != null && creditId.Count > 0 ) {
				// This touches the credit documents' stages rather than this invoice's stages, and
				// their Credits figures are kept, because sum reads them next.
				data.InvoiceStages.Where( s => creditId.Contains( s.InvoiceId ) ).ToList().ForEach( invoiceStage => {
					invoiceStage.AmountExTax = invoiceStage.CreditsExTax;
					invoiceStage.AmountTax = invoiceStage.CreditsTax;
					invoiceStage.AmountIncTax = invoiceStage.CreditsIncTax;
				} );
			}
		}

		/// <summary>
		/// For each stage of this invoice, looks for a stage with the same StageId on another
		/// document that is a credit whose ParentInvoiceId is this invoice, and adds that stage's
		/// Credits figures to this invoice's totals.
		/// </summary>
		private void sum(InvoiceCalculatorData data) {
			data.InvoiceStages.Where( s => s.InvoiceId == data.Invoice.Id ).ToList().ForEach( invoiceStage => {
				data.InvoiceStages.Where( s => s.InvoiceId != invoiceStage.InvoiceId && s.StageId == invoiceStage.StageId ).ToList().ForEach( creditStage => {
					// A matching stage from a document that is not a child credit of this invoice
					// contributes nothing.
					IInvoiceCalculation credit = data.Credits.Where( c => c.Id == creditStage.InvoiceId && c.ParentInvoiceId == data.Invoice.Id ).FirstOrDefault();
					if ( credit != null ) {
						// With several child credits on one stage, the percent from the last match
						// in list order wins.
						invoiceStage.AmountInvoicedPercent = creditStage.InvoicedPercent;

						// Every child credit, whatever its type, adjusts AdjustedAmount and
						// Amount; the type tests below then decide which extra buckets it also
						// feeds.
						data.Invoice.AdjustedAmountExTax += creditStage.CreditsExTax;
						data.Invoice.AdjustedAmountTax	 += creditStage.CreditsTax;
						data.Invoice.AdjustedAmountIncTax += creditStage.CreditsIncTax;

						invoiceStage.AdjustedAmountExTax += creditStage.CreditsExTax;
						invoiceStage.AdjustedAmountTax += creditStage.CreditsTax;
						invoiceStage.AdjustedAmountIncTax += creditStage.CreditsIncTax;

						data.Invoice.AmountExTax += creditStage.CreditsExTax;
						data.Invoice.AmountTax += creditStage.CreditsTax;
						data.Invoice.AmountIncTax += creditStage.CreditsIncTax;

						invoiceStage.AmountExTax += creditStage.CreditsExTax;
						invoiceStage.AmountTax += creditStage.CreditsTax;
						invoiceStage.AmountIncTax += creditStage.CreditsIncTax;

						// Types "D" and "F", and "R" reversals of a CREDITFEE, count as
						// credit-returning fees and also reduce NetInvoice and Revenue.
						if ( credit.InvoiceType == "D" || credit.InvoiceType == "F" || (credit.InvoiceType == "R" && credit.ReverseType == "CREDITFEE") ) {

							data.Invoice.CreditReturningFeeTotalExTax += creditStage.CreditsExTax;
							data.Invoice.CreditReturningFeeTotalTax += creditStage.CreditsTax;
							data.Invoice.CreditReturningFeeTotalIncTax += creditStage.CreditsIncTax;

							invoiceStage.CreditReturningFeeTotalExTax += creditStage.CreditsExTax;
							invoiceStage.CreditReturningFeeTotalTax += creditStage.CreditsTax;
							invoiceStage.CreditReturningFeeTotalIncTax += creditStage.CreditsIncTax;

							data.Invoice.CreditsExTax += creditStage.CreditsExTax;
							data.Invoice.CreditsTax += creditStage.CreditsTax;
							data.Invoice.CreditsIncTax += creditStage.CreditsIncTax;

							invoiceStage.CreditsExTax += creditStage.CreditsExTax;
							invoiceStage.CreditsTax += creditStage.CreditsTax;
							invoiceStage.CreditsIncTax += creditStage.CreditsIncTax;

							data.Invoice.NetInvoiceTotalExTax += creditStage.CreditsExTax;
							data.Invoice.NetInvoiceTotalTax += creditStage.CreditsTax;
							data.Invoice.NetInvoiceTotalIncTax += creditStage.CreditsIncTax;

							invoiceStage.NetInvoiceTotalExTax += creditStage.CreditsExTax;
							invoiceStage.NetInvoiceTotalTax += creditStage.CreditsTax;
							invoiceStage.NetInvoiceTotalIncTax += creditStage.CreditsIncTax;

							data.Invoice.RevenueTotalExTax += creditStage.CreditsExTax;
							data.Invoice.RevenueTotalTax += creditStage.CreditsTax;
							data.Invoice.RevenueTotalIncTax += creditStage.CreditsIncTax;

							invoiceStage.RevenueTotalExTax += creditStage.CreditsExTax;
							invoiceStage.RevenueTotalTax += creditStage.CreditsTax;
							invoiceStage.RevenueTotalIncTax += creditStage.CreditsIncTax;
						}

						// Type "C" and "R" reversals of a CREDIT feed the credit and revenue
						// buckets, but not NetInvoice, so NetInvoice keeps the stage value less
						// only the returning-fee credits.
						if ( credit.InvoiceType == "C" || (credit.InvoiceType == "R" && credit.ReverseType == "CREDIT") ) {

		                    // Credit payload
		                    {
								data.Invoice.CreditTotalExTax += creditStage.CreditsExTax;
								data.Invoice.CreditTotalTax += creditStage.CreditsTax;
								data.Invoice.CreditTotalIncTax += creditStage.CreditsIncTax;

								invoiceStage.CreditTotalExTax += creditStage.CreditsExTax;
								invoiceStage.CreditTotalTax += creditStage.CreditsTax;
								invoiceStage.CreditTotalIncTax += creditStage.CreditsIncTax;

								data.Invoice.CreditsExTax += creditStage.CreditsExTax;
								data.Invoice.CreditsTax += creditStage.CreditsTax;
								data.Invoice.CreditsIncTax += creditStage.CreditsIncTax;

								invoiceStage.CreditsExTax += creditStage.CreditsExTax;
								invoiceStage.CreditsTax += creditStage.CreditsTax;
								invoiceStage.CreditsIncTax += creditStage.CreditsIncTax;

								data.Invoice.RevenueTotalExTax += creditStage.CreditsExTax;
								data.Invoice.RevenueTotalTax += creditStage.CreditsTax;
								data.Invoice.RevenueTotalIncTax += creditStage.CreditsIncTax;

								invoiceStage.RevenueTotalExTax += creditStage.CreditsExTax;
								invoiceStage.RevenueTotalTax += creditStage.CreditsTax;
								invoiceStage.RevenueTotalIncTax += creditStage.CreditsIncTax;
							}
		                }

		                // Write-offs feed only the write-off buckets, not Credits, NetInvoice or
		                // Revenue, and not CreditReturningFee.
		                if ( credit.InvoiceType == "W" || (credit.InvoiceType == "R" && credit.ReverseType == "WRITE-OFF") ) {
							data.Invoice.InvoiceWriteOffExTax += creditStage.CreditsExTax;
							data.Invoice.InvoiceWriteOffTax += creditStage.CreditsTax;
							data.Invoice.InvoiceWriteOffIncTax += creditStage.CreditsIncTax;

							invoiceStage.InvoiceWriteOffExTax += creditStage.CreditsExTax;
							invoiceStage.InvoiceWriteOffTax += creditStage.CreditsTax;
							invoiceStage.InvoiceWriteOffIncTax += creditStage.CreditsIncTax;

							data.Invoice.WriteOffExTax += creditStage.CreditsExTax;
							data.Invoice.WriteOffTax += creditStage.CreditsTax;
							data.Invoice.WriteOffIncTax += creditStage.CreditsIncTax;
		                }
					}
				} );
			} );
		}

		/// <summary>
		/// Owing is the adjusted amount less this invoice's payments, floored at zero; for example,
		/// an adjusted 110 with payments of 120 gives -10, which is stored as 0.
		/// </summary>
		private void processPayments(InvoiceCalculatorData data) {

			data.Invoice.PaymentsIncTax = data.Payments.Where( p => p.InvoiceId == data.Invoice.Id ).Sum( p => p.AmountIncTax );

			data.Invoice.OwingIncTax = data.Invoice.AdjustedAmountIncTax - data.Invoice.PaymentsIncTax;
			if ( data.Invoice.OwingIncTax < 0 ) {
				data.Invoice.OwingIncTax = 0;
			}
		}

		private void updateStatus(InvoiceCalculatorData data) {
			// Values are compared after rounding to 2 places away from zero, so a total of 0.004
			// counts as zero here.
			if ( Math.Round(data.Invoice.InvoiceTotalIncTax,2,MidpointRounding.AwayFromZero) == 0 && Math.Round(data.Invoice.PaymentsIncTax,2,MidpointRounding.AwayFromZero) == 0 ) {
				// Zero total and no payments
				data.Invoice.Status = "PAID";
				data.Invoice.IsPaid = true;

			} else if ( Math.Round(data.Invoice.InvoiceTotalIncTax,2,MidpointRounding.AwayFromZero) == ( Math.Round(data.Invoice.PaymentsIncTax,2,MidpointRounding.AwayFromZero) + Math.Round(-1*data.Invoice.CreditReturningFeeTotalIncTax,2,MidpointRounding.AwayFromZero) + Math.Round(-1*data.Invoice.CreditTotalIncTax,2,MidpointRounding.AwayFromZero) + Math.Round(-1*data.Invoice.InvoiceWriteOffIncTax,2,MidpointRounding.AwayFromZero) ) ) {
				// Payments and credits cover the invoice total
				if ( Math.Round(data.Invoice.InvoiceTotalIncTax,2,MidpointRounding.AwayFromZero) == ( Math.Round(-1*data.Invoice.CreditReturningFeeTotalIncTax,2,MidpointRounding.AwayFromZero) + Math.Round(-1*data.Invoice.CreditTotalIncTax,2,MidpointRounding.AwayFromZero) + Math.Round(-1*data.Invoice.InvoiceWriteOffIncTax,2,MidpointRounding.AwayFromZero) ) ) {
					// Invoice is fully credited or written off
					string LastDocument = data.Credits.Where( c => c.ParentInvoiceId == data.Invoice.Id && c.InvoiceType != "I" ).Select( c => c.InvoiceType ).LastOrDefault();
					if ( string.IsNullOrEmpty( LastDocument ) ) {
						// With "I" no case below matches, so the status that was already on the
						// invoice is left unchanged.
						LastDocument = "I"; // Default value in case the Credit record is not upto date.
					}
					switch (LastDocument){
						case "D":
							data.Invoice.Status = "CANCELLED";
							data.Invoice.IsPaid = false;
							TraceLogger.LogTrace("Invoice: " + data.Invoice.Id + " cancelled at updateStatus() as fully credited");
							break;
						case "F":
						case "C":
						case "R":
							data.Invoice.Status = "CREDITED";
							data.Invoice.IsPaid = false;
							break;
						case "W":
							data.Invoice.Status = "WRITTENOFF";
							data.Invoice.IsPaid = false;
							break;
					}
				} else {
					// Invoice is paid, partly by credits
					data.Invoice.Status = "PAID";
					data.Invoice.IsPaid = true;
				}
			} else {
				// Amount still owing
				data.Invoice.Status = "OWING";
				data.Invoice.IsPaid = false;
			}
		}

		/// <summary>
		/// Runs after updateStatus and can replace a status it set, such as the PAID given to a
		/// zero total with no payments, by CANCELLED when the invoice has no child credit document.
		/// </summary>
		private void updateZeroValueInvoices(InvoiceCalculatorData data) {
			// If the invoice total amount equals $0 and it has no debit or credit then it is changed to cancelled
			if ( data.Invoice.InvoiceTotalIncTax == 0 ) {
				// Unlike updateStatus, the zero test above uses the unrounded total, so 0.004 does
				// not reach this point.
				string LastDocument = data.Credits.Where( c => c.ParentInvoiceId == data.Invoice.Id && c.InvoiceType != "I" ).Select( c => c.InvoiceType ).LastOrDefault();
				if ( string.IsNullOrEmpty( LastDocument ) ) {
					data.Invoice.Status = "CANCELLED";
					data.Invoice.IsPaid = false;
					TraceLogger.LogTrace("Invoice: " + data.Invoice.Id + " Cancelled at updateZeroValueInvoices() because InvoiceTotalIncTax is 0");
				}
		    }
		}

		// ReCalculate the prorated transactions
		private void proRataTransactions(InvoiceCalculatorData data) {
			// For each stage of this invoice, spreads the stage's Revenue and NetInvoice ex-tax
			// totals over its non-balance transactions in two separate runs, scaled down when the
			// stage was prebilled and partly offset.
			data.InvoiceStages.Where( s => s.InvoiceId == data.Invoice.Id ).ToList().ForEach( invoiceStage => {

				bool isRateBased = (invoiceStage.FeeTypeId == 40) || (invoiceStage.FeeTypeId == 20);

				List<ProrataLine> prorataLines = new List<ProrataLine>();
				List<ProrataLine> prorataInvoiceLines = new List<ProrataLine>();

		    	// the current invoice's stage transaction
				List<IInvoiceTransactionCalculation> transactions = data.Transactions.Where( t => t.StageId == invoiceStage.StageId && t.TransactionTypeId != WellKnownConstants.TransactionType.Balance ).ToList();

				// the original invoice's prebilled transactions
				List<IInvoiceTransactionCalculation> originalPeBillTransaction = data.Transactions.Where( t => t.StageId == invoiceStage.StageId && t.TransactionTypeId == WellKnownConstants.TransactionType.Balance && !t.PreBillOffset ).ToList();

				decimal originalPreBilledExTaxTotal = 0m;
				decimal originalPreBilledNetInvoiceExTaxTotal = 0m;

				// Total of the original invoice's prebilled amount
				if ( originalPeBillTransaction != null && originalPeBillTransaction.Count > 0 ) {
					originalPreBilledExTaxTotal = originalPeBillTransaction.Sum( t => t.RevenueTotalExTax );
					originalPreBilledNetInvoiceExTaxTotal = originalPeBillTransaction.Sum( t => t.NetInvoiceTotalExTax );
				}

				// the prebill offset transactions; their absolute value is taken as the prebilled amount being offset
				List<IInvoiceTransactionCalculation> prebillOffsetTransaction = data.Transactions.Where( t => t.StageId == invoiceStage.StageId && t.TransactionTypeId == WellKnownConstants.TransactionType.Balance && t.PreBillOffset ).ToList();

				decimal originalPreBilledExTaxTotalOffset = 0m;
				decimal originalPreBilledNetInvoiceExTaxTotalOffset = 0m;

				if ( prebillOffsetTransaction != null && prebillOffsetTransaction.Count > 0 ) {
					originalPreBilledExTaxTotalOffset = Math.Abs(prebillOffsetTransaction.Sum( t => t.InvoiceTotalExTax ));
					originalPreBilledNetInvoiceExTaxTotalOffset = Math.Abs(prebillOffsetTransaction.Sum( t => t.NetInvoiceTotalExTax ));
				}

				decimal ratioPeBill = 0m;

				// Targets start as the stage totals that reset and sum produced, including
				// credits.
				decimal calculationTotalExTax = invoiceStage.RevenueTotalExTax;
				decimal calculationNetInvoiceExTaxTotal = invoiceStage.NetInvoiceTotalExTax;

				//	Whether to lock the transactions, so their values are kept instead of being recalculated.
				//	Applies to PrebillingOption 3 without an original prebill transaction.
				bool lockTransaction = false;
				// With PrebillingOption 3 and no original prebill transaction, every line of the
				// stage is locked.
				if ( invoiceStage.PrebillingOption != null ) {
					if ( invoiceStage.PrebillingOption == 3 ) {
						if ( originalPeBillTransaction == null || originalPeBillTransaction.Count == 0 ) {
							lockTransaction = true;
						}
					}
				}

				transactions.ForEach( t => {
					// A ratio of zero or below is replaced by 1 and saved on the transaction, so a
					// later call sees 1.
					if ( t.ProRataRatio <= 0 ) {
						t.ProRataRatio = 1;
					}

					// PrebillingOption 3 without an original prebill transaction: clear the transaction's own locks
					if ( invoiceStage.PrebillingOption != null ) {
						if ( invoiceStage.PrebillingOption == 3 ) {
							if ( originalPeBillTransaction == null || originalPeBillTransaction.Count == 0 ) {
								// In the same case the transaction's own lock flags are cleared,
								// so the next calculation no longer sees them set.
								t.InvoiceLocked = false;
								t.DraftInvoiceLocked = false;
							}
						}
					}

					// choose total based on if rate based
					decimal total = isRateBased ? t.InvoiceOriginalValueTotal : t.ValueTotal;

					// add to prorated lines
					prorataLines.Add(
						new ProrataLine {
							Description = t.Id.ToString(),
							Id = t.Id,
							IsBalanceLine = false,
							IsLocked = t.InvoiceLocked || total < 0 || lockTransaction,
							Value = total * t.ProRataRatio,
							Result = total * t.ProRataRatio
						} );

					// A second, identical list is built so that the NetInvoice run does not share
					// ProrataLine objects with the Revenue run.
					prorataInvoiceLines.Add(
						new ProrataLine {
							Description = t.Id.ToString(),
							Id = t.Id,
							IsBalanceLine = false,
							IsLocked = t.InvoiceLocked || total < 0 || lockTransaction,
							Value = total * t.ProRataRatio,
							Result = total * t.ProRataRatio
						} );
				} );

				// The ratio is offset over original prebill, both taken from NetInvoice sums; for
				// example, an offset of 300 against 600 gives 0.5, so a stage revenue of 1000
				// becomes a target of 500. Without a positive original sum the ratio stays 0 and
				// the targets stay unscaled.
				if ( originalPreBilledNetInvoiceExTaxTotal > 0 ) {
				    ratioPeBill = originalPreBilledNetInvoiceExTaxTotalOffset / originalPreBilledNetInvoiceExTaxTotal;
				    calculationTotalExTax = calculationTotalExTax*ratioPeBill;
					calculationNetInvoiceExTaxTotal = calculationNetInvoiceExTaxTotal*ratioPeBill;
				}

				// Revenue run: the transaction results become the invoice and revenue values
				// below.
				List<ProrataLine> prorataResult = _prorateCalculatorProvider.Process(prorataLines, calculationTotalExTax, true);

				// calculate and store ex tax balance
				ProrataLine balance = prorataResult.Where( r => r.IsBalanceLine ).FirstOrDefault();
				// The Result of the first line flagged as the balance line, or 0 when there is
				// none.
				invoiceStage.AmountTransactionBalance = balance == null ? 0 : balance.Result;

				// ReCalculate the prorated transactions for NetInvoice (Invoice total without CreditReturning Fee)
				List<ProrataLine> prorataNetInvoiceResult = _prorateCalculatorProvider.Process(prorataInvoiceLines, calculationNetInvoiceExTaxTotal, true);
			
				// calculate and store ex tax balance
				ProrataLine balanceNetInvoice = prorataNetInvoiceResult.Where( r => r.IsBalanceLine ).FirstOrDefault();
				invoiceStage.AmountTransactionNetInvoiceBalance = balanceNetInvoice == null ? 0 : balanceNetInvoice.Result;

				/* So that payment is shown in GUI for prebilled invoice with offset option
				   We recalculate the prebilled amount to fit the offset
				*/
				if ( originalPeBillTransaction != null && originalPeBillTransaction.Count > 0 ) {
					invoiceStage.AmountTransactionBalance = invoiceStage.RevenueTotalExTax;
				    invoiceStage.AmountTransactionNetInvoiceBalance = invoiceStage.NetInvoiceTotalExTax;
				} else {
					if ( invoiceStage.PrebillingOption == 3 ) {
						invoiceStage.AmountTransactionBalance = invoiceStage.RevenueTotalExTax;
					    invoiceStage.AmountTransactionNetInvoiceBalance = invoiceStage.NetInvoiceTotalExTax;
					}
				}
			
				// update stage transaction (we want to do both in one foreach
				// statement so we are not recalling transactions between loops)
				transactions.ForEach( t => {

					// The net-invoice values come only from the second run; a transaction with no
					// match keeps its old values.
					ProrataLine transProForNetInvoice = prorataNetInvoiceResult.Where( r => t.Id == r.Id ).FirstOrDefault();
					if(transProForNetInvoice != null){
						t.NetInvoiceTotalExTax = transProForNetInvoice.Result; // Only for Invoice
						// Rounded to 2 places away from zero per unit; zero units give 0.
						t.NetInvoiceExTax = t.InvoiceUnits == 0 ? 0 : Math.Round(transProForNetInvoice.Result / t.InvoiceUnits,2,MidpointRounding.AwayFromZero); // Only for Invoice
				    }

					ProrataLine transPro = prorataResult.Where( r => t.Id == r.Id ).FirstOrDefault();
					if(transPro != null){
						t.InvoiceValueTotal = transPro.Result;
						t.InvoiceTotalExTax = t.InvoiceValueTotal;
						// Same per-unit rounding as the draft path, so InvoiceValue times units
						// may differ slightly from InvoiceTotalExTax.
						t.InvoiceValue = t.InvoiceUnits == 0 ? 0 : Math.Round(transPro.Result / t.InvoiceUnits,2,MidpointRounding.AwayFromZero);

						// Revenue figures copy the invoice figures, so the markup below is worked
						// out from the pro-rated amounts.
						t.RevenueExTax = t.InvoiceValue;
						t.RevenueTotalExTax = t.InvoiceTotalExTax;

						// Calculate the revenue markup from pro-rated Invoice transaction data
						_transactionChargeCalculator.CalculateRevenueMarkupFromInvoice( t );
					}
				} );
			} );
		}


	}
}
