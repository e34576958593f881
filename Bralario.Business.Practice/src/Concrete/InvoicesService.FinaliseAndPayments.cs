/*
 * Moves invoices through their lifecycle. It finalises a draft into an owing invoice, deletes
 * drafts and cancelled invoices, edits an invoice's number and date, and records or removes
 * payments, alongside read, count and recalculation helpers. Writes go through _unitOfWork, mostly
 * as delegates passed to repository Update calls, and are persisted by SaveChanges. Project audit
 * entries through _table come after that save, and finalise and update then print the invoice
 * silently. Payment changes save the invoice and then call UpdateInvoiceStatus, which runs a
 * second update and save.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
	public partial class InvoicesService : BaseSecurityService, IInvoicesService
	{
		/// <summary>
		/// Finalises a draft in a fixed order: validate, number it if needed, copy totals into
		/// amounts, update stages, promote draft transaction values, detach transactions returned
		/// as available for invoicing, save once, then audit and print. Any validation failure
		/// throws before anything is changed.
		/// </summary>
		public Invoice FinaliseDraft(long organisationId, long invoiceId)
		{
			var startTag = "Finalise-Draft-" + organisationId + "-" + invoiceId;
			// The tag includes both ids, so the progress markers from one finalise can be told
			// apart from another.
			var measureDuration = new MeasureDuration(startTag + "-start", true);

			var draft = GetDraftById(organisationId, invoiceId, true);

			measureDuration.Progress(startTag + "-After-Load-Draft");

			if (draft.Status != "DRAFT")
			{
				throw new ValidationException("Only an invoice with the status of DRAFT can be finalised");
			}

			if (draft.InvoiceStages.ToList().Count == 0)
			{
				throw new ValidationException("An invoice must include at least 1 stage");
			}

			if (draft.ContactId == 0)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Contact));
			}

			if (draft.AttentionId == 0)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.AttentionOf));
			}

			// A stage fails this check when its cap or agreed fee would be exceeded once this
			// invoice is added to what was already invoiced. checkDraftStages below shows the
			// arithmetic.
			if (!checkDraftStages(draft))
			{
				throw new ValidationException("Capped/Fixed/Percent rates are over 100%");
			}

			if (draft.TotalExTax <= 0)
			{
				throw new ValidationException(Strings.CannotCreateAZeroValueInvoice);
			}

			if (draft.ExchangeRate <= 0)
			{
				throw new ValidationException(Strings.Enter_Exchange_Rate);
			}

			// A non-null result means a draft credit is pending on the same project, which blocks
			// finalising.
			if (_unitOfWork.Invoices.DraftCreditExistsForProject(organisationId, draft.ProjectId) != null)
			{
				throw new ValidationException("Cannot finalise the invoice as a draft credit exists.");
			}

			// An empty number or the literal "DRAFT" means the invoice has no real number yet, so
			// one is assigned before the status changes. The Update below reloads by invoiceId, so
			// it sees the assigned number.
			if (string.IsNullOrEmpty(draft.InvoiceNumber) || draft.InvoiceNumber == "DRAFT")
			{
				draft = AssignDraftInvoiceNumber(organisationId, invoiceId, 0);
			}

			// Copies the totals into the amount fields and sets the owing balance to the full
			// total including tax. For example, TotalIncTax 1100 gives OwingIncTax 1100. The
			// revision number goes up by one.
			var finalisedInvoice = _unitOfWork.Invoices.Update(organisationId, invoiceId, invoice =>
			{
				invoice.Status = "OWING";
				invoice.AmountExTax = invoice.TotalExTax;
				invoice.AmountIncTax = invoice.TotalIncTax;
				invoice.AmountTax = invoice.TotalTax;
				invoice.OwingIncTax = invoice.TotalIncTax;
				invoice.RevisionNumber += 1;
			});

			measureDuration.Progress(startTag + "-After-Update");

			// The stage amounts are set on the returned invoice's stages. Each matching stage
			// record separately gets this invoice's date and ex-tax total as its last invoiced
			// values.
			finalisedInvoice.InvoiceStages.ToList().ForEach(s =>
			{
				s.AmountExTax = s.TotalExTax;
				s.AmountIncTax = s.TotalIncTax;
				s.AmountTax = s.TotalTax;

				_unitOfWork.Stages.Update(organisationId, s.StageId, stage =>
				{
					stage.LastInvoiceDate = finalisedInvoice.Date;
					stage.LastInvoiceExTax = s.TotalExTax;
				});
			});

			measureDuration.Progress(startTag + "-After-Invoice-Stage-Update");

			var finalisedInvoiceTransactions = _unitOfWork.Transactions.GetInvoiceTransactions(finalisedInvoice.OrganisationId, finalisedInvoice.Id).ToList();
			// Only transactions with StatusId 55 that belong to this invoice are promoted. Their
			// Draft* values become the invoice values, the date and number come from the finalised
			// invoice, and the status moves to 60 before revenue markup is recalculated.
			finalisedInvoiceTransactions.Where(t => t.StatusId == 55L && t.InvoiceId == finalisedInvoice.Id).ToList().ForEach(t =>
			{
				_unitOfWork.Transactions.Update(t.OrganisationId, t.Id, true, transaction =>
				{
					transaction.InvoiceCharge = transaction.DraftInvoiceCharge;
					transaction.InvoiceLocked = transaction.DraftInvoiceLocked;
					transaction.InvoiceMarkup = transaction.DraftInvoiceMarkup;
					transaction.InvoiceOriginalValue = transaction.DraftInvoiceOriginalValue;
					transaction.InvoiceOriginalValueTotal = transaction.DraftInvoiceOriginalValueTotal;
					transaction.InvoiceRateValue = transaction.DraftInvoiceRateValue;
					transaction.InvoiceTotalExTax = transaction.DraftInvoiceTotalExTax;
					transaction.InvoiceUnits = transaction.DraftInvoiceUnits;
					transaction.InvoiceValue = transaction.DraftInvoiceValue;
					transaction.InvoiceValueTotal = transaction.DraftInvoiceValueTotal;

					transaction.RevenueTotalExTax = transaction.DraftRevenueTotalExTax;

					transaction.InvoiceDate = finalisedInvoice.Date;
					transaction.DraftInvoiceDate = finalisedInvoice.Date;
					transaction.InvoiceNumber = finalisedInvoice.InvoiceNumber;
					transaction.DraftInvoiceNumber = finalisedInvoice.InvoiceNumber;

					transaction.StatusId = 60L;

					transactionChargeCalculator.CalculateRevenueMarkup(transaction);
				}, false, false);
			});

			// Receives the transaction list loaded before the promotion loop, after each status-55
			// row has been updated through the repository.
			updateInvoiceTotalsWithPreBillingAndTaxCalculutions(finalisedInvoice, finalisedInvoiceTransactions, false);

			measureDuration.Progress(startTag + "-After-Transaction-Update");

			// Each transaction returned here for this project and invoice is unlinked from the
			// invoice and its stage. Its draft, invoice, revenue and net values are zeroed before
			// resetTransactionDetails runs.
			foreach (var transaction in _unitOfWork.Transactions.GetAvailableTransactionsForInvoicing(organisationId, finalisedInvoice.ProjectId, finalisedInvoice.Id, null, null, true).ToList())
			{
				transaction.Invoice = null;
				transaction.InvoiceId = null;
				transaction.InvoiceStage = null;
				transaction.InvoiceStageId = null;
				transaction.InvoiceDate = null;

				transaction.DraftInvoiceValue = 0;
				transaction.DraftInvoiceValueTotal = 0;
				transaction.DraftInvoiceOriginalValue = 0;
				transaction.DraftInvoiceOriginalValueTotal = 0;
				transaction.InvoiceValue = 0;
				transaction.InvoiceValueTotal = 0;
				transaction.InvoiceOriginalValue = 0;
				transaction.InvoiceOriginalValueTotal = 0;

				transaction.RevenueExTax = 0;
				transaction.RevenueMarkupExTax = 0;
				transaction.RevenueTotalExTax = 0;

				transaction.InvoiceMarkup = 0;

				transaction.NetInvoiceExTax = 0;
				transaction.NetInvoiceTotalExTax = 0;

				resetTransactionDetails(transaction);
			}

			// This is the only SaveChanges in this method, so every change above is persisted
			// here. If the save throws, no audit entry is written and nothing is printed.
			_unitOfWork.SaveChanges();

			measureDuration.Progress(startTag + "-After-Save-Changes");

			_table.ProjectAudits.Add(organisationId, finalisedInvoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName),
				Strings.Invoice + ": " + finalisedInvoice.InvoiceNumber + " has been finalised.");

			PrintInvoiceSilent(organisationId, finalisedInvoice, false);

			measureDuration.Progress(startTag + "-After-Print-Invoice");

			return finalisedInvoice;
		}

		/// <summary>
		/// Considers only selected stages. A stage fails when TotalExTax plus PreviouslyInvoiced
		/// exceeds its Cap (fee type 40) or its AgreedFee (fee types 50 and 10). For example, with
		/// a Cap of 1000, TotalExTax 600 and PreviouslyInvoiced 500, the sum is 1100, so the method
		/// returns false. Other fee types are not checked.
		/// </summary>
		private bool checkDraftStages(Invoice draft)
		{
			var stages = draft.InvoiceStages.Where(stage => stage.IsSelected).ToList();

			if (stages.Where(a => a.FeeTypeId == 40L && a.Cap < (a.TotalExTax + a.PreviouslyInvoiced)).Count() > 0)
				return false;
			if (stages.Where(a => (a.FeeTypeId == 50L || a.FeeTypeId == 10L) && a.AgreedFee < (a.TotalExTax + a.PreviouslyInvoiced)).Count() > 0)
				return false;

			return true;
		}

		/// <summary>
		/// Deletes a cancelled invoice together with its child invoices. The children are deleted
		/// first, then the invoice itself, all committed by a single SaveChanges.
		/// </summary>
		public void DeleteCancelled(long organisationId, long invoiceId)
		{
			var invoice = GetById(organisationId, invoiceId);
			if (invoice == null)
				throw new ValidationException(Strings.RecordNotFound);
			if (invoice.Status != "CANCELLED")
			{
				throw new ValidationException("Only cancelled invoice can be deleted");
			}

			List<Invoice> childInvoices = GetChildInvoices(organisationId, invoiceId);
			List<string> attachmentBlobNamesToBeDeleted = new List<string>();
			// Returned attachment blob names are gathered from the children and then from the
			// invoice; a null result adds nothing.
			if (childInvoices != null)
			{
				childInvoices.ForEach(eachCreditInvoice =>
				{
					var tempAttachmentBlobNamesToBeDeleted = DeleteInvoiceWithDependencies(organisationId, eachCreditInvoice);
					if (tempAttachmentBlobNamesToBeDeleted != null)
					{
						attachmentBlobNamesToBeDeleted.AddRange(tempAttachmentBlobNamesToBeDeleted);
					}
				});
			}

			var tempAttachmentBlobNamesToBeDeletedForInvoice = DeleteInvoiceWithDependencies(organisationId, invoice);
			if (tempAttachmentBlobNamesToBeDeletedForInvoice != null)
			{
				attachmentBlobNamesToBeDeleted.AddRange(tempAttachmentBlobNamesToBeDeletedForInvoice);
			}

			_unitOfWork.SaveChanges();

			// Audit entries are written after the save, one per child credit note and then one for
			// the invoice, each quoting its date and amount including tax.
			childInvoices?.ForEach(eachCredit =>
			{
				var auditText = Strings.XYZWasDeleted.FormatString(Strings.CreditNote + ": CANCELLED - " + eachCredit.Date.ToShortDateString() + " - " + eachCredit.AmountIncTax.ToString());
				_table.ProjectAudits.Add(organisationId, eachCredit.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditText);
			});

			var auditText2 = Strings.XYZWasDeleted.FormatString(Strings.Invoice + ": CANCELLED - " + invoice.Date.ToShortDateString() + " - " + invoice.AmountIncTax.ToString());
			_table.ProjectAudits.Add(organisationId, invoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditText2);
		}

		/// <summary>
		/// Accepts both DRAFT and CANCELLED statuses. The draft is read before deletion so that its
		/// project, type, date and amount are still available for the audit text afterwards.
		/// </summary>
		public void DeleteDraft(long organisationId, long invoiceId)
		{
			var audit = new ObjectAuditer();
			var draft = GetDraftById(organisationId, invoiceId, false);
			if (draft == null)
				throw new ValidationException(Strings.RecordNotFound);
			if (draft.Status != "CANCELLED" && draft.Status != "DRAFT")
			{
				throw new ValidationException("Only draft and cancelled invoices can be deleted");
			}

			_unitOfWork.Invoices.Delete(organisationId, invoiceId);

			// Adds an audit entry only when the auditer has text.
			if (!string.IsNullOrEmpty(audit.ToString()))
			{
				_table.ProjectAudits.Add(organisationId, draft.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), audit.ToString());
			}

			_unitOfWork.SaveChanges();

			// Type "I" is reported as an invoice; any other type is reported as a credit note.
			var invoiceNameForAction = draft.InvoiceType == "I" ? Strings.Invoice : Strings.CreditNote;
			var auditDeletedInvoiceCreditNoteDetails = Strings.XYZWasDeleted.FormatString(invoiceNameForAction + ": DRAFT - " + draft.Date.ToShortDateString() + " - " + draft.AmountIncTax.ToString());
			_table.ProjectAudits.Add(organisationId, draft.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), auditDeletedInvoiceCreditNoteDetails);
		}

		/// <summary>
		/// An id of zero is ignored. SuppressAPITasks is forced to true for this save, then set
		/// back to the value it held before.
		/// </summary>
		public void IncrementInvoiceRevisionNumber(long organisationId, long invoiceId)
		{
			if (invoiceId == 0)
				return;
			var old = _unitOfWork.SuppressAPITasks;
			_unitOfWork.SuppressAPITasks = true;
			_unitOfWork.Invoices.UpdateInvoiceWithoutRecalculation(organisationId, invoiceId, updatedInvoice => updatedInvoice.RevisionNumber += 1);
			_unitOfWork.SaveChanges();
			_unitOfWork.SuppressAPITasks = old;
		}

		/// <summary>
		/// Throws when the invoice is missing instead of returning null. Invoice-type drafts get
		/// their draft details loaded. Every other invoice has its stages filled with their tax
		/// rule from the organisation's rules and their fee type name, which is empty when the fee
		/// type is not found.
		/// </summary>
		public Invoice GetById(long organisationId, long invoiceId)
		{
			var invoice = _unitOfWork.Invoices.GetById(organisationId, invoiceId);
			if (invoice == null)
			{
				throw new ValidationException(Strings.RecordNotFound);
			}
			IList<TaxRule> taxRules = _unitOfWork.TaxRules.All(organisationId);

			if (invoice.Status == "OWING")
			{
				_configurationService.setAgedDebtor(invoice);
			}

			if (invoice.Status == "DRAFT" && invoice.InvoiceType == "I")
			{
				loadDraftInvoiceDetails(organisationId, invoice);
			}
			else
			{
				invoice.InvoiceStages.ToList().ForEach(s =>
				{
					s.TaxRule = taxRules.Where(t => t.Id == s.TaxRuleId).FirstOrDefault();
					var feeType = _unitOfWork.FeeTypes.GetById(s.FeeTypeId);
					s.FeeType = feeType != null ? feeType.Name : "";
				});
			}

			// CanCancel starts true and each failing check below overwrites the message, so the
			// last failing check wins. For example, a cancelled invoice that has payments reports
			// the payments message.
			invoice.CanCancel = true;

			if (!invoice.IsFinalised)
			{
				invoice.CanCancel = false;
				invoice.CanCancelMessage = "Only finalized invoices can be cancelled";
			}

			if (invoice.Status == "CANCELLED" || invoice.Status == "CREDITED" ||
				invoice.Status == "WRITTENOFF")
			{
				invoice.CanCancel = false;
				invoice.CanCancelMessage = "Credited, written off or cancelled invoices cannot be cancelled";
			}

			if (invoice.PaymentsIncTax > 0)
			{
				invoice.CanCancel = false;
				invoice.CanCancelMessage = "Invoices with payments attached cannot be cancelled";
			}

			return invoice;
		}

		public Invoice GetByIdForConnect(long organisationId, long invoiceId)
		{
			return _unitOfWork.Invoices.GetByIdForConnect(organisationId, invoiceId);
		}

		public Invoice GetByIdNoIncludes(long organisationId, long invoiceId)
		{
			return _unitOfWork.Invoices.GetByIdNoIncludes(organisationId, invoiceId);
		}

		/// <summary>
		/// Requires InvoiceModify permission. Inside the update the number is rebuilt from the
		/// supplied numbering, number and date, the revision goes up and the number is validated.
		/// The numbering fields are written only after validation passes.
		/// </summary>
		public Invoice Update(long organisationId, Invoice invoice)
		{
			if (!SecurityMatrix(organisationId).InvoiceModify)
			{
				throw new ValidationException(Strings.PermissionDenied);
			}

			var audit = new ObjectAuditer();
			var updatedInvoice = _unitOfWork.Invoices.Update(organisationId, invoice.Id, i =>
			{
				var originalNumber = i.InvoiceNumber;
				var originalDate = i.Date;
				i.Date = invoice.Date;
				i.ExchangeRate = invoice.ExchangeRate;

				// The new date is assigned before this call, so the number is built against the
				// new date.
				var numbering = _unitOfWork.Numberings.GetInvoiceNumber(organisationId, invoice.NumberingId, invoice.Number, i.Date);
				i.InvoiceNumber = numbering.FullNumber;
				i.Prefix = numbering.Prefix;

				i.RevisionNumber += 1;

				ValidateInvoiceNumber(i);

				i.NumberingId = numbering.Numbering.Id;
				i.Number = numbering.Number;

				if (originalNumber != i.InvoiceNumber)
				{
					audit.AddText($"Invoice '{originalNumber}' number changed to '{i.InvoiceNumber}'");
				}

				// Only a change of calendar date resets the due date, to the new date plus the
				// term's days. For example, 10 Mar with a 30-day term gives 9 Apr.
				if (originalDate.Date != i.Date.Date)
				{
					i.DueDate = i.Date.Date.AddDays(i.InvoiceTerm.Term).Date;
					audit.AddText($"Invoice '{originalNumber}' date changed from '{originalDate.ToString("d MMM yyyy")}' to '{i.Date.ToString("d MMM yyyy")}'");
				}

				// Update date and invoice number on the transactions as well
				i.Transactions.ToList().ForEach(t =>
				{
					if (t.InvoiceId == i.Id)
					{
						t.InvoiceNumber = i.InvoiceNumber;
						t.InvoiceDate = i.Date;
						// Transactions of type 700 follow the new date only when their date
						// matched the old invoice date and PreBillOffset is not set.
						if (t.TransactionTypeId == 700)
						{
							if (t.Date.Date == originalDate.Date && !t.PreBillOffset)
							{
								t.Date = i.Date;
							}
						}
					}
				});
			});

			_unitOfWork.SaveChanges();

			if (!string.IsNullOrEmpty(audit.ToString()))
			{
				_table.ProjectAudits.Add(updatedInvoice.OrganisationId, updatedInvoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), audit.ToString());
			}

			PrintInvoiceSilent(organisationId, updatedInvoice, false);
			return updatedInvoice;
		}

		public Dictionary<long, int> GetStagesDraftInvoicesCountByProjectId(long organisationId, long projectId)
		{
			return _unitOfWork.Invoices.GetStagesDraftInvoicesCountByProjectId(organisationId, projectId);
		}

		#region Invoice Status Calculations

		/// <summary>
		/// Passes an empty change delegate to Update and saves, so any change comes from the
		/// repository's Update itself.
		/// </summary>
		public Invoice UpdateInvoiceStatus(long organisationId, long invoiceId)
		{
			var updatedInvoice = _unitOfWork.Invoices.Update(organisationId, invoiceId, (u) => { });
			_unitOfWork.SaveChanges();
			return updatedInvoice;
		}

		public Invoice UpdateInvoicePreBilling(long organisationId, long invoiceId)
		{
			return UpdateInvoiceStatus(organisationId, invoiceId);
		}

		#endregion

		#region Payment CRUD Methods

		/// <summary>
		/// CreatedByName is the matching staff member's name, or the raw user name when no staff
		/// record is found.
		/// </summary>
		public InvoicePayment GetPaymentById(long organisationId, long id)
		{
			var payment = _unitOfWork.InvoicePayments.GetbyId(organisationId, id);

			if (payment != null && !string.IsNullOrEmpty(payment.CreatedBy))
			{
				var createdByStaffMember = _unitOfWork.Staff.FindByUserName(organisationId, payment.CreatedBy);
				if (createdByStaffMember != null)
				{
					payment.CreatedByName = createdByStaffMember.Name;
				}
				else
				{
					payment.CreatedByName = payment.CreatedBy;
				}
			}

			return payment;
		}

		/// <summary>
		/// The invoice's date, owing balance and project are captured inside the update delegate,
		/// which also attaches the payment. The date and amount checks come after that, and
		/// SaveChanges is reached only if both pass.
		/// </summary>
		public InvoicePayment CreatePayment(InvoicePayment invoicePayment)
		{
			if (invoicePayment.OrganisationId == 0)
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Organisation));
			if (invoicePayment.InvoiceId == 0)
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Invoice));
			if (invoicePayment.PaymentTypeId == 0)
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.PaymentType));
			if (invoicePayment.AmountIncTax <= 0)
				throw new ValidationException(Strings.PaymentAmountMustBeGreaterThanZero.FormatString(Strings.AmountIncTax));

			if (string.IsNullOrEmpty(invoicePayment.Note))
				invoicePayment.Note = "";

			var projectId = 0L;
			var owingIncTax = 0M;
			var invoiceDate = DateTime.Now;

			_unitOfWork.Invoices.Update(invoicePayment.OrganisationId, invoicePayment.InvoiceId, invoice =>
			{
				invoiceDate = invoice.Date;
				owingIncTax = invoice.OwingIncTax;
				invoice.Payments.Add(invoicePayment);
				projectId = invoice.ProjectId;
			});

			// Only calendar dates are compared, so a payment made on the invoice date is allowed.
			if (invoiceDate.Date > invoicePayment.Date.Date)
				throw new ValidationException(Strings.XYZCannotBeBeforeABC.FormatString(Strings.PaymentDate, Strings.InvoiceDate));

			// The payment may equal the owing balance but not exceed it. With 500 owing, a payment
			// of 500 passes and one of 600 throws.
			if (owingIncTax < invoicePayment.AmountIncTax)
				throw new ValidationException(Strings.XYZMustLessThanABC.FormatString(Strings.Payment, owingIncTax.ToString("C")));

			_unitOfWork.SaveChanges();
			UpdateInvoiceStatus(invoicePayment.OrganisationId, invoicePayment.InvoiceId);
			return invoicePayment;
		}

		public InvoicePayment UpdatePayment(InvoicePayment invoicePayment)
		{
			return null;
		}

		/// <summary>
		/// If no payment with a matching id is found, nothing is removed, but the totals are still
		/// recomputed from the payments that remain.
		/// </summary>
		public void DeletePayment(InvoicePayment invoicePayment)
		{
			var projectId = 0L;

			_unitOfWork.Invoices.Update(invoicePayment.OrganisationId, invoicePayment.InvoiceId, invoice =>
			{
				var p = invoice.Payments.Where(c => c.Id == invoicePayment.Id).FirstOrDefault();
				if (p != null)
				{
					invoice.Payments.Remove(p);
					_unitOfWork.InvoicePayments.Delete(p.OrganisationId, p.Id);
				}
				invoice.PaymentsIncTax = invoice.Payments.Sum(i => i.AmountIncTax);
				// For example, TotalIncTax 1100 with CreditsIncTax 100 and remaining payments of
				// 300 gives an owing balance of 700.
				invoice.OwingIncTax = invoice.TotalIncTax - invoice.CreditsIncTax - invoice.PaymentsIncTax;
				projectId = invoice.ProjectId;
			});

			_unitOfWork.SaveChanges();
			UpdateInvoiceStatus(invoicePayment.OrganisationId, invoicePayment.InvoiceId);
		}

		#endregion


		/// <summary>
		/// Overrides Units on the loaded transaction and recalculates with the given rate variation
		/// and date. This method does not call SaveChanges.
		/// </summary>
		public decimal GetRecalculatedTotal(long transactionId, long rateVariationId, decimal units, DateTime date)
		{
			var transaction = _unitOfWork.Transactions.FindById(transactionId);
			transaction.Units = units;
			_unitOfWork.Transactions.CalculateTotal(transaction.OrganisationId, transaction, date, rateVariationId);
			return transaction.TotalExTax;
		}

		/// <summary>
		/// Fills each calculation's Total in place, using the same date for every line.
		/// </summary>
		public void GetRecalcultedTotals(long organisationId, IList<InvoiceTransactionCalculation> calculations, DateTime date)
		{
			foreach (var calculation in calculations)
			{
				calculation.Total = GetInvoicelineTotal(organisationId, calculation.RateVariationId, calculation.Units, date);
			}
		}

		/// <summary>
		/// Calculates on a new, unsaved Transaction and reads DraftInvoiceTotalExTax, the field
		/// this path is read from.
		/// </summary>
		public decimal GetInvoicelineTotal(long organisationId, long rateVariationId, decimal units, DateTime date)
		{
			var transaction = new Transaction();
			transaction.Units = units;
			_unitOfWork.Transactions.CalculateInvoiceTotal(organisationId, transaction, date, rateVariationId, units);
			return transaction.DraftInvoiceTotalExTax;
		}

		public IPagingList<InvoicePayment> GetInvoicePaymentsPaged(InvoicePaymentsCriteria criteria)
		{
			return _unitOfWork.InvoicePayments.GetPaged(criteria);
		}

		/// <summary>
		/// Aged-debtor details are set only on OWING invoices within the returned page.
		/// </summary>
		public IPagingList<Invoice> GetPaged(InvoicesCriteria criteria)
		{
			var invoices = _unitOfWork.Invoices.GetPagedInvoices(criteria);
			for (int i = 0; i < invoices.Items.Count; i++)
			{
				if (invoices.Items[i].Status == "OWING")
				{
					_configurationService.setAgedDebtor(invoices.Items[i]);
				}

			}
			return invoices;
		}

		/// <summary>
		/// This count and the ones below return the repository's value unchanged.
		/// </summary>
		public long GetOrganisationTotalDraftInvoices(long organisationId)
		{
			return _unitOfWork.Invoices.GetOrganisationTotalDraftInvoices(organisationId);
		}

		public long GetOrganisationTotalUnpaidInvoices(long organisationId)
		{
			return _unitOfWork.Invoices.GetOrganisationTotalUnpaidInvoices(organisationId);
		}

		public long GetProjectTotalInvoices(long organisationId, long projectId)
		{
			return _unitOfWork.Invoices.GetProjectTotalInvoices(organisationId, projectId);
		}

		public long GetProjectTotalDraftInvoices(long organisationId, long projectId)
		{
			return _unitOfWork.Invoices.GetProjectTotalDraftInvoices(organisationId, projectId);
		}

		public long GetProjectTotalUnpaidInvoices(long organisationId, long projectId)
		{
			return _unitOfWork.Invoices.GetProjectTotalUnpaidInvoices(organisationId, projectId);
		}
	}
}
