/*
 * Validates and prices project transactions before they are stored. validate loads and checks
 * staff, project, stage, task, overtime and rate, and fills in offices, cost rate and the rate
 * date. calculateCost then reads those loaded entities to set tax rules, rate variations and the
 * cost figures for each transaction type, and calculateCharge hands the charge side to the charge
 * calculator. Timesheet tasks referenced by negative ids become stage tasks, and the tasks created
 * this way are kept in _createdTasks so repeated references share one task.
 * SetTransactionCanChange decides whether a transaction is editable, using a lock date that is
 * loaded once and cached in fields.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using TransactionStatuses = Bralario.Infrastructure.WellKnownData.TransactionStatuses;

using Bralario.Identity.Models;
using Bralario.Identity.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class TransactionRepository : EfRepository<IPracticeDbContext, Transaction>, ITransactionRepository
    {
        /// <summary>
        /// Resolves the task for a Time transaction: a positive id is a project task, while a
        /// negative or unknown id is treated as a timesheet task that must be mapped to a task on
        /// the transaction's stage. Needs transaction.Stage loaded, as validate does before calling
        /// it.
        /// </summary>
        private void validateTaskForTimeheet(long organisationId, Transaction transaction)
        {
          // Only an explicit zero is rejected here; a null TaskId passes this check and is looked
          // up as id 0.
          if (transaction.TaskId == 0) throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Task));

          long localTimesheetbTaskId = transaction.TaskId ?? 0;
          // The lookup uses the raw id, negatives included; for a negative id its result is thrown
          // away in the branch below.
          Task localTask = unitOfWork.Tasks.GetByIdCached(organisationId, 0L, localTimesheetbTaskId);
          // A negative id carries a timesheet task id, so -7 means timesheet task 7; clearing
          // TaskId and Task sends it down the timesheet path below.
          if (localTimesheetbTaskId < 0)
          {
            localTask = null;
            localTimesheetbTaskId = localTimesheetbTaskId * -1;
            transaction.TaskId = null;
            transaction.Task = null;
          }
          else
          {
            // A positive id with no matching project task also falls through to the timesheet
            // lookup, using the same number.
            if (localTask == null)
            {
              transaction.TaskId = null;
              transaction.Task = null;
            }
            else
            {
              // Tasks of type 2 are rejected with the milestone message.
              if (localTask.Type == 2) throw new ValidationException(string.Format(Strings.XYZCannotBeCreatedForABC, Strings.Transaction, Strings.Milestone));
              transaction.Task = localTask;
            }
          }

          // Task is still null only for a negative id or a positive id with no project task, so
          // the positive id is tried as a timesheet task.
          if (transaction.Task == null)
          {
            var timesheetTask = unitOfWork.TimesheetTasks.GetbyId(organisationId, localTimesheetbTaskId);

            if (timesheetTask == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));

            this.InitialiseTaskFromStandardTask(organisationId, transaction, timesheetTask);

          }

          // The resolved task must sit on the transaction's stage; a task from another stage is
          // reported as not found.
          if (transaction.Task.StageId != transaction.Stage.Id) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));

        }

        /// <summary>
        /// Resolves the optional task of an office expense; a null TaskId skips every check. Unlike
        /// the timesheet path, the project task is looked up first and without the cache, so a
        /// negative id reaches the timesheet lookup only when no project task matches it.
        /// </summary>
        private void validateTaskForOfficeExpense(long organisationId, Transaction transaction)
        {
          if (!transaction.TaskId.HasValue) return;

          long localTimesheetbTaskId = transaction.TaskId ?? 0;
          Task localTask = unitOfWork.Tasks.GetById(organisationId, localTimesheetbTaskId);
          if (localTask != null)
          {            
            if (localTask.Type == 2) throw new ValidationException($"Transactions cannot be created against milestones");
            transaction.Task = localTask;
          }
          else if (localTimesheetbTaskId < 0)
          {
            localTask = null;
            // Turns the negated id back into the timesheet task id, e.g. -7 becomes 7.
            localTimesheetbTaskId = localTimesheetbTaskId * -1;

            var timesheetTask = unitOfWork.TimesheetTasks.GetbyId(organisationId, localTimesheetbTaskId);
            if (timesheetTask == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));

            this.InitialiseTaskFromStandardTask(organisationId, transaction, timesheetTask);
          }

          // Applies the same stage ownership rule as the timesheet path.
          if (transaction.Task.StageId != transaction.Stage.Id) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Task));

        }

        /// <summary>
        /// Maps a timesheet task onto a task of the transaction's stage. It first reuses a task
        /// already created for this stage and timesheet task, then an existing stage task linked to
        /// the timesheet task, and otherwise creates a new one. Every path clears TaskId and sets
        /// Task instead.
        /// </summary>
        private void InitialiseTaskFromStandardTask(long organisationId, Transaction transaction, TimesheetTask timesheetTask)
        {
          // The key joins stage and timesheet task ids, e.g. "12_7", so several transactions in
          // one batch that name the same pair share one new task instead of creating duplicates.
          if(this._createdTasks.ContainsKey($"{ transaction.StageId}_{ timesheetTask.Id }"))
          {
            transaction.TaskId = null;
            transaction.Task = this._createdTasks[$"{ transaction.StageId}_{ timesheetTask.Id }"];
            return;
          }

          var localStageForProjectTask = transaction.Stage.Tasks.Where(t => t.TimesheetTaskId == timesheetTask.Id).FirstOrDefault();
          if (localStageForProjectTask == null)
          {
            long sort = 0;
            // New tasks go after the stage's highest Sort, moved on by the tasks already created
            // for this stage: sorts 1, 2 and 5 with two created keys give 5 + 1 + 2 = 8. A stage
            // with no tasks uses the stage's own Sort plus one.
            if (transaction.Stage.Tasks != null && transaction.Stage.Tasks.Any()) { sort = transaction.Stage.Tasks.OrderBy(t => t.Sort).LastOrDefault().Sort + 1 + this._createdTasks.Keys.Where(k => k.StartsWith($"{transaction.StageId}_")).Count(); }
            else { sort = transaction.Stage.Sort + 1; }

            transaction.TaskId = null;
            // The new task copies name, active, utilised and colour flags from the timesheet task
            // and keeps its id in TimesheetTaskId, which the stage lookup above matches on later.
            transaction.Task = this.unitOfWork.Tasks.Create(organisationId, transaction.Stage, newProjectTask =>
            {
              newProjectTask.TimesheetTaskId = timesheetTask.Id;
              newProjectTask.ProjectId = transaction.ProjectId;
              newProjectTask.OfficeId = transaction.Stage.OfficeId;
              newProjectTask.Stage = transaction.Stage;
              newProjectTask.Name = timesheetTask.Name;
              newProjectTask.IsActive = timesheetTask.IsActive;
              newProjectTask.IsUtilised = timesheetTask.IsUtilised;
              newProjectTask.Color = timesheetTask.Color;
            });
            // Registering the task lets later transactions for the same stage and timesheet task
            // reuse it, and counts it in the sort offset of the next new task.
            this._createdTasks.Add($"{ transaction.StageId}_{ timesheetTask.Id }", transaction.Task);
            transaction.Task.Sort = sort;
          }
          else
          {
            transaction.TaskId = null;
            transaction.Task = localStageForProjectTask;
          }
          
        }

        /// <summary>
        /// Checks the transaction and loads its related entities in a fixed order, because later
        /// steps read what earlier ones loaded: Project before Stage for the ownership check, Stage
        /// before the task helpers, and Rate after the Time branch may have set it for office
        /// projects. isCreate only controls whether StaffOfficeId is taken from the staff's default
        /// office.
        /// </summary>
        private void validate(long organisationId, Transaction transaction, bool isCreate = true)
        {
            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time ||
                transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash ||
                transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel)
            {
                // Zero is rejected, but a null StaffId is looked up as 0 and then fails as not
                // found.
                if (transaction.StaffId == 0) throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Staff));
                // A related entity is reloaded only when it is missing or has a different id, so a
                // matching preloaded object is kept as it is.
                if(transaction.Staff == null || transaction.Staff.Id != transaction.StaffId) transaction.Staff = unitOfWork.Staff.GetById(organisationId, transaction.StaffId ?? 0);
                if (transaction.Staff == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Staff));

                //get the default office staff belongs to
                if (isCreate)
                {
                    // On create the staff office comes from the staff's default office; on edit
                    // the stored StaffOfficeId is kept.
                    var office = unitOfWork.StaffOffices.GetDefaultOffice(transaction.StaffId.Value);
                    if (office == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Office));
                    transaction.StaffOfficeId = office.Id;
                }
            }

            if (transaction.ProjectId == 0) throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Project));
            if (transaction.Project == null || transaction.Project.Id != transaction.ProjectId) transaction.Project = unitOfWork.Projects.GetById(organisationId, transaction.ProjectId, false, false, false);
            if (transaction.Project == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Project));

            transaction.OfficeId = transaction.Project.OfficeId;
            // Transactions without staff, or edits with no stored staff office, fall back to the
            // project's office.
            transaction.StaffOfficeId = transaction.StaffOfficeId ?? transaction.Project.OfficeId;

            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
            {
                // The cost rate of a time entry is the staff's default rate; on an office project
                // it is also the charge rate.
                transaction.CostRate = transaction.Staff.StaffRates.Where(r => r.IsDefault).Select(s => s.Rate).FirstOrDefault();
                if (transaction.CostRate == null) throw new ValidationException("The staff member does not have a default rate specified");
                transaction.CostRateId = transaction.CostRate.Id;

                if (transaction.Project.IsOfficeProject)
                {
                    transaction.Rate = transaction.CostRate;
                    transaction.RateId = transaction.CostRate.Id;
                }
            }


            if (transaction.StageId == 0) throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Stage));
            if (transaction.Stage == null || transaction.Stage.Id != transaction.StageId) transaction.Stage = unitOfWork.Stages.GetById(organisationId, transaction.StageId);
            if (transaction.Stage == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Stage));

            // A stage from another project is reported as not found.
            if (transaction.Stage.ProjectId != transaction.Project.Id) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Stage));

            // Only Time and OfficeExpense transactions resolve a task; other types keep whatever
            // task they carry.
            switch (transaction.TransactionTypeId)
            {
                case (int)WellKnownConstants.TransactionType.Time:
                    this.validateTaskForTimeheet(organisationId, transaction);
                    break;
                case (int)WellKnownConstants.TransactionType.OfficeExpense:
                    this.validateTaskForOfficeExpense(organisationId, transaction);
                    break;
            }

            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
            {
                // Time entries need an overtime record, because calculateCost multiplies by its
                // CostFactor.
                if (transaction.OvertimeId == 0) throw new Exception(Strings.XYZIsRequired.FormatString(Strings.Overtime));
                if (transaction.Overtime == null || transaction.Overtime.Id != transaction.OvertimeId) transaction.Overtime = unitOfWork.Overtimes.GetById(organisationId, transaction.OvertimeId);
            }

            // CostDate always stays at the transaction date, while RateDate can be moved by the
            // project and then by the stage, so when both set a rate date the stage's wins.
            transaction.CostDate = transaction.RateDate = transaction.Date;
            if (transaction.Project.RateDate.HasValue) { transaction.RateDate = transaction.Project.RateDate.Value; }
            if (transaction.Stage.RatesForDate.HasValue) { transaction.RateDate = transaction.Stage.RatesForDate.Value; }

            if (transaction.RateId == 0) throw new Exception(Strings.XYZIsRequired.FormatString(Strings.Rate));
            // Every transaction type needs a charge rate, which is loaded with the transaction's
            // own OrganisationId rather than the organisationId argument.
            if (transaction.Rate == null || transaction.Rate.Id != transaction.RateId) transaction.Rate = unitOfWork.Rates.GetById(transaction.OrganisationId, transaction.RateId);
            if (transaction.Rate == null) throw new ValidationException(Strings.XYZNotFound.FormatString(Strings.Rate));


            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
            {
                if (transaction.TaskId == 0) throw new Exception(Strings.XYZIsRequired.FormatString(Strings.Task));

                // Hours must be positive for time entries.
                if (transaction.Units <= 0) throw new Exception(Strings.XYZMustBeGreaterThanZero.FormatString(Strings.HoursUpper));
            }

            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash)
            {
                // Cash entries need an entered tax rule and a positive total including tax, which
                // calculateCost backs the cost out of.
                if (transaction.EnteredTaxRuleId == 0) throw new Exception(Strings.XYZIsRequired.FormatString(Strings.TaxRule));
                if (transaction.CostIncTax <= 0) throw new Exception(Strings.XYZMustBeGreaterThanZero.FormatString(Strings.TotalIncTax));
            }

            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel)
            {
                // Travel needs positive units because its cost is the rate cost times the units.
                if (transaction.Units <= 0) throw new Exception(Strings.XYZMustBeGreaterThanZero.FormatString(Strings.Units));
            }
        }

        /// <summary>
        /// Checks that the project and stage statuses allow the transaction. When the project or
        /// stage has changed, only in-progress and proposal statuses are accepted; for an unchanged
        /// one, pending-invoice is also allowed. Any change also checks the primary contact's
        /// status.
        /// </summary>
        private void validateProjectStatus(Transaction t, bool projectChanged, bool stageChanged)
        {
            var ps = t.Project.Status;
            var ss = t.Stage.Status;

            if (projectChanged)
            {
                if (ps.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ps.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal) throw new ValidationException(Strings.ProjectStatusXYZDoesNotAllowForNewTimesheets.FormatString(ps.Name));
            }
            else
            {
                if (ps.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ps.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal && ps.StatusTypeId != (long)WellKnownConstants.StatusType.PendingInvoice) throw new ValidationException(Strings.ProjectStatusXYZDoesNotAllowForEditTimesheets.FormatString(ps.Name));
            }

            if (stageChanged)
            {
                if (ss.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ss.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal) throw new ValidationException(Strings.StageStatusXYZDoesNotAllowForNewTimesheets.FormatString(ss.Name));
            }
            else
            {
                if (ss.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ss.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal && ss.StatusTypeId != (long)WellKnownConstants.StatusType.PendingInvoice) throw new ValidationException(Strings.StageStatusXYZDoesNotAllowForEditTimesheets.FormatString(ss.Name));
            }

            if (projectChanged || stageChanged)
            {
                // Only the first primary contact is checked, and a missing contact or contact
                // status skips the check.
                var pc = t.Project.ProjectContacts.Where(c => c.IsPrimary).FirstOrDefault();
                if (pc != null && pc.Contact != null && pc.Contact.ContactStatus != null)
                {
                    if (!pc.Contact.ContactStatus.AllowNewTimesheets) throw new ValidationException(Strings.ContactStatusXYZDoesNotAllowForNewTimesheets.FormatString(pc.Contact.ContactStatus.Name));
                }
            }
        }

        /// <summary>
        /// Fills tax rules, cost rate, rate variations and cost figures. It relies on validate
        /// having loaded Project, Staff, Overtime, Rate and set CostDate and RateDate; only Stage
        /// is loaded here if missing.
        /// </summary>
        private void calculateCost(Transaction transaction)
        {
            //Check objects and set if required
            if (transaction.Stage == null) transaction.Stage = unitOfWork.Stages.GetById(transaction.OrganisationId, transaction.StageId);
            // With no tax rule set, the stage's tax rule is used.
            if (transaction.TaxRuleId == 0) transaction.TaxRule = transaction.Stage.TaxRule;

            // The entered tax rule defaults to the stage's and is otherwise reloaded by its id.
            if (transaction.EnteredTaxRuleId == 0)
            {
                transaction.EnteredTaxRule = transaction.Stage.TaxRule;
                transaction.EnteredTaxRuleId = transaction.EnteredTaxRule.Id;
            }
            else
            {
                transaction.EnteredTaxRule = unitOfWork.TaxRules.GetById(transaction.OrganisationId, transaction.EnteredTaxRuleId);
            }

            //Check cost rate
            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
            {
                // A time entry's stored cost rate is reloaded by id; if it is missing or zero, the
                // staff's default rate is used, and CostRateId becomes 0 when there is none.
                if (transaction.CostRateId != 0) transaction.CostRate = unitOfWork.Rates.GetById(transaction.OrganisationId, transaction.CostRateId);
                if(transaction.CostRate == null || transaction.CostRateId == 0)
                {
                    transaction.CostRate = transaction.Staff.StaffRates.Where(r => r.IsDefault).Select(s => s.Rate).FirstOrDefault();
                    transaction.CostRateId = transaction.CostRate == null ? 0 : transaction.CostRate.Id;
                }
            }
            else
            {
                // Other types without a cost rate are costed at their charge rate.
                if (transaction.CostRateId == 0)
                {
                    transaction.CostRateId = transaction.RateId;
                    transaction.CostRate = transaction.Rate;
                }
            }

            //Get the financial control record for the date selected
            var fc = unitOfWork.FinancialControls.GetByDate(transaction.OrganisationId, transaction.CostDate);

            //add overhead factor and target profit from the financial control
            transaction.OverheadFactor = fc.OverheadFactor;
            // The financial control for CostDate supplies the overhead factor and target profit
            // used in the time costing below.
            transaction.TargetProfit = fc.TargetProfit;

            //Get the rate variations for the cost and rate
            transaction.CostRateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(transaction.OrganisationId, transaction.CostRateId, transaction.CostDate, 0, 0, 0, 0, 0);
            // The cost variation is looked up by rate and CostDate alone, passing zero for
            // project, stage, contact, staff and rate group, while the charge variation below
            // passes the transaction's own values and RateDate.
            if (transaction.CostRateVariation == null) throw new ValidationException("A valid cost rate cannot be found");
            transaction.CostRateVariationId = transaction.CostRateVariation.Id;

            transaction.RateVariation = unitOfWork.RateVariations.FindVariationForRateOnDate(transaction.OrganisationId, transaction.RateId, transaction.RateDate, transaction.ProjectId, transaction.StageId, transaction.ContactId ?? 0, transaction.StaffId ?? 0, transaction.Stage.RateGroupId);
            if (transaction.RateVariation == null) throw new ValidationException("A valid rate cannot be found");
            transaction.RateVariationId = transaction.RateVariation.Id;

            // The invoice rate follows the current rate unless the transaction is billed or on a
            // draft invoice, in which case it keeps its earlier invoice rate; office projects and
            // non-billable stages always follow the current rate.
            if ((transaction.StatusId != WellKnownConstants.TransactionStatus.Billed && transaction.StatusId != WellKnownConstants.TransactionStatus.DraftInvoice) || transaction.Project.IsOfficeProject || transaction.Stage.FeeTypeId == FeeType.NonBillable)
            {
                transaction.InvoiceRateId = transaction.Rate.Id;
                transaction.InvoiceRate = transaction.Rate;
                transaction.InvoiceRateVariationId = transaction.RateVariation.Id;
                transaction.InvoiceRateVariation = transaction.RateVariation;
            }

            //Break out the Timesheet Calculations 
            if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Time)
            {
                this.setUtilisationFlag(transaction);

                transaction.OverheadFactor = fc.OverheadFactor;
                transaction.TargetProfit = fc.TargetProfit;

                int transactionDateAsInt = transaction.Date.DateToInt();

                // Picks the staff cost record with the greatest Start not after the transaction
                // date, both compared as the integers DateToInt returns.
                var staffCost = transaction.Staff.StaffCosts
                     .Where(r => r.Start <= transactionDateAsInt)
                     .OrderByDescending(r => r.Start).FirstOrDefault();

                // With no cost record on or before the date, every cost figure is zeroed instead
                // of failing.
                if (staffCost == null)
                {
                    
                    transaction.Cost = 0;
                    transaction.OverheadAdjustment = 0;
                    transaction.ActualCost = 0;
                    transaction.ActualCostTotal = 0;
                    transaction.TargetCharge = 0;
                    transaction.TargetChargeTotal = 0;
                    transaction.StandardCost = 0;
                    transaction.StandardCostTotal = 0;
                    
                    return;
                }

                // Calculate fills the per-unit cost figures on staffCost from the financial
                // control and the overtime factor; each total below is the per-unit value times
                // Units.
                staffCost.Calculate(fc, transaction.Overtime.CostFactor);

                transaction.Cost = staffCost.Cost;
                transaction.OverheadAdjustment = staffCost.OverheadAdjustment;
                transaction.ActualCost = staffCost.ActualCost;
                transaction.ActualCostTotal = staffCost.ActualCost * transaction.Units;
                transaction.TargetCharge = staffCost.TargetCharge;
                transaction.TargetChargeTotal = staffCost.TargetCharge * transaction.Units;
                // The standard cost removes the target profit from the cost rate and applies
                // overtime: a rate value of 110, target profit 10 and factor 1.5 give 110 / 1.1 ×
                // 1.5 = 150, rounded to 4 places away from zero, and 8 units make a total of 1200.
                transaction.StandardCost = Math.Round((transaction.CostRateVariation.Value / (1 + transaction.TargetProfit / 100)) * transaction.Overtime.CostFactor, 4, MidpointRounding.AwayFromZero);
                transaction.StandardCostTotal = transaction.StandardCost * transaction.Units;

                
            }
            else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Cash)
            {
                // The entered figure includes tax, so cost is backed out to the ex-tax value.
                // Per-unit values divide by Units, and zero units give zero, as the charge does.
                var calculation = unitOfWork.TaxRules.CalculateFromValueIncTax(transaction.OrganisationId, transaction.EnteredTaxRuleId, transaction.Date, transaction.CostIncTax);
                // The cost is the ex-tax part of the entered total; charges are left to
                // calculateCharge.
                transaction.Cost = calculation.ValueExTax;

                transaction.OverheadAdjustment = 0;
                transaction.ActualCost = transaction.Units == 0 ? 0 : transaction.Cost / transaction.Units;
                transaction.ActualCostTotal = transaction.Cost ;
                transaction.TargetCharge = 0;
                transaction.TargetChargeTotal = 0;
                transaction.StandardCost = transaction.Units == 0 ? 0 : transaction.Cost / transaction.Units;
                transaction.StandardCostTotal = transaction.Cost;

                
            }
            else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Travel)
            {
                // Travel cost is the rate cost per unit times units, e.g. 0.5 × 100 = 50, and no
                // tax is added, so CostIncTax equals Cost.
                transaction.Cost = (transaction.CostRateVariation.Cost) * transaction.Units;
                transaction.CostIncTax = transaction.Cost;
                transaction.OverheadAdjustment = 0;
                transaction.ActualCost = transaction.CostRateVariation.Cost;
                transaction.ActualCostTotal = transaction.Cost;
                transaction.TargetCharge = 0;
                transaction.TargetChargeTotal = 0;
                transaction.StandardCost = transaction.CostRateVariation.Cost;
                transaction.StandardCostTotal = transaction.Cost;

            }
            else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.OfficeExpense)
            {
                // Office expenses are costed exactly as travel: rate cost times units, with no tax
                // added.
                transaction.Cost = (transaction.CostRateVariation.Cost) * transaction.Units;
                transaction.CostIncTax = transaction.Cost;
                transaction.OverheadAdjustment = 0;
                transaction.ActualCost = transaction.CostRateVariation.Cost;
                transaction.ActualCostTotal = transaction.Cost;
                transaction.TargetCharge = 0;
                transaction.TargetChargeTotal = 0;
                transaction.StandardCost = transaction.CostRateVariation.Cost;
                transaction.StandardCostTotal = transaction.Cost;
            }
            else if (transaction.TransactionTypeId == WellKnownConstants.TransactionType.Bill)
            {

                // Bills are entered ex tax, so the figure including tax is computed from Cost and
                // the entered tax rule.
                var calculation = unitOfWork.TaxRules.CalculateFromValueExTax(transaction.OrganisationId, transaction.EnteredTaxRuleId, transaction.Date, transaction.Cost);
                transaction.CostIncTax = calculation.ValueIncTax;

                transaction.OverheadAdjustment = 0;
                transaction.ActualCost = transaction.Units == 0 ? 0 : transaction.Cost / transaction.Units;
                transaction.ActualCostTotal = transaction.Cost;
                transaction.TargetCharge = 0;
                transaction.TargetChargeTotal = 0;
                transaction.StandardCost = transaction.Units == 0 ? 0 : transaction.Cost / transaction.Units;
                transaction.StandardCostTotal = transaction.Cost;
            }
        }

        private void calculateCharge(Transaction transaction)
        {
            // Charge figures come from the injected calculator, which sees the rates and
            // variations set by calculateCost.
            this.transactionChargeCalculator.Calculate(transaction);
        }

        /// <summary>
        /// Reports whether the transaction falls on or before the organisation's lock date. The
        /// lock date is read once, from the first transaction's organisation, and the cached value
        /// is reused by every later call on this repository instance.
        /// </summary>
        private bool transactionIsLocked(Transaction transaction)
        {

            if (!this.transactionLockedLoaded)
            {
                var configuration = unitOfWork.Organisations.GetConfigurationById(transaction.OrganisationId);

                this.transactionLockedDateTime = configuration.TransactionLockDate;
                this.transactionLockedLoaded = true;
            }


            if (this.transactionLockedDateTime.HasValue)
            {
                // Only the date part of the lock date is compared, and the lock date itself counts
                // as locked.
                if(this.transactionLockedDateTime.Value.Date >= transaction.Date)
                {
                    return true;
                }
                
            }

            return false;
        }

        public void SetTransactionCanChange(Transaction transaction)
        {
            // A transaction is editable with status 0 or 35, when submitted and not needing
            // approval, or with status 50 on a non-billable stage; the checks below can only turn
            // this off.
            transaction.CanChange = (transaction.StatusId == 0 || transaction.StatusId == 35) || (transaction.StatusId == TransactionStatuses.Submitted && !transaction.IsApprovalRequired) || (transaction.Stage.FeeTypeId == FeeType.NonBillable && transaction.StatusId == 50);

            if (!transaction.CanChange) transaction.CanChangeMessage = string.Format(Strings.TheTransactionHasAStatusOfXYZAndCannotBeModified, transaction.Status);

            if (transaction.CanChange)
            {
                //Check if the transaction is locked
                transaction.CanChange = !this.transactionIsLocked(transaction);
                // The message shows the cached lock date and falls back to the transaction's date.
                if (!transaction.CanChange) transaction.CanChangeMessage = Strings.TransactionsBeforeAndOnTheXYZAreLocked.FormatString((this.transactionLockedDateTime ?? transaction.Date).ToShortDateString());
            }

            if (transaction.CanChange)
            {
                var ps = transaction.Project.Status;
                var ss = transaction.Stage.Status;
                // Uses the same edit rule as validateProjectStatus; the stage check runs second,
                // so its message wins when both project and stage fail.
                if (ps.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ps.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal && ps.StatusTypeId != (long)WellKnownConstants.StatusType.PendingInvoice) { transaction.CanChange = false; transaction.CanChangeMessage = Strings.ProjectStatusXYZDoesNotAllowForEditTimesheets.FormatString(ps.Name); }
                if (ss.StatusTypeId != (long)WellKnownConstants.StatusType.InProgress && ss.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal && ss.StatusTypeId != (long)WellKnownConstants.StatusType.PendingInvoice) { transaction.CanChange = false; transaction.CanChangeMessage = Strings.StageStatusXYZDoesNotAllowForEditTimesheets.FormatString(ss.Name); }
            }

            // Transactions with an external id are read-only, and this is checked last so only
            // editable ones get this message.
            if (transaction.CanChange && !string.IsNullOrWhiteSpace(transaction.ExternalId))
            {
                transaction.CanChange = false;
                transaction.CanChangeMessage = Strings.CannotModifyExternalTransaction;
            }
        }
    }
}
