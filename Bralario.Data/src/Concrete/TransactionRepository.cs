/*
 * Creates, updates, deletes, recalculates and pages time, cash, travel, office-expense and bill
 * transactions for an organisation, working through an Entity Framework context and a unit of work
 * that supplies the related repositories. Create, CreateForImport and CreateForMigration each
 * build or take a transaction, resolve its rates and rate variations, and add it to the context;
 * none of them saves it. Create, CreateForMigration and Update share one sequence: validation,
 * then calculateCostFast for tax rules, cost rate, rate variations and cost figures, then
 * calculateChargeFast, then the status description. Create (unless SuppressAPITasks is set),
 * Update and Delete then clear the organisation's timesheet summary cache and reset organisation,
 * project and staff statistics.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using ENTITY = Bralario.Models.Transaction;
using ABSTRACT = Bralario.Data.Abstract.ITransactionRepository;
using Newtonsoft.Json;
using Bralario.Infrastructure;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using models = Bralario.Models;
using TIMEV8CRITERIA = Bralario.Models.TransactionsCriteria;
using Bralario.Resources;
using Bralario.L10n;
using config = System.Configuration.ConfigurationManager;

namespace Bralario.Data.Concrete
{
	public partial class TransactionRepository : EfRepository<IPracticeDbContext, ENTITY>, ABSTRACT
	{
		/// <summary>
		/// Supplies the related repositories (stages, rates, staff, tax rules and others) and the
		/// current user; it is passed in by the caller, not created here.
		/// </summary>
		private IDatabaseUnitOfWork unitOfWork;
		/// <summary>
		/// The same context that is passed to the base repository, held under its interface type.
		/// </summary>
		private IPracticeDbContext db;
		/// <summary>
		/// Computes the charge side of each transaction in calculateChargeFast; one instance is
		/// built per repository.
		/// </summary>
		private ITransactionChargeCalculator transactionChargeCalculator;
		private Dictionary<string, models.Task> _createdTasks = new Dictionary<string, models.Task>();
		private DateTime? transactionLockedDateTime;
		private bool transactionLockedLoaded;
		private models.Rate systemRate;

		/// <summary>
		/// Both dependencies come from the caller, and the charge calculator is the only
		/// collaborator this class builds itself.
		/// </summary>
		public TransactionRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork) : base(context)
		{
			this.unitOfWork = unitOfWork;
			db = context;
			transactionChargeCalculator = new TransactionChargeCalculator();
		}

		/// <summary>
		/// Prepares an already populated transaction for import. It resolves the rate, invoice rate
		/// and cost rate variations, forces ProRataRatio to 1, fills WIP values for approved or
		/// draft-invoice work and records the submitting staff member. It skips the validation and
		/// cost calculations that Create runs.
		/// </summary>
		public ENTITY CreateForImport(long organisationId, ENTITY transaction)
		{
			// Set the Rate Variation ids to the appropriate value
			if (transaction.RateId > 0)
			{
				// The rate group is only read from the stage when StageId is set; a missing stage
				// gives null, which is passed on as 0.
				long? rateGroupId = transaction.StageId > 0 ? unitOfWork.Stages.GetById(organisationId, transaction.StageId)?.RateGroupId : null;

				// An unset RateDate (DateTime.MinValue) falls back to a fixed date from IntToDate,
				// so the lookup always gets a real date; null contact and staff ids are passed as
				// 0.
				transaction.RateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(
						organisationId,
						transaction.RateId,
						transaction.RateDate == DateTime.MinValue
							? 19010101.IntToDate()
							: transaction.RateDate.Date,
						transaction.ProjectId,
						transaction.StageId,
						transaction.ContactId ?? 0,
                        transaction.StaffId ?? 0,
						rateGroupId ?? 0);
				transaction.RateVariationId = transaction.RateVariation.Id;

				// The invoice rate variation is only resolved inside the RateId check. A
				// transaction with an invoice rate but no rate keeps whatever invoice variation it
				// arrived with.
				if (transaction.InvoiceRateId > 0)
				{
					transaction.InvoiceRateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(
						 organisationId,
						 transaction.InvoiceRateId,
						 transaction.RateDate == DateTime.MinValue
							 ? 19010101.IntToDate()
							 : transaction.RateDate.Date,
						 transaction.ProjectId,
						 transaction.StageId,
						 transaction.ContactId ?? 0,
						 transaction.StaffId ?? 0,
						 rateGroupId ?? 0);
					transaction.InvoiceRateVariationId = transaction.InvoiceRateVariation.Id;
				}
			}
			if (transaction.CostRateId > 0)
			{
				// The cost rate variation is looked up with zeros for project, stage, contact,
				// staff and rate group, so only the rate and CostDate select it; calculateCostFast
				// uses the same unscoped lookup.
				transaction.CostRateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(
						organisationId,
						transaction.CostRateId,
						transaction.CostDate == DateTime.MinValue
							? 19010101.IntToDate()
							: transaction.CostDate.Date,
						0,
						0,
						0,
						0,
						0);
				transaction.CostRateVariationId = transaction.CostRateVariation.Id;
			}
			transaction.OrganisationId = organisationId;
			transaction.ProRataRatio = 1;

			// set the WipValue for transaction in Approved status
			if (!transaction.Project_IsOfficeProject)
			{
				// Office projects get no WIP values here. For other projects, only Approved and
				// DraftInvoice statuses copy Value and ValueTotal into the WIP fields, and other
				// statuses keep what was supplied.
				if (transaction.StatusId == WellKnownConstants.TransactionStatus.Approved || transaction.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice)
				{
					transaction.WipValue = transaction.Value;
					transaction.WipValueTotal = transaction.ValueTotal;
				}
			}

			// The current user is matched to a staff record by user name; when none matches,
			// SubmittedByStaffId is left as supplied.
			var submittingStaff = unitOfWork.Staff.FindByUserName(transaction.OrganisationId, unitOfWork.CurrentUser.UserName);
			if (submittingStaff != null)
			{
				transaction.SubmittedByStaffId = submittingStaff.Id;
			}

			// Add the transaction to the context
			Context.Transactions.Add(transaction);
			// The entity has only been added to the context; nothing in this method saves it.
			return transaction;
		}

		/// <summary>
		/// Builds a transaction for data migration. It seeds defaults, lets onCreated fill in the
		/// fields, and checks each reference in turn, throwing on the first failure. It then pins
		/// CostDate and RateDate to Date and runs the same cost, charge, status and note steps as
		/// Create. Overtime, rate, task and variation lookups here use the Cached repository
		/// methods.
		/// </summary>
		public ENTITY CreateForMigration(long organisationId, Action<ENTITY> onCreated)
		{
			var transaction = new ENTITY
			{
				OrganisationId = organisationId,
				Date = unitOfWork.CurrentUser.UserNow.Date,
				IsActive = true,
				ProRataRatio = 1
			};
			// The organisation's default overtime is applied before onCreated, so the callback can
			// see it or replace OvertimeId; with no default, OvertimeId is 0.
			transaction.Overtime = unitOfWork.Overtimes.DefaultCached(organisationId);
			transaction.OvertimeId = transaction.Overtime != null ? transaction.Overtime.Id : 0;

			onCreated(transaction);

			// A GroupId set by the callback is kept; otherwise each transaction gets its own new
			// GUID.
			if (string.IsNullOrEmpty(transaction.GroupId))
			{
				transaction.GroupId = Guid.NewGuid().ToString();
			}

			// If the callback changed OvertimeId on a time transaction, the matching Overtime is
			// loaded so that calculateCostFast uses the right CostFactor.
			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time && transaction.Overtime.Id != transaction.OvertimeId)
				transaction.Overtime = unitOfWork.Overtimes.GetByIdCached(organisationId, transaction.OvertimeId);

			// Time, cash and travel transactions need a staff member. A null StaffId is not equal
			// to 0, so it does not trigger this exception.
			if ((transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time
					|| transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash
					|| transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel
					) && transaction.StaffId == 0)
			{
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Staff));
			}

			if (transaction.ProjectId == 0)
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Project));
			transaction.Project = unitOfWork.Projects.GetByIdForMigration(organisationId, transaction.ProjectId);
			if (transaction.Project == null)
				throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Project));

			// The project's office fills OfficeId and StaffOfficeId only where the callback left
			// them unset.
			var officeId = transaction.Project.OfficeId;

			if (!transaction.OfficeId.HasValue)
				transaction.OfficeId = officeId;

			if (!transaction.StaffOfficeId.HasValue)
				transaction.StaffOfficeId = officeId;

			transaction.CostRate = unitOfWork.Rates.GetByIdCached(organisationId, transaction.CostRateId);
			if (transaction.CostRate == null)
				throw new ValidationException("The cost rate not found");

			// When ids match, the already loaded cost rate object is reused instead of doing
			// another lookup, and the invoice rate below is matched the same way. For example,
			// CostRateId 5, RateId 5 and InvoiceRateId 7 cost one lookup for 5 and one for 7.
			if (transaction.RateId == transaction.CostRateId)
			{
				transaction.Rate = transaction.CostRate;
			}
			else
			{
				transaction.Rate = unitOfWork.Rates.GetByIdCached(organisationId, transaction.RateId);
				if (transaction.Rate == null)
					throw new ValidationException("The rate not found");
			}

			if (transaction.InvoiceRateId == transaction.CostRateId)
			{
				transaction.InvoiceRate = transaction.CostRate;
			}
			else if (transaction.InvoiceRateId == transaction.RateId)
			{
				transaction.InvoiceRate = transaction.Rate;
			}
			else
			{
				transaction.InvoiceRate = unitOfWork.Rates.GetByIdCached(organisationId, transaction.InvoiceRateId);
				if (transaction.InvoiceRate == null)
					throw new ValidationException("The invoice rate not found");
			}

			if (transaction.StageId == 0)
				throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Stage));
			transaction.Stage = unitOfWork.Stages.GetByIdForMigration(organisationId, transaction.ProjectId, transaction.StageId);
			if (transaction.Stage == null)
				throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Stage));

			// ensure the stage is for the project
			if (transaction.Stage.ProjectId != transaction.ProjectId)
				throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Stage));

			// Time transactions need a task that exists in the project and sits under the
			// transaction's stage; other types skip the task checks.
			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
			{
				var taskId = transaction.TaskId ?? 0;
				if (taskId == 0)
				{
					TraceLogger.LogError("TaskId is null or 0. Task is required for transaction with type = Time");
					throw new ValidationException($"{Strings.XYZIsRequired.FormatString(Strings.Task)} for transaction with type = time. But got taskId {taskId}");
				}

				var task = unitOfWork.Tasks.GetByIdCached(organisationId, transaction.ProjectId, taskId);
				if (task == null)
					throw new ValidationException("The task not found");
				transaction.Task = task;

				if (transaction.Task == null && unitOfWork.TimesheetTasks.GetbyIdCached(organisationId, taskId) == null)
				{
					throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));
				}
				
				if (transaction.Task.StageId != transaction.Stage.Id)
					throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));
			}

			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time && transaction.Overtime.Id != transaction.OvertimeId)
				transaction.Overtime = unitOfWork.Overtimes.GetByIdCached(organisationId, transaction.OvertimeId);

			// Migration overrides any supplied CostDate and RateDate, so every variation and
			// financial control lookup that follows uses the transaction date.
			transaction.CostDate = transaction.Date;
			transaction.RateDate = transaction.Date;

			// This invoice variation is scoped by project, stage, contact, staff and the stage's
			// rate group. calculateCostFast later replaces it with the rate variation unless the
			// transaction is Billed or DraftInvoice on a non-office project whose stage fee type
			// is not Fee.
			transaction.InvoiceRateVariation = unitOfWork.RateVariations.FindVariationForRateOnDateCached(
				transaction.OrganisationId,
				transaction.InvoiceRateId,
				transaction.RateDate,
				transaction.ProjectId,
				transaction.StageId,
				transaction.ContactId ?? 0,
				transaction.StaffId ?? 0,
				transaction.Stage.RateGroupId);
			if (transaction.InvoiceRateVariation == null)
				throw new ValidationException("A valid invoice rate cannot be found");
			transaction.InvoiceRateVariationId = transaction.InvoiceRateVariation.Id;

			// These two cash checks and the travel check below throw plain Exception rather than
			// ValidationException, so a handler that catches only ValidationException will not
			// catch them.
			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash)
			{
				if (transaction.EnteredTaxRuleId == 0)
					throw new Exception(Strings.XYZIsRequired.FormatString(Strings.TaxRule));
				if (transaction.CostIncTax <= 0.0m)
					throw new Exception(Strings.XYZMustBeGreaterThanZero.FormatString(Strings.TotalIncTax));
			}

			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel && transaction.Units <= 0.0m)
				throw new Exception(Strings.XYZMustBeGreaterThanZero.FormatString(Strings.Units));

			// Money values
			calculateCostFast(transaction);
			calculateChargeFast(transaction);
			// The status description is set after the money values and before the note, because
			// the note copies Status into ToStatus.
			setTransactionStatusDescription(transaction);
			// The import note records a move from no status (empty text, id 0) to the current
			// status. Setting the Transaction navigation as well as TransactionId links the note
			// even if the new transaction's Id has not been assigned yet.
			unitOfWork.TransactionNotes.CreateForMigration(organisationId, transactionNote =>
			{
				transactionNote.Comment = "Transaction imported";
				transactionNote.FromStatus = "";
				transactionNote.FromStatusId = 0;
				transactionNote.ToStatus = transaction.Status;
				transactionNote.ToStatusId = transaction.StatusId;
				transactionNote.TransactionId = transaction.Id;
				transactionNote.Transaction = transaction;
			});

			Context.Transactions.Add(transaction);
			return transaction;
		}

		/// <summary>
		/// Fills in tax rules, cost rate, rate variations, overhead factor and target profit, then
		/// computes the cost figures for the transaction's type. It expects Rate and Project to be
		/// loaded, and Overtime as well for time transactions. CostDate drives the cost variation
		/// and the financial control, and RateDate drives the rate variation. Types outside the
		/// five branches below keep their cost fields unchanged.
		/// </summary>
		private void calculateCostFast(ENTITY transaction)
		{
			// Stage is loaded on demand because its tax rule and rate group are needed below.
			if (transaction.Stage == null)
				transaction.Stage = unitOfWork.Stages.GetByIdForMigration(transaction.OrganisationId, transaction.ProjectId, transaction.StageId);

			// Both tax rules default to the stage's tax rule when their id is 0; an entered tax
			// rule id that is already set is simply loaded.
			if (transaction.TaxRuleId == 0)
			{
				transaction.TaxRule = unitOfWork.TaxRules.GetByIdCached(transaction.OrganisationId, transaction.Stage.TaxRuleId);
				transaction.TaxRuleId = transaction.Stage.TaxRuleId;
			}

			if (transaction.EnteredTaxRuleId == 0)
			{
				transaction.EnteredTaxRule = unitOfWork.TaxRules.GetByIdCached(transaction.OrganisationId, transaction.Stage.TaxRuleId);
				transaction.EnteredTaxRuleId = transaction.Stage.TaxRuleId;
			}
			else
			{
				transaction.EnteredTaxRule = unitOfWork.TaxRules.GetByIdCached(transaction.OrganisationId, transaction.EnteredTaxRuleId);
			}

			// Time transactions prefer their own cost rate and fall back to the staff member's
			// default rate; if neither is found, CostRateId becomes 0.
			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
			{
				if (transaction.CostRateId != 0)
					transaction.CostRate = unitOfWork.Rates.GetByIdCached(transaction.OrganisationId, transaction.CostRateId);
				if (transaction.CostRate == null || transaction.CostRateId == 0)
				{
					transaction.CostRate = unitOfWork.Contacts.GetDefaultStaffRate(transaction.OrganisationId, transaction.StaffId ?? 0);
					transaction.CostRateId = transaction.CostRate == null ? 0 : transaction.CostRate.Id;
				}
			}
			else if (transaction.CostRateId == 0)
			{
				// Non-time transactions without a cost rate use their charge rate as the cost
				// rate.
				transaction.CostRateId = transaction.RateId;
				transaction.CostRate = transaction.Rate;
			}
			// Need a financial control for overhead factor
			//    pull it in once, so we can use the values for the task and project and the transaction
			var fc = unitOfWork.FinancialControls.GetByDateCached(transaction.OrganisationId, transaction.CostDate);
			transaction.OverheadFactor = fc.OverheadFactor;
			transaction.TargetProfit = fc.TargetProfit;

			transaction.CostRateVariation = unitOfWork.RateVariations.FindVariationForRateOnDateCached(
					transaction.OrganisationId,
					transaction.CostRateId,
					transaction.CostDate,
					0,
					0,
					0,
                    0,
					0
					);
			if (transaction.CostRateVariation == null)
				throw new ValidationException("A valid cost rate cannot be found");

			transaction.CostRateVariationId = transaction.CostRateVariation.Id;

			// Unlike the cost variation above, the rate variation is scoped to project, stage,
			// contact, staff and the stage's rate group, and a missing match throws.
			transaction.RateVariation = unitOfWork.RateVariations.FindVariationForRateOnDateCached(
					transaction.OrganisationId,
					transaction.RateId,
					transaction.RateDate,
					transaction.ProjectId,
					transaction.StageId,
					transaction.ContactId ?? 0,
					transaction.StaffId ?? 0,
					transaction.Stage.RateGroupId);
			if (transaction.RateVariation == null)
				throw new ValidationException("A valid rate cannot be found");

			transaction.RateVariationId = transaction.RateVariation.Id;
			// Non-billed transactions - we should just overwrite the billed rate with the rate fields.
			if (!(transaction.StatusId == WellKnownConstants.TransactionStatus.Billed || transaction.StatusId == WellKnownConstants.TransactionStatus.DraftInvoice)
					|| transaction.Project.IsOfficeProject || transaction.Stage.FeeTypeId == FeeType.ID.Fee)
			{
				// The invoice rate is kept only for Billed or DraftInvoice transactions on
				// non-office projects whose stage fee type is not Fee; in every other case the
				// rate and its variation are copied over it. Because this reads StatusId, Create
				// sets the final status before calling here.
				transaction.InvoiceRateId = transaction.Rate.Id;
				transaction.InvoiceRate = transaction.Rate;
				transaction.InvoiceRateVariationId = transaction.RateVariation.Id;
				transaction.InvoiceRateVariation = transaction.RateVariation;
			}

			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
			{
				// Utilisation is only set for time transactions, and it only changes when a task
				// is attached.
				setUtilisationFlag(transaction);

				// These values will be overwritten by the values from the contact_cost_dateinteger
				//   are set by rate ids, so could be wrong if the rate cahnges for the time transaction
				transaction.OverheadFactor = fc.OverheadFactor;
				transaction.TargetProfit = fc.TargetProfit;

				// Calculate values based on the cost date, which is the staff_cost_dateinteger
				//   both cost and rate values come from the contact cost for a staff member on a particular date
				var dateInteger = transaction.Date.DateToInt();
				// Staff cost is keyed by the transaction Date, while the financial control and
				// cost variation above use CostDate.
				var staffCost = unitOfWork.Contacts.GetStaffCost(
					transaction.OrganisationId,
					transaction.StaffId ?? 0,
					dateInteger
					);

				// handle when no staff_cost record exists for that date
				if (staffCost == null)
				{
					// cost is zero
					transaction.Cost = 0.0m;
					transaction.OverheadAdjustment = 0.0m;
					transaction.ActualCost = 0.0m;
					transaction.ActualCostTotal = 0.0m;


					transaction.TargetCharge = 0.0m;
					transaction.TargetChargeTotal = 0.0m;

					transaction.StandardCost = 0.0m;
					transaction.StandardCostTotal = 0.0m;

					// Returning here ends calculateCostFast, so charge values are left to
					// calculateChargeFast.
					return;
				}

				// Cost calculations are performed by the staffCost object, they are based on the valueans
				//   loaded from the staff_cost from the staffCost variable.   Save the results to the transaction object.
				staffCost.Calculate(fc, transaction.Overtime.CostFactor);

				// Per-unit figures come from staffCost after Calculate, and totals multiply them
				// by Units; for example, ActualCost 80 and Units 7.5 give ActualCostTotal 600.
				transaction.Cost = staffCost.Cost;
				transaction.OverheadAdjustment = staffCost.OverheadAdjustment;
				transaction.ActualCost = staffCost.ActualCost;
				transaction.ActualCostTotal = staffCost.ActualCost * transaction.Units;


				transaction.TargetCharge = staffCost.TargetCharge;
				transaction.TargetChargeTotal = staffCost.TargetCharge * transaction.Units;

				// StandardCost removes target profit from the cost variation value and applies the
				// overtime cost factor, rounded to 4 places away from zero. For example, Value
				// 110, TargetProfit 10 and CostFactor 1.5 give 110 / 1.1 * 1.5 = 150, and 7.5
				// units give a StandardCostTotal of 1125.
				transaction.StandardCost = Math.Round(transaction.CostRateVariation.Value / (1.0M + transaction.TargetProfit / 100) * transaction.Overtime.CostFactor, 4, MidpointRounding.AwayFromZero);
				transaction.StandardCostTotal = transaction.StandardCost * transaction.Units;
			}
			else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash)
			{
				// Cash costs start from the entered amount including tax, and the entered tax rule
				// on Date gives the ex-tax Cost. Per-unit figures divide by Units, with 0 units
				// giving 0 instead of a division error; for example, ValueExTax 100 over 4 units
				// gives ActualCost 25.
				var taxCalculation = unitOfWork.TaxRules.CalculateFromValueIncTaxCached(
						transaction.OrganisationId,
						transaction.EnteredTaxRuleId,
						transaction.Date,
						transaction.CostIncTax);

				transaction.Cost = taxCalculation.ValueExTax;
				transaction.OverheadAdjustment = 0.0m;
				transaction.ActualCost = transaction.Units == 0.0m ? 0.0m : transaction.Cost / transaction.Units;
				transaction.ActualCostTotal = transaction.Cost;

				transaction.TargetCharge = 0.0m;
				transaction.TargetChargeTotal = 0.0m;

				transaction.StandardCost = transaction.Units == 0.0m ? 0.0m : transaction.Cost / transaction.Units;
				transaction.StandardCostTotal = transaction.Cost;
			}
			else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel)
			{
				// Travel cost is the cost variation's unit cost times Units, with no tax added, so
				// CostIncTax equals Cost; for example, 0.8 per unit for 150 units gives 120.
				transaction.Cost = transaction.CostRateVariation.Cost * transaction.Units;
				transaction.CostIncTax = transaction.Cost;
				transaction.OverheadAdjustment = 0.0m;
				transaction.ActualCost = transaction.CostRateVariation.Cost;
				transaction.ActualCostTotal = transaction.Cost;

				transaction.TargetCharge = 0.0m;
				transaction.TargetChargeTotal = 0.0m;

				transaction.StandardCost = transaction.CostRateVariation.Cost;
				transaction.StandardCostTotal = transaction.Cost;
			}
			else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.OfficeExpense)
			{
				// Office expenses are costed the same way as travel.
				transaction.Cost = transaction.CostRateVariation.Cost * transaction.Units;
				transaction.CostIncTax = transaction.Cost;
				transaction.OverheadAdjustment = 0.0m;
				transaction.ActualCost = transaction.CostRateVariation.Cost;
				transaction.ActualCostTotal = transaction.Cost;

				transaction.TargetCharge = 0.0m;
				transaction.TargetChargeTotal = 0.0m;

				transaction.StandardCost = transaction.CostRateVariation.Cost;
				transaction.StandardCostTotal = transaction.Cost;
			}
			else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Bill)
			{
				// Bill transactions start from Cost excluding tax and derive CostIncTax from the
				// entered tax rule, the reverse of the cash branch.
				var taxCalculation = unitOfWork.TaxRules.CalculateFromValueExTaxCached(
						transaction.OrganisationId,
						transaction.EnteredTaxRuleId,
						transaction.Date,
						transaction.Cost);

				transaction.CostIncTax = taxCalculation.ValueIncTax;
				transaction.OverheadAdjustment = 0.0m;
				transaction.ActualCost = transaction.Units == 0.0m ? 0.0m : transaction.Cost / transaction.Units;
				transaction.ActualCostTotal = transaction.Cost;

				transaction.TargetCharge = 0.0m;
				transaction.TargetChargeTotal = 0.0m;

				transaction.StandardCost = transaction.Units == 0.0m ? 0.0m : transaction.Cost / transaction.Units;
				transaction.StandardCostTotal = transaction.Cost;
			}
		}

		/// <summary>
		/// Set the utilisation flag to the same value that the task has, or if it doesn't have a task, then set to the
		/// default value which is utilised.
		/// </summary>
		/// <param name="transaction"></param>
		private void setUtilisationFlag(ENTITY transaction)
		{
			if (transaction.Task != null)
			{
				// A timesheet task's flag takes precedence over the task's own flag; with no task,
				// IsUtilised keeps its current value.
				if (transaction.Task.TimesheetTask != null)
				{
					transaction.IsUtilised = transaction.Task.TimesheetTask.IsUtilised;
				}
				else
				{
					transaction.IsUtilised = transaction.Task.IsUtilised;
				}
			}
		}

		/// <summary>
		/// Hands the charge-side calculation to the calculator created in the constructor.
		/// </summary>
		private void calculateChargeFast(ENTITY transaction)
		{
			transactionChargeCalculator.Calculate(transaction);
		}

		/// <summary>
		/// Creates a transaction entered in this application. The steps are defaults, onCreated,
		/// validation, a status chosen from the stage fee type, cost and charge calculation, a
		/// first note, and then addition to the context. Cache clearing and statistic resets are
		/// skipped when the unit of work has SuppressAPITasks set.
		/// </summary>
		public ENTITY Create(long organisationId, Action<ENTITY> onCreated)
		{
			var transaction = new ENTITY
			{
				OrganisationId = organisationId,
				Date = unitOfWork.CurrentUser.UserNow.Date,
				IsActive = true,
				ProRataRatio = 1
			};

			// Check if we have a default overtime
			transaction.Overtime = unitOfWork.Overtimes.Default(organisationId);
			transaction.OvertimeId = transaction.Overtime != null ? transaction.Overtime.Id : 0;

			// Default the source application (0, this application) since the transaction is created within this application.
			transaction.SourceApplication = 0;

			// call on created delegate
			onCreated(transaction);


			if (string.IsNullOrEmpty(transaction.GroupId))
			{
				transaction.GroupId = Guid.NewGuid().ToString();
			}

			// Unlike the migration path, a null Overtime is handled here: a time transaction whose
			// overtime is missing or no longer matches OvertimeId has it reloaded by id.
			if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time && (transaction.Overtime == null || transaction.Overtime.Id != transaction.OvertimeId))
				transaction.Overtime = unitOfWork.Overtimes.GetById(organisationId, transaction.OvertimeId);

			// The validation steps run after onCreated so they see the caller's values.
			// validateProjectStatus gets true for both flags, which Update sets only when the
			// project or stage has changed.
			validateSystemSettings(transaction);

			validate(organisationId, transaction, true);

			validateProjectStatus(transaction, true, true);

			// Every new transaction starts as Approved, and a stage whose fee type is non-billed
			// turns it into WrittenOff with write-off details applied. The status must be final
			// before calculateCostFast runs, because that method reads it.
			transaction.StatusId = WellKnownConstants.TransactionStatus.Approved;
			// check if the fee type is non billed, if so update the transaction status
			FeeType feeType = unitOfWork.FeeTypes.GetById(transaction.Stage.FeeTypeId);
			if (feeType != null && feeType.IsNonBilled)
			{
				transaction.StatusId = WellKnownConstants.TransactionStatus.WrittenOff;
				SetTransactionWriteOffDetails(transaction, null);
			}

			// Apply the user who submitted the transaction
			var submittingStaff = unitOfWork.Staff.FindByUserName(transaction.OrganisationId, unitOfWork.CurrentUser.UserName);
			if (submittingStaff != null)
			{
				transaction.SubmittedByStaffId = submittingStaff.Id;
			}

			// Money values
			calculateCostFast(transaction);
			calculateChargeFast(transaction);
			setTransactionStatusDescription(transaction);

			// create the first transaction note
			unitOfWork.TransactionNotes.Create(organisationId, transactionNote =>
			{
				// As in migration, the note is linked through the navigation property as well as
				// through TransactionId.
				transactionNote.Comment = "Transaction created";
				transactionNote.FromStatus = "";
				transactionNote.FromStatusId = 0;
				transactionNote.ToStatus = transaction.Status;
				transactionNote.ToStatusId = transaction.StatusId;
				transactionNote.TransactionId = transaction.Id;
				transactionNote.Transaction = transaction;
			});

			// Add the transaction to the context
			Context.Transactions.Add(transaction);

			// Runs after status and money values are set and the entity is in the context.
			SetTransactionCanChange(transaction);

			// skip some updates if suppress api tasks is on
			if (!unitOfWork.SuppressAPITasks)
			{
				// Mark the timesheet summary cache as outdated
				ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");

				// Reset the statistics affected by timesheet updates
				unitOfWork.Organisations.ResetStatistics(organisationId);
				unitOfWork.Projects.ResetStatistics(organisationId, transaction.ProjectId);
				// Staff statistics are only reset for a non-zero StaffId; a null StaffId counts as
				// 0.
				if (transaction.StaffId.GetValueOrDefault(0) != 0)
				{
					unitOfWork.Contacts.ResetStatistics(organisationId, transaction.StaffId.GetValueOrDefault(0));
				}
			}

			return transaction;
		}

		/// <summary>
		/// Uses origTranasction when supplied, otherwise loads the transaction. It then validates
		/// the stored state, applies onUpdating, validates again, recalculates cost and charge, and
		/// clears caches and statistics. Either skipEditValidation or skipLockDateValidation skips
		/// validateSystemSettings, and skipStatusValidation skips both status checks.
		/// </summary>
		public ENTITY Update(long organisationId, long id, bool skipEditValidation, Action<ENTITY> onUpdating, bool skipStatusValidation = false, bool skipLockDateValidation = false, models.Transaction origTranasction = null)
		{

			// Get the entity
			models.Transaction transaction = origTranasction;

			if (transaction == null)
				transaction = GetById(organisationId, id);

			if (transaction == null)
				throw new ValidationException(Strings.RecordNotFound);

			// Get the prior project and stage id
			var oldProjectId = transaction.ProjectId;
			// Project and stage ids are captured before onUpdating, so the later status check and
			// the project recalculation can tell whether the caller moved the transaction.
			var oldStageId = transaction.StageId;

			// Cannot allow delete ifs values are locked
			if (!skipEditValidation && !skipLockDateValidation)
				validateSystemSettings(transaction);

			// Validate these cases, to determine which fields we can edit
			if (!skipStatusValidation)
				validateProjectStatus(transaction, false, false);

			// Validate that we can edit this
			if (!skipEditValidation)
				validateCanEdit(transaction);

			// Run the updating action
			onUpdating(transaction);

			//ensure the rates are up to date - rates may have been changed after the submission of this transaction to bralario

			validate(organisationId, transaction, false);

			// The second status check flags the project or stage as changed only when onUpdating
			// actually changed them.
			if (!skipStatusValidation)
				validateProjectStatus(transaction, oldProjectId != transaction.ProjectId, oldStageId != transaction.StageId);

			// Money values are always calculated on the source database
			//   only the cost values are recalculated.   Leave the bill values alone, once they are created.
			calculateCostFast(transaction);
			calculateChargeFast(transaction);
			setTransactionStatusDescription(transaction);

			// When the project changed, the old project is queued for recalculation after save;
			// the new project only has its statistics reset below.
			if (oldProjectId != transaction.ProjectId)
			{
				// Recalculate the project for any target value changes
				queueProjectReCalculationAfterSave(transaction.OrganisationId, oldProjectId);
			}

			SetTransactionCanChange(transaction);

			// Mark the timesheet summary cache as outdated
			ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");

			// Reset the statistics affected by timesheet updates
			unitOfWork.Organisations.ResetStatistics(organisationId);
			// Like the cache clear above, these resets run even when SuppressAPITasks is set,
			// unlike in Create.
			unitOfWork.Projects.ResetStatistics(organisationId, transaction.ProjectId);

			if (transaction.StaffId.GetValueOrDefault(0) != 0)
			{
				unitOfWork.Contacts.ResetStatistics(organisationId, transaction.StaffId.GetValueOrDefault(0));
			}

			return transaction;
		}

		/// <summary>
		/// Recomputes money values for a stored transaction using calculateCost and calculateCharge
		/// rather than the Fast variants. It runs no validation and does not clear caches or reset
		/// statistics.
		/// </summary>
		public void Recalculate(long organisationId, long id)
		{
			// Get the transaction
			var transaction = GetById(organisationId, id);
			if (transaction == null)
				throw new ValidationException(Strings.RecordNotFound);

			// recalcuate the transaction
			calculateCost(transaction);
			calculateCharge(transaction);
		}

		/// <summary>
		/// Removes a transaction and its notes from the context after the same lock-date, status
		/// and edit checks as Update. InvoicedMarkupTransaction rows bypass those checks.
		/// </summary>
		public void Delete(long organisationId, long id)
		{
			// Get the entity
			var transaction = GetById(organisationId, id);
			if (transaction == null)
				throw new ValidationException(Strings.RecordNotFound);

			// reversed transactions can be delete, so these validation are required
			//    but must be skipped.
			if (transaction.TransactionTypeId != WellKnownConstants.TransactionType.InvoicedMarkupTransaction)
			{
				// Cannot allow delete ifs values are locked
				validateSystemSettings(transaction);

				// Validate these cases, to determine which fields we can edit
				validateProjectStatus(transaction, false, false);

				// Validate that we can edit this
				validateCanEdit(transaction);
			}

			// Before we delete, we should also delete all notes
			transaction.TransactionNotes.ToList().ForEach(n =>
			{
				// ToList takes a snapshot of the notes, so removing each one from the context does
				// not disturb the collection being enumerated.
				Context.TransactionNotes.Remove(n);
			});

			// The statistic resets below still read ProjectId and StaffId from the removed entity
			// held in memory.
			Context.Transactions.Remove(transaction);

			// Mark the timesheet summary cache as outdated
			ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");

			// Reset the statistics affected by timesheet updates
			unitOfWork.Organisations.ResetStatistics(organisationId);
			unitOfWork.Projects.ResetStatistics(organisationId, transaction.ProjectId);
			if (transaction.StaffId.GetValueOrDefault(0) != 0)
				unitOfWork.Contacts.ResetStatistics(organisationId, transaction.StaffId.GetValueOrDefault(0));
		}

		/// <summary>
		/// Builds the filtered query from criteria and pages it, registering the aggregate
		/// InvoiceMarkupTotalConditionalSum under the key InvoiceMarkupTotal.
		/// </summary>
		public IPagingList<ENTITY> GetPaged(long organisationId, TransactionsCriteria criteria)
		{
			var query = buildQueryFromCriteria(organisationId, criteria);
			var aggregates = new Dictionary<string, Func<IQueryable<ENTITY>, decimal>>
			{
				{"InvoiceMarkupTotal", InvoiceMarkupTotalConditionalSum}
			};
			var pagingList = query.ToPagingList(criteria, aggregates, true);

			return pagingList;
		}
	}
}
