/*
 * Updates a stored invoice from an edited draft, and creates the credit, cancellation and
 * write-off invoices that sit against a parent invoice. updateDraftInvoice copies the draft's
 * header onto the invoice and resolves its number. For each draft stage it calls GetInvoiceStage
 * to merge or build the stage and apply the draft's transaction selection, then adjusts
 * progressive stages to a point-in-time percentage and recomputes stage amounts from the eligible
 * transactions before the invoice totals are recalculated. AddInvoiceCreditDraft, CancelInvoice
 * and WriteOffInvoice follow one path: load the parent by ParentInvoiceId, assign a credit number
 * when none is set, create a child invoice that copies the parent's header and stages with credit
 * figures, add a project audit entry, save, then print silently.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Xml.Serialization;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Excel;
using Bralario.Data.Word;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Invoices;
using Bralario.Identity.Abstract;
using Bralario.Business.Admin.Abstract;

namespace Bralario.Business.Practice.Concrete
{
	public partial class InvoicesService : BaseSecurityService, IInvoicesService
	{
		/// <summary>
		/// Applies the edited draft to the tracked invoice in place and calls no SaveChanges
		/// itself. The draft header is not checked here; validateDraftInvoice holds those checks.
		/// Stage processing order matters: GetInvoiceStage sets Selected on the eligible
		/// transactions, and the totals step at the end reads those flags.
		/// </summary>
		private void updateDraftInvoice(Invoice draft, Invoice invoice)
		{
			MeasureDuration measureDuration;
			string prefixMsg;

			prefixMsg = $"UpdateDraftInvoice-{draft.OrganisationId}-{draft.Id}";
			// The timer is labelled with the organisation and draft ids. It marks progress after
			// numbering and after pre-billing, and stops once the method has finished.
			measureDuration = new Infrastructure.MeasureDuration(prefixMsg, true);

			string settingFailure = "";
			
			// Only header fields are copied. ProjectId, OrganisationId and the stage collection
			// stay those of the stored invoice.
			invoice.Text = draft.Text;
			invoice.ContactId = draft.ContactId;
			invoice.AttentionId = draft.AttentionId;
			invoice.AddressId = draft.AddressId;
			invoice.Date = draft.Date;
			invoice.InvoiceTermId = draft.InvoiceTermId;
			invoice.From = draft.From;
			invoice.To = draft.To;
			invoice.DueDate = draft.DueDate;
			invoice.NumberingId = draft.NumberingId;
			invoice.Number = draft.Number;
			invoice.ExchangeRate = draft.ExchangeRate;
			invoice.IsUserInitialised = draft.IsUserInitialised;
			// Bumped once per update, whatever fields actually changed.
			invoice.RevisionNumber++;

			// A Number of 0 means no number has been assigned yet, so the invoice shows the
			// "DRAFT" placeholder and its Prefix is left alone.
			if (invoice.Number == 0)
			{
				invoice.InvoiceNumber = "DRAFT";
			}			
			else
			{
				// Resolves prefix, number and full number from the numbering rule, the number and
				// the draft date. When the result is null, the invoice keeps its earlier Prefix
				// and InvoiceNumber, with Number as copied from the draft.
				var numberingResult = _unitOfWork.Numberings.GetInvoiceNumber(invoice.OrganisationId, invoice.NumberingId, invoice.Number, draft.Date);
				if (numberingResult != null)
				{
					invoice.Prefix = numberingResult.Prefix;
					invoice.Number = numberingResult.Number;
					invoice.InvoiceNumber= numberingResult.FullNumber;
				}
			}
			measureDuration.Progress(prefixMsg + "-After-Invoice-Number");

			// Materialised with ToList so the Selected flags that GetInvoiceStage sets land on the
			// same instances that are filtered later for the totals.
			var eligible = _unitOfWork.Transactions.GetAvailableTransactionsForInvoicing(invoice.OrganisationId, invoice.ProjectId, invoice.Id, null, null, null).ToList();

			var dictTransactionIds = new Dictionary<long, Transaction>();
			foreach (var transaction in eligible)
			{
				AddTransactionToDict(dictTransactionIds, transaction);
			}

			// The draft's stages are iterated over a copied list. Each pass can remove and re-add
			// rows in invoice.InvoiceStages.
			draft.InvoiceStages.ToList().ForEach(uiStage =>
			{
				InvoiceStage databaseStage = null;
				// A stage is matched first by its saved Id. A draft stage with Id 0, or one whose
				// Id is not found, falls back to an unsaved invoice stage (Id 0) with the same
				// StageId, so a stage added earlier but not yet saved is reused rather than
				// duplicated.
				if (uiStage.Id > 0L)
				{
					databaseStage = invoice.InvoiceStages.FirstOrDefault(s => s.Id == uiStage.Id);
				}
				
				// Stage not found, check by stage id
				if (databaseStage == null)
				{
					databaseStage = invoice.InvoiceStages.FirstOrDefault(s => s.Id == 0L && s.StageId == uiStage.StageId);
				}					
				
				// The first eligible transaction of the stage lends its SpecificStageId to the
				// draft stage before the stage is built. With no such transaction, the draft's own
				// value stays.
				var firstOrDefault = 
					eligible.Where(transaction => transaction.StageId == (databaseStage?.StageId ?? uiStage.StageId))
						.FirstOrDefault();
				if (firstOrDefault != null)
				{
					uiStage.SpecificStageId = firstOrDefault.SpecificStageId;
				}
				// When databaseStage is set, GetInvoiceStage removes it from
				// invoice.InvoiceStages, and the Add below puts it back once.
				var invoiceStage = GetInvoiceStage(organisationId: invoice.OrganisationId, project: invoice.Project, transactions: eligible, projectInvoice: invoice, stage: uiStage, databaseStage: databaseStage);

				// Keeps one stage per StageId. Example: a draft stage with Id 0 and StageId 7
				// finds no match above, so a new stage is built. The invoice still holds saved
				// stage Id 42 for StageId 7, so the new stage takes Id 42 and the old row is
				// removed.
				if (invoice.InvoiceStages.Any(e => e.StageId == invoiceStage.StageId)
				    && invoice.InvoiceStages.All(s => s.Id != invoiceStage.Id))
				{
					var mirror = invoice.InvoiceStages.First(e => e.StageId == invoiceStage.StageId);
					invoiceStage.Id = mirror.Id;
					invoice.InvoiceStages.Remove(mirror);
				}
				
				var preBaseAdjustedPercent = 0m;
				// When the TimesheetRateBasedInvoicing setting is on (default off), a progressive
				// stage already billed beyond its point-in-time fee is also pulled down to that
				// fee.
				var adjustIfLessThanHundred = Setting.GetBoolean("TimesheetRateBasedInvoicing", false);
				var preBillingAdjustmentApplied = false;
				
				// Pre-billing runs only for a progressive snapshot stage with a positive agreed
				// fee that is not in the revised fee proposal, and only when the project does not
				// skip the calculation.
				if (!invoice.Project.SkipPreBillingCalc
				    // Invoice Stage has some fee
				    && invoiceStage.AgreedFee > 0m
				    && invoice.Project.HasSnapshot && invoice.Project.Snapshot.ProjectSnapshotStages?.Count > 0
				    // Exists in project stages (can be changed outside)
				    && !invoice.Project.RevisedFeeProposal.Any(s => s.Stage.StageId == invoiceStage.StageId)
				    // Is Progressive
				    && invoice.Project.Snapshot.ProjectSnapshotStages.Any(s =>
					    s.StageId == invoiceStage.StageId && s.ProjectFeeTypeId == (long) ProjectStageFeeType.Progressive)
				)
				{
					// Status is read at the invoice's To date. A null status leaves the stage
					// amounts untouched.
					var pointInTimeStatus = invoice.Project.GetPointInTimeStageStatus(invoice.To.Date, invoiceStage.StageId);
					if (pointInTimeStatus != null)
					{
						var snapshotStage = invoice.Project.Snapshot.ProjectSnapshotStages.First(
							s => s.StageId == invoiceStage.StageId && s.ProjectFeeTypeId == (long) ProjectStageFeeType.Progressive);
						// The status passes through float before becoming decimal. Example: status
						// 50 and ProjectPercentComplete 80 give 50/100 × 80 = 40, so an agreed fee
						// of 10,000 gives adjustedFee 4,000. With AmountExTax at 3,000,
						// remainingExTax is 1,000.
						var percentageToDate = ((decimal) (float) pointInTimeStatus) / 100m * snapshotStage.ProjectPercentComplete;
						var adjustedFee = invoiceStage.AgreedFee * percentageToDate / 100m;
						var remainingExTax = adjustedFee - invoiceStage.AmountExTax;
						// The GST setting is used as tax per unit of ex-tax amount.
						var taxPerDollar = Setting.GetDecimal("GST");
						// Ex-tax rises to the full adjusted fee, but tax is charged on the
						// increase only. Continuing the example with GST 0.1, AmountExTax becomes
						// 4,000, AmountTax 100 and AmountIncTax 4,100.
						if (remainingExTax > decimal.Zero)
						{
							invoiceStage.AmountExTax = adjustedFee;
							invoiceStage.AmountTax = Math.Round(taxPerDollar * remainingExTax, 2);
							invoiceStage.AmountIncTax = invoiceStage.AmountExTax + invoiceStage.AmountTax;
							preBillingAdjustmentApplied = true;
							preBaseAdjustedPercent = percentageToDate;
						}
						else if (adjustIfLessThanHundred && remainingExTax < decimal.Zero)
						{
							invoiceStage.AmountExTax = adjustedFee;
							invoiceStage.AmountTax = 0m;
							invoiceStage.AmountIncTax = invoiceStage.AmountExTax + invoiceStage.AmountTax; 
							preBillingAdjustmentApplied = true;
							preBaseAdjustedPercent = percentageToDate;
						}
					}
				}

				// The stage is added after the pre-billing step, whether it is new or was taken
				// out by GetInvoiceStage.
				invoice.InvoiceStages.Add(invoiceStage);

				// For a ScaleRate draft stage, rows are matched by the built stage's StageId;
				// otherwise each row's StageId is compared with the built stage's Id. Rows must
				// also share its SpecificStageId, with null read as 0.
				invoice.InvoiceStages.Where(invoiceStageForAdjusting => invoiceStageForAdjusting.StageId ==
				                                                        (uiStage.Type ==
				                                                         StageType.ScaleRate
					                                                        ? invoiceStage.StageId
					                                                        : invoiceStage.Id) && invoiceStageForAdjusting.SpecificStageId == (invoiceStage.SpecificStageId ?? 0))
					.ToList().ForEach(invoiceStageForAdjusting =>
					{
						// Sums every eligible transaction, selected or not, for this stage. A
						// StageId of 0 or less widens the sum to all stages, and a null
						// SpecificStageId widens it to all specific stages. Rounded to cents.
						decimal invoiceTransactionsAmountExTax =
							Math.Round(eligible.Where(e => e.StageId == (invoiceStage.StageId > 0 ? invoiceStage.StageId : e.StageId)
	                        && e.SpecificStageId == (invoiceStage.SpecificStageId ?? e.SpecificStageId)).Sum(e => e.AgreedValueChargeTotalExTax), 2);
						decimal invoiceTransactionsAmountIncTax =
							Math.Round(eligible.Where(e => e.StageId == (invoiceStage.StageId > 0 ? invoiceStage.StageId : e.StageId)
	                        && e.SpecificStageId == (invoiceStage.SpecificStageId ?? e.SpecificStageId)).Sum(e => e.AgreedValueChargeTotalIncTax), 2);

						// Totals shift by the change in the amount, so other contributions to the
						// total are kept. Example: TotalExTax 5,000, AmountExTax 1,200 and a
						// transaction sum of 1,500 give TotalExTax 5,300. This runs after
						// pre-billing, so for a matched stage these sums replace the amounts set
						// there.
						invoiceStageForAdjusting.TotalExTax -= (invoiceStageForAdjusting.AmountExTax - invoiceTransactionsAmountExTax);
						invoiceStageForAdjusting.TotalIncTax -= (invoiceStageForAdjusting.AmountIncTax - invoiceTransactionsAmountIncTax);
						invoiceStageForAdjusting.TotalTax -= (invoiceStageForAdjusting.AmountTax - Math.Round(invoiceTransactionsAmountIncTax - invoiceTransactionsAmountExTax, 2));

						invoiceStageForAdjusting.AmountExTax = invoiceTransactionsAmountExTax;
						invoiceStageForAdjusting.AmountIncTax = invoiceTransactionsAmountIncTax;
						// Tax is derived as inc-tax minus ex-tax rather than summed separately, so
						// the three amounts always agree.
						invoiceStageForAdjusting.AmountTax = Math.Round(invoiceStageForAdjusting.AmountIncTax - invoiceStageForAdjusting.AmountExTax, 2);
					});

				// WE JUST MANUALLY CHANGED THIS USING THE FEE SO WE WANT TO SHOW IT
				if (preBillingAdjustmentApplied)
				{
					// Only after a pre-billing change, the matched rows show the point-in-time
					// percentage (40 in the example) as a fixed value rather than an automatic
					// one. The SpecificStageId filter above is not applied here.
					invoice.InvoiceStages.Where(i => i.StageId == (uiStage.Type == StageType.ScaleRate ? invoiceStage.StageId : invoiceStage.Id))
						.ToList()
						.ForEach(i =>
						{
							i.AutoInvoicedPercent = false;
							i.InvoicedPercent = preBaseAdjustedPercent;
						});
				}
			});

			// Transactions not touched by GetInvoiceStage (of stages absent from the draft, or not
			// listed in it) keep the Selected value the repository gave them.
			var transactionsInvoice = eligible.Where(t => t.Selected).ToList();
			// Recalculates the invoice totals from the selected transactions. It may throw a
			// ValidationException.
			updateInvoiceTotalsWithPreBillingAndTaxCalculutions(invoice, transactionsInvoice, throwValidationExceptions: true);
			measureDuration.Progress(prefixMsg + "-After-Pre-Billing");
			
			if (settingFailure != "")
			{
				// Substring(1) drops the first character of the collected text.
				throw new ValidationException("settings adjusted, cannot go over 100% on " +
				                              settingFailure.Substring(1));
			}
			
			measureDuration.Stop();
		}

		/// <summary>
		/// The invoice stage kept on the invoice for one stage of the draft. A stage already on the
		/// invoice (databaseStage) takes the draft's values and is taken out of the invoice's list,
		/// so that the caller's Add puts it back once; any other stage is built new from the
		/// draft's values, with the active project manager as its manager when it has none (as
		/// setInvoiceStages does). The stage's eligible transactions that the draft lists then take
		/// the draft's selection: a selected one goes on this invoice and stage with the draft's
		/// figures, any other goes back to unbilled work with its draft and invoice figures
		/// cleared. Their Selected flag tells the caller which transactions the invoice bills.
		/// </summary>
		private InvoiceStage GetInvoiceStage(long organisationId, Project project, List<Transaction> transactions, Invoice projectInvoice, InvoiceStage stage, InvoiceStage databaseStage)
		{
			InvoiceStage invoiceStage;
			if (databaseStage != null)
			{
				projectInvoice.InvoiceStages.Remove(databaseStage);
				invoiceStage = databaseStage;
				invoiceStage.TaxRuleId = stage.TaxRuleId;
				invoiceStage.AmountAdjustment = stage.AmountAdjustment;
				invoiceStage.TotalExTax = stage.TotalExTax;
				invoiceStage.PrebillingOption = stage.PrebillingOption;
				invoiceStage.InvoicedPercent = stage.InvoicedPercent;
				invoiceStage.AutoInvoicedPercent = stage.AutoInvoicedPercent;
				invoiceStage.Sort = stage.Sort;
				invoiceStage.Phase = stage.Phase;
				invoiceStage.PhaseDescription = stage.PhaseDescription;
			}
			else
			{
				// For a new stage with no manager, a new stage-manager ProjectContact is created
				// for this StageId from the first active project manager, and the draft stage
				// takes that manager's ContactId. With no active manager, ManagerId stays 0.
				if (stage.ManagerId == 0)
				{
					var projectManager = project.ProjectContacts.Where(p => p.IsManager && p.IsActive).FirstOrDefault();
					if (projectManager != null)
					{
						_unitOfWork.ProjectContacts.Create(projectManager.OrganisationId, projectManager.ProjectId, (ProjectContact createdManager) => {
							createdManager.IsStageManager = true;
							createdManager.StageId = stage.StageId;
							createdManager.ContactId = projectManager.ContactId;
							createdManager.PersonnelContactId = projectManager.PersonnelContactId;
							createdManager.ContactRoleId = projectManager.ContactRoleId;
							createdManager.IsActive = true;
						});
						stage.ManagerId = projectManager.ContactId;
					}
				}

				// Amounts and totals by tax are not set from the draft here. The recompute in
				// updateDraftInvoice fills AmountExTax, AmountTax and AmountIncTax afterwards.
				invoiceStage = new InvoiceStage
				{
					OrganisationId = organisationId,
					InvoiceId = projectInvoice.Id,
					StageId = stage.StageId,
					OfficeId = stage.OfficeId,
					Name = stage.Name,
					AgreedFee = stage.AgreedFee,
					TaxRuleId = stage.TaxRuleId,
					StatusId = stage.StatusId,
					ManagerId = stage.ManagerId,
					TotalExTax = stage.TotalExTax,
					AmountAdjustment = stage.AmountAdjustment,
					Percent = stage.Percent,
					InvoicedPercent = stage.InvoicedPercent,
					AutoInvoicedPercent = stage.AutoInvoicedPercent,
					FeeTypeId = stage.FeeTypeId,
					DisciplineId = stage.DisciplineId,
					CostCentreId = stage.CostCentreId,
					Sort = stage.Sort,
					Phase = stage.Phase,
					PhaseDescription = stage.PhaseDescription,
					Cap = stage.Cap,
					Residual = stage.Residual,
					PreviouslyInvoiced = stage.PreviouslyInvoiced,
					PrebillingOption = stage.PrebillingOption
				};
			}
			// Set on both the reused and the new stage. IsSelected gates every transaction
			// selection below.
			invoiceStage.IsSelected = stage.IsSelected;
			invoiceStage.SpecificStageId = stage.SpecificStageId;

			// A draft stage with null Transactions is treated as empty, so none of its eligible
			// transactions are updated or have Selected changed.
			var draftTransactions = stage.Transactions ?? new List<Transaction>();
			transactions.Where(t => t.StageId == invoiceStage.StageId).ToList().ForEach(eligibleTransaction =>
			{
				// A transaction the draft does not list is left as it is.
				var draftTransaction = draftTransactions.FirstOrDefault(t => t.Id == eligibleTransaction.Id);
				if (draftTransaction == null)
				{
					return;
				}

				// Both the stage and the transaction must be selected. Deselecting the stage sends
				// every listed transaction back, even those ticked in the draft.
				var selected = invoiceStage.IsSelected && draftTransaction.Selected;
				_unitOfWork.Transactions.Update(organisationId, eligibleTransaction.Id, true, (Transaction transaction) =>
				{
					if (selected)
					{
						transaction.Invoice = projectInvoice;
						transaction.InvoiceStage = invoiceStage;
						transaction.InvoiceRateId = draftTransaction.InvoiceRateId;
						transaction.Note = draftTransaction.Note;
						// Both the value total and the ex-tax total take the draft's ex-tax total.
						transaction.DraftInvoiceValueTotal = draftTransaction.DraftInvoiceTotalExTax;
						transaction.DraftInvoiceTotalExTax = draftTransaction.DraftInvoiceTotalExTax;
						transaction.DraftInvoiceDate = projectInvoice.Date;
						transaction.DraftInvoiceNumber = projectInvoice.InvoiceNumber;
						transaction.DraftInvoiceLocked = draftTransaction.DraftInvoiceLocked;

						// Works out units and unit value from the rate, the date, the draft total
						// and the draft units. A null result leaves the variation, units and
						// values as they were.
						var units = _unitOfWork.Rates.CalculateUnitsAndUnitValue(organisationId, transaction.ProjectId, transaction.StageId,
							transaction.InvoiceRateId, transaction.Date, draftTransaction.DraftInvoiceTotalExTax, draftTransaction.DraftInvoiceUnits);
						if (units != null)
						{
							transaction.InvoiceRateVariationId = units.Rate.RateVariationId;
							transaction.DraftInvoiceUnits = units.Units;
							transaction.DraftInvoiceRateValue = units.UnitValue;
							transaction.DraftInvoiceValue = units.UnitValue;
						}
						// Taken after the units step, so the original value records the
						// recalculated unit value.
						transaction.DraftInvoiceOriginalValue = transaction.DraftInvoiceValue;
						transaction.DraftInvoiceOriginalValueTotal = transaction.DraftInvoiceValueTotal;

						// On a draft invoice
						transaction.StatusId = 55;
					}
					else
					{
						// Both the navigation properties and the foreign keys are cleared, so
						// neither keeps the old link.
						transaction.Invoice = null;
						transaction.InvoiceId = null;
						transaction.InvoiceStage = null;
						transaction.InvoiceStageId = null;
						// Unbilled
						transaction.StatusId = 20;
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
						// Runs after the invoice and revenue fields are zeroed and the status is
						// reset.
						resetTransactionDetails(transaction);
					}
				}, false, false, eligibleTransaction);
				// Flags the in-memory instance that updateDraftInvoice filters for its totals.
				eligibleTransaction.Selected = selected;
			});

			return invoiceStage;
		}
		
		/// <summary>
		/// Checks run in order and throw a ValidationException with localized text on the first
		/// failure. Contact, attention and numbering rule must be non-zero. To compares with From
		/// by date only, so the same day with an earlier time passes. A due date and terms are
		/// required, and the exchange rate must be positive.
		/// </summary>
		private void validateDraftInvoice(Invoice draft)
		{
			if (draft.ContactId == 0L)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Contact));
			}

			if (draft.AttentionId == 0L)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.AttentionOf));
			}

			if (draft.NumberingId == 0L)
			{
				throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.InvoiceNumberRule));
			}

			if (draft.To.Date < draft.From.Date)
			{
				throw new ValidationException(Strings.InvoiceToDateCannotBeEarlierThanFromDate);
			}

            if (draft.DueDate == DateTime.MinValue || draft.InvoiceTermId == 0L)
            {
                throw new ValidationException(Strings.InvoiceMustHaveValidDueDate);
            }

            if (draft.ExchangeRate <= 0M)
            {
                throw new ValidationException(Strings.Enter_Exchange_Rate);
            }
        }

		/// <summary>
		/// An Id above zero means the credit already exists and is saved; otherwise a new draft
		/// credit invoice is created.
		/// </summary>
		public InvoiceCredit UpdateInvoiceCreditDraft(long organisationId, InvoiceCredit credit)
		{
			if (credit.Id > 0)
			{
				return SaveInvoiceCreditDraft(organisationId, credit);
			}

			return AddInvoiceCreditDraft(organisationId, credit);
		}

		private InvoiceCredit AddInvoiceCreditDraft(long organisationId, InvoiceCredit credit)
		{
			var audit = new ObjectAuditer();

			// A missing parent invoice is a plain Exception, not a validation error.
			var invoice = GetById(organisationId, credit.ParentInvoiceId);
			if (invoice == null)
			{
				throw new Exception(Strings.RecordNotFound);
			}

			// A credit date before the parent's date (date parts only) is returned as a validation
			// error and nothing is created. Without a credit date the check is skipped and the new
			// invoice is dated now.
			if (credit.CreditDetails.CreditDate.HasValue && credit.CreditDetails.CreditDate.GetValueOrDefault().Date < invoice.Date.Date)
			{
				credit.ValidationErrors.Add(Strings.CreditDateCannotBeEarlierThanInvoiceDateError);
				return credit;
			}

			// A number is assigned only when the credit has no full number yet. An existing number
			// is used as given.
			if (string.IsNullOrEmpty(credit.CreditDetails.FullNumber))
			{
				var assignedNumber = AssignCreditNumber(invoice.OrganisationId, credit.Id, credit.CreditDetails.NumberingId, credit.CreditDetails.Number);

				credit.CreditDetails.FullNumber = assignedNumber.FullNumber;
				credit.CreditDetails.Prefix = assignedNumber.Prefix;
				credit.CreditDetails.Number = assignedNumber.Number;
				credit.CreditDetails.NumberFormatted = assignedNumber.NumberFormatted;
			}
			
			var createdInvoice = _unitOfWork.Invoices.Create(invoice.OrganisationId, created =>
			{
				created.ParentInvoiceId = invoice.Id;
				created.ABN = invoice.ABN;

				// The parent's address is copied into a new Address rather than shared with the
				// credit.
				created.Address = invoice.Address != null ? new Address
				{
					Address1 = invoice.Address.Address1,
					Address2 = invoice.Address.Address2,
					AddressTypeId = invoice.Address.AddressTypeId,
					Country = invoice.Address.Country,
					Latitude = invoice.Address.Latitude,
					Longitude = invoice.Address.Longitude,
					State = invoice.Address.State,
					Town = invoice.Address.Town,
					ZipCode = invoice.Address.ZipCode
				} : null;
				created.AttentionId = invoice.AttentionId;
				created.ContactId = invoice.ContactId;
				created.CurrencyId = invoice.CurrencyId;
				// Date and DueDate are the same, and PaymentDays is 0.
				created.Date = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.DueDate = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.ExchangeRate = invoice.ExchangeRate;
				created.From = invoice.From;
				created.To = invoice.To;
				created.InvoiceNumber = credit.CreditDetails.FullNumber;
				created.InvoiceTermId = invoice.InvoiceTermId;
				created.Number = credit.CreditDetails.Number;
				created.NumberingId = credit.CreditDetails.NumberingId;
				created.PaymentDays = 0;
				created.Prefix = credit.CreditDetails.Prefix;
				created.ProjectId = invoice.ProjectId;
				created.OfficeId = invoice.OfficeId;
				created.InvoiceType = "C";
				created.Status = "DRAFT";
				created.TotalExTax = credit.Totals.TotalExTax;
				created.TotalTax = credit.Totals.TotalTax;
				created.TotalIncTax = credit.Totals.TotalIncTax;
				created.OwingIncTax = credit.Totals.OwingTotalIncTax;
				// An empty reason falls back to the parent's text.
				created.Text = string.IsNullOrEmpty(credit.CreditDetails.Reason) ? invoice.Text : credit.CreditDetails.Reason;

				invoice.InvoiceStages.ToList().ForEach(s =>
				{
					// Every parent stage needs a credit stage with the same Id in credit.Stages,
					// because match is dereferenced below.
					var match = credit.Stages.Where(stage => stage.Id == s.Id).FirstOrDefault();
					// Amount and Credits fields take the credit figures, while the Total fields
					// keep the parent stage's billed amounts for reference.
					created.InvoiceStages.Add(new InvoiceStage
					{
						OrganisationId = s.OrganisationId,
						AgreedFee = s.AgreedFee,
						AmountExTax = match.CreditExTax,
						AmountTax = match.CreditTax,
						AmountIncTax = match.CreditIncTax,
						AutoInvoicedPercent = false,
						Budget = 0.0M,
						BudgetRemaining = 0.0M,
						Cap = 0.0M,
						CostCentreId = s.CostCentreId,
						CreditsExTax = match.CreditExTax,
						CreditsTax = match.CreditTax,
						CreditsIncTax = match.CreditIncTax,
						CreditsPercent = match.CreditsPercent,
						DisciplineId = s.DisciplineId,
						FeeTypeId = s.FeeTypeId,
						ManagerId = s.ManagerId,
						PhaseDescription = s.PhaseDescription,
						Name = s.Name,
						Phase = s.Phase,
						Sort = s.Sort,
						StageId = s.StageId,
						OfficeId = s.OfficeId,
						StatusId = s.StatusId,
						TaxRuleId = s.TaxRuleId,
						Residual = s.Residual,
						TotalExTax = s.AmountExTax,
						TotalIncTax = s.AmountIncTax,
						TotalTax = s.AmountTax,
						PreviouslyInvoiced = s.NetInvoiceTotalExTax
					});
				});
			});

			audit.AddText(string.Format("Draft credit note '{0}' created", createdInvoice.InvoiceNumber));

			if (!string.IsNullOrEmpty(audit.ToString()))
			{
				// Logged under the current user's name and full name against the parent's project.
				_table.ProjectAudits.Add(organisationId, invoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), audit.ToString());
			}

			// Saved before the new invoice's Id is copied back and the document is printed.
			_unitOfWork.SaveChanges();

			credit.Id = createdInvoice.Id;

			PrintInvoiceSilent(organisationId, createdInvoice, false);

			// DocumentId is read only after printing.
			credit.DocumentId = createdInvoice.DocumentId;
			return credit;
		}

		/// <summary>
		/// Cancels the parent in full with a "D" invoice in CANCELLED status. Unlike a credit
		/// draft, no credit-date check is made and stage figures come from the parent alone, not
		/// from credit.Stages.
		/// </summary>
		public InvoiceCredit CancelInvoice(long organisationId, InvoiceCredit credit)
		{
			var audit = new ObjectAuditer();

			var invoice = GetById(organisationId, credit.ParentInvoiceId);
			if (invoice == null)
			{
				throw new Exception(Strings.RecordNotFound);
			}

			if (string.IsNullOrEmpty(credit.CreditDetails.FullNumber))
			{
				var assignedNumber = AssignCreditNumber(invoice.OrganisationId, credit.Id, credit.CreditDetails.NumberingId, credit.CreditDetails.Number);

				credit.CreditDetails.FullNumber = assignedNumber.FullNumber;
				credit.CreditDetails.Prefix = assignedNumber.Prefix;
				credit.CreditDetails.Number = assignedNumber.Number;
				credit.CreditDetails.NumberFormatted = assignedNumber.NumberFormatted;
			}

			var createdInvoice = _unitOfWork.Invoices.Create(invoice.OrganisationId, created =>
			{
				created.ParentInvoiceId = invoice.Id;
				created.ABN = invoice.ABN;

				created.Address = invoice.Address != null ? new Address
				{
					Address1 = invoice.Address.Address1,
					Address2 = invoice.Address.Address2,
					AddressTypeId = invoice.Address.AddressTypeId,
					Country = invoice.Address.Country,
					Latitude = invoice.Address.Latitude,
					Longitude = invoice.Address.Longitude,
					State = invoice.Address.State,
					Town = invoice.Address.Town,
					ZipCode = invoice.Address.ZipCode
				} : null;
				created.AttentionId = invoice.AttentionId;
				created.ContactId = invoice.ContactId;
				created.CurrencyId = invoice.CurrencyId;
				created.Date = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.DueDate = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.ExchangeRate = invoice.ExchangeRate;
				created.From = invoice.From;
				created.To = invoice.To;
				created.InvoiceNumber = credit.CreditDetails.FullNumber;
				created.InvoiceTermId = invoice.InvoiceTermId;
				created.Number = credit.CreditDetails.Number;
				created.NumberingId = credit.CreditDetails.NumberingId;
				created.PaymentDays = 0;
				created.Prefix = credit.CreditDetails.Prefix;
				created.ProjectId = invoice.ProjectId;
				created.OfficeId = invoice.OfficeId;
				created.InvoiceType = "D";
				created.Status = "CANCELLED";
				created.AmountExTax = 0m;
				created.AmountIncTax = 0m;
				created.AmountTax = 0m;
				// Totals are the parent's amounts negated, while its own amounts and amount owing
				// are zero. Example: a parent with AmountExTax 1,000 gives TotalExTax −1,000.
				created.TotalExTax = -1 * invoice.AmountExTax;
				created.TotalTax = -1 * invoice.AmountTax;
				created.TotalIncTax = -1 * invoice.AmountIncTax;
				created.OwingIncTax = 0m;
				created.Text = string.IsNullOrEmpty(credit.CreditDetails.Reason) ? invoice.Text : credit.CreditDetails.Reason;

				invoice.InvoiceStages.ToList().ForEach(s =>
				{
					// Stage amounts and credits are the parent stage's amounts negated, while the
					// Total fields keep the positive parent amounts. Example: 1,000 gives
					// AmountExTax −1,000, CreditsExTax −1,000 and TotalExTax 1,000.
					created.InvoiceStages.Add(new InvoiceStage
					{
						OrganisationId = s.OrganisationId,
						AgreedFee = s.AgreedFee,
						AmountExTax = -1 * s.AmountExTax,
						AmountTax = -1 * s.AmountTax,
						AmountIncTax = -1 * s.AmountIncTax,
						AutoInvoicedPercent = false,
						Budget = 0.0M,
						BudgetRemaining = 0.0M,
						Cap = 0.0M,
						CostCentreId = s.CostCentreId,
						CreditsExTax = -1 * s.AmountExTax,
						CreditsTax = -1 * s.AmountTax,
						CreditsIncTax = -1 * s.AmountIncTax,
						CreditsPercent = 0,
						DisciplineId = s.DisciplineId,
						FeeTypeId = s.FeeTypeId,
						ManagerId = s.ManagerId,
						PhaseDescription = s.PhaseDescription,
						Name = s.Name,
						Phase = s.Phase,
						Sort = s.Sort,
						StageId = s.StageId,
						OfficeId = s.OfficeId,
						StatusId = s.StatusId,
						TaxRuleId = s.TaxRuleId,
						Residual = s.Residual,
						TotalExTax = s.AmountExTax,
						TotalIncTax = s.AmountIncTax,
						TotalTax = s.AmountTax,
						PreviouslyInvoiced = s.NetInvoiceTotalExTax
					});
				});

				// Return transactions to work in progress
				var transactions = _unitOfWork.Transactions.GetInvoiceTransactions(organisationId, invoice.Id);
				// Done inside the Create callback, before the single SaveChanges below, so the
				// returned transactions and the cancellation are saved together.
				transactions.ToList().ForEach(t =>
				{
					_unitOfWork.Transactions.ReturnToWipFromInvoice(t.OrganisationId, t);
				});
			});
			audit.AddText(string.Format("Cancel '{0}' created for Invoice '{1}'.", createdInvoice.InvoiceNumber, invoice.InvoiceNumber));

			if (!string.IsNullOrEmpty(audit.ToString()))
			{
				_table.ProjectAudits.Add(organisationId, invoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), audit.ToString());
			}

			_unitOfWork.SaveChanges();
			
			PrintInvoiceSilent(organisationId, createdInvoice, false);
			credit.DocumentId = createdInvoice.DocumentId;
			credit.Id = createdInvoice.Id;
			return credit;
		}

		/// <summary>
		/// Writes off the parent with a "W" invoice in WRITTENOFF status. Its totals are built up
		/// from the per-stage credits, and its own amounts and amount owing are zero.
		/// </summary>
		public InvoiceCredit WriteOffInvoice(long organisationId, InvoiceCredit credit)
		{
			var audit = new ObjectAuditer();

			var invoice = GetById(organisationId, credit.ParentInvoiceId);
			if (invoice == null)
			{
				throw new Exception(Strings.RecordNotFound);
			}

			if (string.IsNullOrEmpty(credit.CreditDetails.FullNumber))
			{
				var assignedNumber = AssignCreditNumber(invoice.OrganisationId, credit.Id, credit.CreditDetails.NumberingId, credit.CreditDetails.Number);

				credit.CreditDetails.FullNumber = assignedNumber.FullNumber;
				credit.CreditDetails.Prefix = assignedNumber.Prefix;
				credit.CreditDetails.Number = assignedNumber.Number;
				credit.CreditDetails.NumberFormatted = assignedNumber.NumberFormatted;
			}

			var createdInvoice = _unitOfWork.Invoices.Create(invoice.OrganisationId, created =>
			{
				created.ParentInvoiceId = invoice.Id;
				created.ABN = invoice.ABN;

				created.Address = invoice.Address != null ? new Address
				{
					Address1 = invoice.Address.Address1,
					Address2 = invoice.Address.Address2,
					AddressTypeId = invoice.Address.AddressTypeId,
					Country = invoice.Address.Country,
					Latitude = invoice.Address.Latitude,
					Longitude = invoice.Address.Longitude,
					State = invoice.Address.State,
					Town = invoice.Address.Town,
					ZipCode = invoice.Address.ZipCode
				} : null;
				created.AttentionId = invoice.AttentionId;
				created.ContactId = invoice.ContactId;
				created.CurrencyId = invoice.CurrencyId;
				created.Date = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.DueDate = credit.CreditDetails.CreditDate.GetValueOrDefault(DateTime.Now);
				created.ExchangeRate = invoice.ExchangeRate;
				created.From = invoice.From;
				created.To = invoice.To;
				created.InvoiceNumber = credit.CreditDetails.FullNumber;
				created.InvoiceTermId = invoice.InvoiceTermId;
				created.Number = credit.CreditDetails.Number;
				created.NumberingId = credit.CreditDetails.NumberingId;
				created.PaymentDays = 0;
				created.Prefix = credit.CreditDetails.Prefix;
				created.ProjectId = invoice.ProjectId;
				created.OfficeId = invoice.OfficeId;
				created.InvoiceType = "W";
				created.Status = "WRITTENOFF";
				created.AmountExTax = 0m;
				created.AmountIncTax = 0m;
				created.AmountTax = 0m;
				created.OwingIncTax = 0m;
				created.Text = string.IsNullOrEmpty(credit.CreditDetails.Reason) ? invoice.Text : credit.CreditDetails.Reason;

				invoice.InvoiceStages.ToList().ForEach(s =>
				{
					// As in AddInvoiceCreditDraft, each parent stage needs a credit stage with the
					// same Id.
					var match = credit.Stages.Where(stage => stage.Id == s.Id).FirstOrDefault();
					// Credit and total figures are rounded to 4 places. The tax fields are left
					// for the lines below to derive.
					var invoiceStage = new InvoiceStage
					{
						OrganisationId = s.OrganisationId,
						AgreedFee = s.AgreedFee,
						AmountIncTax = Math.Round(match.CreditIncTax, 4),
						AmountExTax = Math.Round(match.CreditExTax, 4),
						AutoInvoicedPercent = false,
						Budget = 0.0M,
						BudgetRemaining = 0.0M,
						Cap = 0.0M,
						CostCentreId = s.CostCentreId,
						CreditsExTax = Math.Round(match.CreditExTax, 4),
						CreditsIncTax = Math.Round(match.CreditIncTax, 4),
						CreditsPercent = match.CreditsPercent,
						DisciplineId = s.DisciplineId,
						FeeTypeId = s.FeeTypeId,
						ManagerId = s.ManagerId,
						PhaseDescription = s.PhaseDescription,
						Name = s.Name,
						Phase = s.Phase,
						Sort = s.Sort,
						StageId = s.StageId,
						OfficeId = s.OfficeId,
						StatusId = s.StatusId,
						TaxRuleId = s.TaxRuleId,
						Residual = s.Residual,
						TotalExTax = Math.Round(s.AmountExTax, 4),
						TotalIncTax = Math.Round(s.AmountIncTax, 4),
						PreviouslyInvoiced = s.NetInvoiceTotalExTax
					};
					// Each tax is inc-tax minus ex-tax after rounding, so the three figures agree.
					// Example: inc 110.00004 and ex 100.00001 round to 110.0000 and 100.0000,
					// giving tax 10.0000.
					invoiceStage.AmountTax = Math.Round(invoiceStage.AmountIncTax - invoiceStage.AmountExTax, 4);
					invoiceStage.CreditsTax = Math.Round(invoiceStage.CreditsIncTax - invoiceStage.CreditsExTax, 4);
					invoiceStage.TotalTax = Math.Round(invoiceStage.TotalIncTax - invoiceStage.TotalExTax, 4);

					// Each stage's credits are added to the new invoice's totals, so those totals
					// equal the sum over its stages.
					created.TotalExTax += invoiceStage.CreditsExTax;
					created.TotalTax += invoiceStage.CreditsTax;
					created.TotalIncTax += invoiceStage.CreditsIncTax;

					created.InvoiceStages.Add(invoiceStage);
				});
			});

			audit.AddText(string.Format("Write off '{0}' created for Invoice '{1}'.", createdInvoice.InvoiceNumber, invoice.InvoiceNumber));

			if (!string.IsNullOrEmpty(audit.ToString()))
			{
				_table.ProjectAudits.Add(organisationId, invoice.ProjectId, _unitOfWork.CurrentUser.UserName, _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName), audit.ToString());
			}

			// Saved before the Id is copied back, the document is printed and its DocumentId is
			// read.
			_unitOfWork.SaveChanges();

			credit.Id = createdInvoice.Id;

			PrintInvoiceSilent(organisationId, createdInvoice, false);

			credit.DocumentId = createdInvoice.DocumentId;
			return credit;
		}
	}
}
