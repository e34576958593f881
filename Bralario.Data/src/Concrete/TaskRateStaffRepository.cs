/*
 * Stores and reads staff budget lines (TaskRateStaff) for one organisation, and every lookup
 * filters by organisation id. The create methods build a new entity, let the caller's callback
 * fill it, and then add it to the context. CreateForMigration also loads the rate and stage, picks
 * a rates date, finds the dated rate variation and works out budget totals. Update and Delete find
 * the row first and throw a ValidationException when it is missing. None of the methods saves;
 * UpdateOfficeId sends raw SQL instead of changing tracked entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.L10n;
using Bralario.Data.Office;

namespace Bralario.Data.Concrete
{
    public class TaskRateStaffRepository : ITaskRateStaffRepository
    {
        private IPracticeDbContext _db;
        private ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Supplies the Rates and RateVariations lookups that CreateForMigration needs.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        private IPracticeBlobContext _blobs;

        public TaskRateStaffRepository(
            IPracticeDbContext db,
            IDatabaseUnitOfWork unitOfWork,
            ITableUnitOfWork tableUnitOfWork,
            IPracticeBlobContext blobs
        )
        {
            _db = db;
            _tableUnitOfWork = tableUnitOfWork;
            _blobs = blobs;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns null when no line matches both the organisation and the id; Update relies on
        /// this to raise its not-found error.
        /// </summary>
        public TaskRateStaff GetById(long organisationId, long id)
        {
            return _db.TaskRateStaff
                .Where(t => t.OrganisationId == organisationId && t.Id == id)
                .FirstOrDefault();
        }

        public TaskRateStaff CreateNoProjectTracking(long organisationId, Action<TaskRateStaff> onCreated)
        {
            TaskRateStaff newItem = new TaskRateStaff() { OrganisationId = organisationId };
            // The callback runs before the entity is added, so it sets StageId and the budget
            // fields first; it can also overwrite the organisation id set above.
            onCreated(newItem);
            _db.TaskRateStaff.Add(newItem);

            return newItem;
            
        }

        public TaskRateStaff Create(long organisationId, Action<TaskRateStaff> onCreated)
        {
            TaskRateStaff newItem = new TaskRateStaff() { OrganisationId = organisationId};

            onCreated(newItem);

            var stage = _db.Stages.Where(t => t.Id == newItem.StageId && t.OrganisationId == newItem.OrganisationId).FirstOrDefault();

            _db.TaskRateStaff.Add(newItem);

            return newItem;
        }

        /// <summary>
        /// Builds a line for migration. After the callback fills ids and budget figures, it loads
        /// the Rate, makes sure Stage is set and picks the rates date by the fallback below. It
        /// then finds the rate variation for that date and derives Total, plus BudgetAmount for
        /// unit-priced rates.
        /// </summary>
        public TaskRateStaff CreateForMigration(long organisationId, Action<TaskRateStaff> onCreated)
        {
            TaskRateStaff newItem = new TaskRateStaff() { OrganisationId = organisationId };

            onCreated(newItem);


            // The Total branch further down reads IsMarkup and TypeId from this rate.
            newItem.Rate = _unitOfWork.Rates.GetById(organisationId, newItem.RateId);

            // A Stage already attached by the callback is kept; only a missing one is loaded by
            // StageId within the organisation.
            if (newItem.Stage == null)
            {
                newItem.Stage = _db.Stages
                                   .Where(t => t.Id == newItem.StageId && t.OrganisationId == organisationId)
                                   .FirstOrDefault();
            }

            //Access Stages.RatesForDate if not null
            //Access Stages.BudgetDate if RatesForDate is null
            //Access Tasks.StartDate if RatesForDate and BudgetDate are null
            //Access Tasks.Createddate if RatesForDate, BudgetDate and StartDate are null
            //Getdefault is today is even everything else fails

            var usethisdate = DateTime.Now;

            if (newItem.Stage != null)
            {
                if (newItem.Stage.RatesForDate != null)
                {
                    usethisdate = newItem.Stage.RatesForDate.Value;
                }
                else if (newItem.Stage.BudgetDate != null)
                {
                    usethisdate = newItem.Stage.BudgetDate.Value;
                }
                else if (newItem.Task != null)
                {
                    if (newItem.Task.StartDate != null)
                    {
                        usethisdate = newItem.Task.StartDate.Value;
                    }
                    else
                    {
                        usethisdate = newItem.Task.CreatedDate;
                    }
                }
            }

            // When a task is set and no stage was found, the date restarts from Task.CreatedDate
            // and only the task's stage RatesForDate can replace it.
            if (newItem.Task != null)
            {
                if (newItem.Stage == null)
                {
                    usethisdate = newItem.Task.CreatedDate;

                    if (newItem.Task.Stage != null)
                    {
                        usethisdate = newItem.Task.Stage.RatesForDate ?? usethisdate;
                    }
                }

                // The rate group comes from the task's stage and falls back to 0 when that stage
                // or its group is absent.
                newItem.RateVariation = _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, newItem.RateId, usethisdate, newItem.Stage.ProjectId, newItem.Stage.Id, 0, 0, newItem.Task?.Stage?.RateGroupId??0);
            }
            else
            {
                newItem.RateVariation = _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, newItem.RateId, usethisdate, newItem.Stage.ProjectId, newItem.Stage.Id, 0, 0, newItem.Stage.RateGroupId);
            }

            // When no variation is found, Total and BudgetAmount keep whatever the callback set.
            if (newItem.RateVariation != null)
            {
                if (newItem.Rate.IsMarkup)
                {
                    // Markup is a percentage: a BudgetAmount of 200 with Markup 15 gives 200 ×
                    // 1.15 = 230.
                    newItem.Total = newItem.BudgetAmount * (1 + (newItem.RateVariation.Markup * 0.01m));
                }
                else if (newItem.Rate.TypeId == (long)RateType.Fee || newItem.Rate.TypeId == (long)RateType.Disbursement)
                {
                    // Fee and disbursement lines are fixed amounts, so the total equals the budget
                    // amount.
                    newItem.Total = newItem.BudgetAmount;
                }
                else
                {
                    // For unit-priced rates, 8 units at a variation value of 95 give a
                    // BudgetAmount and Total of 760, replacing any amount the callback set.
                    newItem.BudgetAmount = newItem.BudgetUnits * newItem.RateVariation.Value;
                    newItem.Total = newItem.BudgetUnits * newItem.RateVariation.Value;
                }
            }

            _db.TaskRateStaff.Add(newItem);

            return newItem;
        }

        public TaskRateStaff Update(long organisationId, long id, Action<TaskRateStaff> onUpdate)
        {
            // Goes through GetById, so a row of another organisation counts as not found.
            TaskRateStaff updatedItem = GetById(organisationId, id);

            if (updatedItem == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // The callback edits the found entity in place; this method does not save it.
            onUpdate(updatedItem);

            if (updatedItem.Stage == null)
            {
                updatedItem.Stage = _db.Stages
                                      .Where(t => t.Id == updatedItem.StageId && t.OrganisationId == organisationId)
                                      .FirstOrDefault();
            }

            return updatedItem;
        }

        public List<TaskRateStaff> GetByProjectId(long organisationId, long projectId)
        {
            // Matches lines through their stage's project, and Rate is not eagerly loaded here.
            return _db.TaskRateStaff
                .Where(t => t.OrganisationId == organisationId && t.Stage.ProjectId == projectId)
                .ToList();
        }

        public List<TaskRateStaff> GetByStageId(long organisationId, long stageId)
        {
            return _db.TaskRateStaff
                .Where(t => t.OrganisationId == organisationId && t.StageId == stageId)
                .Include(t => t.Rate)
                .ToList();
        }

        public List<TaskRateStaff> GetUnassignedBudgetLines(long organisationId, long stageId)
        {
            // A line counts as unassigned when it has no contact; lines whose units and amount are
            // both zero are left out.
            return _db.TaskRateStaff
                .Where(t => t.OrganisationId == organisationId && t.StageId == stageId
                && t.ContactId == null && (t.BudgetUnits != 0 || t.BudgetAmount != 0)
                ).ToList();
        }

        /// <summary>
        /// Counts the budget lines with a positive BudgetAmount for each task of the project. For
        /// example, two lines on task 5 and one on task 7 give {5: 2, 7: 1}; tasks without such
        /// lines are absent.
        /// </summary>
        public Dictionary<long, int> GetTasksBudgetCountByProjectId(long organisationId, long projectId)
        {
            Dictionary<long, int> result = new Dictionary<long, int>();
            var taskRateStaffQuery =
                _db.TaskRateStaff
                   .Where(t => t.OrganisationId == organisationId && t.Stage.ProjectId == projectId);

            // ToList runs the filtered query first, so sorting and grouping happen in memory;
            // because TaskId is filtered non-null, the ?? 0 fallback never applies.
            var results = taskRateStaffQuery
                    .Where(t => t.BudgetAmount > 0 && t.TaskId != null)
                    .ToList()
                    .Select(z => new { TaskId = z.TaskId ?? 0 })
                    .OrderBy(c => c.TaskId)
                    .GroupBy(r => r.TaskId)
                    .Select(grp => new { id = grp.Key, count = grp.Count() })
                    .ToList();

            foreach (var tasksCount in results)
            {
                // Group keys are distinct, so Add never meets a duplicate key.
                result.Add(tasksCount.id, tasksCount.count);
            }
            

            return result;
        }

        public void Delete(long organisationId, long id)
        {
            // SingleOrDefault throws if more than one row matches and returns null when none does.
            var item = _db.TaskRateStaff.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (item == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            var projectId = item.Stage?.ProjectId;

            // Progress rows are removed before the line itself; ToList takes a copy, so removing
            // them does not alter the collection while it is being walked.
            if (item.TaskResourceEstimatedProgresses != null)
            {
                item.TaskResourceEstimatedProgresses.ToList().ForEach(p => _db.TaskResourceEstimatedProgresses.Remove(p));
            }

            _db.TaskRateStaff.Remove(item);
        }

        public List<TaskRateStaff> GetAllForExport(long organisationId)
        {
            // AsNoTracking returns entities the context does not track, so changes made to them
            // are not saved through it.
            return _db.TaskRateStaff.AsNoTracking().Where(t => t.OrganisationId == organisationId).ToList();
        }

        /// <summary>
        /// Sets OfficeId on every line whose stage belongs to the given project and organisation,
        /// in one parameterised SQL statement.
        /// </summary>
        public void UpdateOfficeId(long organisationId, long projectId, long officeId)
        {
            SqlParameter[] queryParams = new[] 
            {
                new SqlParameter("@OfficeId", officeId),
                new SqlParameter("@ProjectId", projectId),
                new SqlParameter("@OrganisationId", organisationId)
            };

            _db.SqlCommand(@"UPDATE dbo.TaskRateStaffs 
              SET OfficeId = @OfficeId
              FROM dbo.TaskRateStaffs
              JOIN dbo.Stages ON StageId = Stages.Id
              WHERE Stages.ProjectId = @ProjectId AND Stages.OrganisationId = @OrganisationId", queryParams);
        }
    }
}
