/*
 * Migrates one organisation's legacy budget rows into TaskRateStaff records, and for each one it
 * also writes a legacy budget report row priced at that time's rate. migrateBudget loads the key
 * translation lists once. For each row it maps the legacy project, stage, employee, office, rate
 * and task ids to new ids, and throws when a required mapping is missing. The new item is saved
 * with timestamp updates suppressed. CalculateLegacyBudgetUsingLegacyUpdatedDate then finds the
 * rate variation in force on the item's updated date, and recalculateBudget prices the item with
 * it. The key handed back to migrateMissingRows carries the new item's id.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Admin.Concrete.Legacy;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using Project = Bralario.Models.Project;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Each row's lambda returns the key it was given after setting KeylongValue to the new
        /// TaskRateStaff id; any missing project, stage, employee, office or rate mapping throws
        /// for that row.
        /// </summary>
        private void migrateBudget(AccountConnection connection, long organisationId)
        {
            var items = _legacyUnitOfWork.Budgets();

            // The key lists are loaded once and materialised, so the per-row FirstOrDefault
            // lookups scan memory instead of querying again for every budget.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToList();
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var taskKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("task", organisationId).ToList();
            var rateKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rates", organisationId).ToList();
            var rateAllKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("ratesall", organisationId).ToList();
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();

            // Caches IsMarkup by new rate id so each rate is fetched at most once across all rows;
            // a rate that GetById cannot find is not cached and is fetched again on later rows.
            var rateIsMarkup = new Dictionary<long, bool>();

            migrateMissingRows(items, connection, "budgets", (item, key) =>
            {
                var projectId = 0L;
                var projectKey = projectKeys.FirstOrDefault(b => b.LegacyId == item.ProjectId);
                if (projectKey == null)
                {
                    throw new Exception($"Budget: Project not found -> {item.Id} > {item.ProjectId}");
                }
                else
                {
                    projectId = projectKey.KeylongValue;
                }

                var stageId = 0L;
                var stageKey = stageKeys.FirstOrDefault(b => b.LegacyId == item.StageId);
                if (stageKey == null)
                {
                    throw new Exception($"Budget: Stage not found -> {item.Id} > {item.StageId}");
                }
                else
                {
                    stageId = stageKey.KeylongValue;
                }

                long? staffId = null;

                // An EmployeeId of 0 means the budget has no staff member, so ContactId stays null
                // instead of failing the lookup.
                if (item.EmployeeId != 0)
                {
                    var staffKey = staffKeys.FirstOrDefault(b => b.LegacyId == item.EmployeeId);
                    if (staffKey == null)
                    {
                        throw new Exception($"Budget: Employee not found -> {item.EmployeeId}");
                    }

                    staffId = staffKey.KeylongValue;
                }

                var officeKey = officeKeys.FirstOrDefault(k => k.LegacyId == item.OfficeId);
                if (officeKey == null)
                {
                    throw new Exception($"Failed to lookup budget office {item.OfficeId}");
                }


                var rateId = 0L;
                var isMarkup = false;
                // A RateMasterId of 0 falls back to the organisation's lump sum rate; isMarkup
                // stays false on this path, so the budget takes the legacy Charge.
                if (item.RateMasterId == 0)
                {
                    var lumpSum = _unitOfWork.Rates.GetLumpSum(organisationId);

                    if (lumpSum == null)
                    {
                        throw new Exception($"Budget: lump sum rate for budget -> {item.Id} ");
                    }

                    rateId = lumpSum.Id;
                }
                else
                {
                    var rateKey = rateKeys.FirstOrDefault(b => b.LegacyId == item.RateMasterId);

                    if (rateKey == null)
                    {
                        throw new Exception($"Budget: rate master not found -> {item.RateMasterId} ");
                    }

                    rateId = rateKey.KeylongValue;

                    if (rateIsMarkup.ContainsKey(rateId))
                    {
                        isMarkup = rateIsMarkup[rateId];
                    }
                    else
                    {
                        var currentRate = _unitOfWork.Rates.GetById(organisationId, rateId);
                        if (currentRate != null)
                        {
                            rateIsMarkup.Add(rateId, currentRate.IsMarkup);
                            isMarkup = currentRate.IsMarkup;
                        }
                    }
                }

                // The project supplies the office for a newly created task and the status checked
                // before the report row is written.
                var project = _unitOfWork.Projects.GetByIdFast(organisationId, projectId);

                var v5BudgetItem = _unitOfWork.TaskRateStaff.CreateForMigration(organisationId, t =>
                {
                    t.StageId = stageId;
                    t.OfficeId = project.OfficeId;

                    // The stage is attached here because a created task needs it and the report
                    // calculation reads Stage.RateGroupId, Stage.ProjectId and Stage.Id from the
                    // item.
                    t.Stage = _unitOfWork.Stages.GetById(organisationId, stageId);

                    // TaskId 0 leaves the task unset; an unmapped task with a name is created and
                    // flagged MigrationBudgetCreatedTask; an unmapped task without a name is also
                    // left unset.
                    if (item.TaskId != 0)
                    {
                        var taskKey = taskKeys.FirstOrDefault(b => b.LegacyId == item.TaskId);
                        if (taskKey == null && !String.IsNullOrEmpty(item.Task))
                        {
                            t.Task = _unitOfWork.Tasks.Create(organisationId, t.Stage,
                                newTask =>
                                {
                                    newTask.ProjectId = projectId;
                                    newTask.OfficeId = project.OfficeId;
                                    newTask.StageId = stageId;
                                    newTask.Name = item.Task;
                                    newTask.IsUtilised = true;
                                    newTask.IsActive = true;
                                    newTask.MigrationBudgetCreatedTask = true;
                                    newTask.CreatedDate = DateTime.UtcNow;
                                });
                        }
                        else if (taskKey != null)
                        {
                            t.TaskId = taskKey.KeylongValue;
                            t.Task = _unitOfWork.Tasks.GetById(organisationId, taskKey.KeylongValue);
                        }
                    }

                    t.ContactId = staffId;
                    t.Note = item.Note;
                    t.RateId = rateId;
                    t.BudgetUnits = item.Units;

                    // Markup rates store the legacy cost, which recalculateBudget later raises by
                    // the markup percentage; every other rate stores the legacy charge.
                    if (isMarkup)
                    {
                        t.BudgetAmount = item.Cost;
                    }
                    else
                    {
                        t.BudgetAmount = item.Charge;
                    }

                    // This overwrites the project office set at the start of the lambda, so the
                    // budget's own mapped legacy office is what is kept.
                    t.OfficeId = officeKey.KeylongValue;

                    t.CreatedDate = item.CreatedUTC;
                    t.CreatedBy = item.CreatedBy;
                    t.UpdatedDate = item.UpdatedUTC;
                    t.UpdatedBy = item.UpdatedBy;
                });

                // Suppressing timestamp updates keeps the legacy created and updated values set
                // above; the flag is cleared straight after the save so later saves stamp
                // normally.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;


                // A null result means the project is complete, unsuccessful or archived, and no
                // report row is written.
                var legacyBudgetReportItem = CalculateLegacyBudgetUsingLegacyUpdatedDate(v5BudgetItem, project);
                if (legacyBudgetReportItem != null)
                {
                    _legacyUnitOfWork.LegacyBudgetReport.Create(legacyBudgetReportItem);
                }

                key.KeylongValue = v5BudgetItem.Id;

                return key;
            }, () =>
            {
            }, false, true);
        }

        /// <summary>
        /// Returns null for closed projects; otherwise it records the item's budget as priced by
        /// the rate variation on its legacy updated date.
        /// </summary>
        private LegacyBudgetReport CalculateLegacyBudgetUsingLegacyUpdatedDate(TaskRateStaff v5BudgetItem, Project project)
        {
            var projectStatus = _unitOfWork.ProjectStatus.GetById(project.OrganisationId, project.StatusId);

            // Lower-casing makes the status match ignore case, so "Complete" and "COMPLETE" are
            // both skipped.
            var projectStatusName = projectStatus.Name.ToLower();

            if (projectStatusName.Equals("complete")
                || projectStatusName.Equals("unsuccessful")
                || projectStatusName.Equals("archive"))
            {
                //skip this one
                return null;
            }

            var updatedDate = v5BudgetItem.UpdatedDate;

            var rateGroupId = v5BudgetItem.Stage.RateGroupId;

            // The variation is looked up for the item's rate on its legacy UpdatedDate, narrowed
            // by project, stage and the stage's rate group, with the two zero arguments passed as
            // they stand.
            var rateVariation = _unitOfWork.RateVariations.FindVariationForRateOnDate(v5BudgetItem.OrganisationId, v5BudgetItem.RateId, updatedDate, v5BudgetItem.Stage.ProjectId, v5BudgetItem.Stage.Id, 0, 0, rateGroupId);

            var recalculatedBudget = recalculateBudget(v5BudgetItem, rateVariation);

            // With no variation, Rate is 0 and recalculateBudget also returns 0, so Total is 0.
            return new LegacyBudgetReport()
            {
                BudgetId = v5BudgetItem.Id,
                OrganisationId = v5BudgetItem.OrganisationId,
                LegacyUpdatedDate = v5BudgetItem.UpdatedDate,
                Total = (double) recalculatedBudget,
                BudgetUnits = v5BudgetItem.BudgetUnits,
                Rate = rateVariation?.Value ?? 0m
            };
        }

        /// <summary>
        /// Prices the item one of three ways. A markup rate scales the amount: an amount of 200
        /// with a 10 markup gives 200 × 1.10 = 220. A disbursement keeps the amount unchanged. Any
        /// other rate gives units × variation value, so 8 units at 150 is 1200. A missing variation
        /// or rate returns zero.
        /// </summary>
        private decimal recalculateBudget(TaskRateStaff budgetItem, RateVariation rateVariation)
        {
            if (rateVariation == null)
            {
                return 0m;
            }

            // Uses the Rate already attached to the item when present, and otherwise loads it by
            // RateId.
            var rate = budgetItem.Rate ?? _unitOfWork.Rates.GetById(budgetItem.OrganisationId, budgetItem.RateId);

            if (rate == null)
            {
                return decimal.Zero;
            }

            if (rate.IsMarkup)
            {
                return budgetItem.BudgetAmount * (1m + (rateVariation.Markup / 100m));
            }

            // Disbursement rates, taxable or not, keep the budgeted amount unchanged and ignore
            // the variation's value.
            if (rate.TypeId == (long) RateTypeEnum.Disbursement || rate.TypeId == (long) RateTypeEnum.DisbursementTaxable)
            {
                return budgetItem.BudgetAmount;
            }

            return budgetItem.BudgetUnits * rateVariation.Value;
        }
    }
}
