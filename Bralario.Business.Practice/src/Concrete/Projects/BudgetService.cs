/*
 * Applies budget edits for a project. Update writes stage and task budget estimates, then deletes,
 * creates or updates staff budget lines (TaskRateStaff rows), and saves once at the end. For each
 * line it creates or edits, it picks an effective date and resolves a rate variation: the user's
 * chosen one if it belongs to the same rate, otherwise one looked up for the rate on that date. It
 * then hands the line to recalculateBudget, which sets BudgetAmount and Total according to the
 * kind of rate. Calculate runs the same variation and recalculation steps for a single line with a
 * caller-given date, and CreateForImport stores an imported line's fields as given and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Business.Common.Abstract;
using System.ComponentModel.DataAnnotations;
using Bralario.Models;
using Bralario.Business.Practice.Models;
using Task = Bralario.Models.Task;

namespace Bralario.Business.Practice.Concrete.Projects
{
    /// <summary>
    /// Every read and write goes through the database unit of work. The task service is used only
    /// to create tasks that budget lines name by a temporary negative id.
    /// </summary>
    public class BudgetService: IBudgetService
    {
        /// <summary>
        /// Rate type ids whose lines are priced by their entered amount. For either id,
        /// recalculateBudget copies BudgetAmount to Total instead of multiplying units by the
        /// variation value.
        /// </summary>
        private const long AmountRateTypeId = 50L;
        private const long AmountRateTypeIdAlternate = 51L;

        private IDatabaseUnitOfWork _unitOfWork;
        private ITaskService _taskService;

        public BudgetService(IDatabaseUnitOfWork unitOfWork, ITaskService taskService)
        {
            _unitOfWork = unitOfWork;
            _taskService = taskService;
        }

        /// <summary>
        /// Runs three passes on one unit of work: stage estimates, then task estimates, then budget
        /// lines. Each dictionary maps a stage or task id to its new BudgetEstimate. Any
        /// ValidationException thrown by the budget line pass happens before the final SaveChanges
        /// is reached.
        /// </summary>
        public void Update(long organisationId, long projectId, BudgetModifications modifications, Dictionary<long, decimal> stageBudgetEstimates, Dictionary<long, decimal> taskBudgetEstimates)
        {
            // Loaded once, before any change, so each line's Id can be matched against the rows
            // already stored for the project. Lines created during this call are not in this list.
            var currentTaskRateStaff = _unitOfWork.TaskRateStaff.GetByProjectId(organisationId, projectId).ToList();

            // Update stage budget estimate values
            stageBudgetEstimates.ToList().ForEach(stage =>
            {
                _unitOfWork.Stages.Update(organisationId, stage.Key, stageToUpdate =>
                {
                    stageToUpdate.BudgetEstimate = stage.Value;
                });
            });

            // Update task budget estimate values
            taskBudgetEstimates.ToList().ForEach(task =>
            {
                _unitOfWork.Tasks.Update(organisationId, task.Key, taskToUpdate =>
                {
                    taskToUpdate.BudgetEstimate = task.Value;
                });
            });

            // Read once; its OfficeId and IsTemplate are copied onto every newly created line.
            var project = _unitOfWork.Projects.GetByIdFast(organisationId, projectId);
            
            // String updates to matching Staff Budgets (TaskRateStaff table)
            modifications.BudgetLines.Where(m => !m.Delete || !(m.Id < 0)).ToList().ForEach(item =>
            {
                var existingTaskRateStaff = currentTaskRateStaff.Where(c => c.Id == item.Id).FirstOrDefault();

                //Delete
                if (item.Delete && existingTaskRateStaff != null)
                {
                    _unitOfWork.TaskRateStaff.Delete(organisationId, existingTaskRateStaff.Id);
                }

                //Create
                else if (item.Id < 0 && existingTaskRateStaff == null)
                {
                    // A new line must name its stage, because that stage supplies the effective
                    // date, the status check and the rate group used below.
                    if (item.StageId == 0)
                    {
                        throw new ValidationException("StageID is required");
                    }

                    _unitOfWork.TaskRateStaff.Create(organisationId, taskRateStaff =>
                    {
                        taskRateStaff.RateId = item.RateId;
                        taskRateStaff.StageId = item.StageId;
                        taskRateStaff.OfficeId = project.OfficeId;
                        taskRateStaff.IsTemplate = project.IsTemplate;

                        var stage = _unitOfWork.Stages.GetById(organisationId, taskRateStaff.StageId);

                        // A positive TaskId links an existing task. A negative one is a temporary
                        // id, so the task is looked up in the stage by name and task type and
                        // created when absent. Zero leaves the task unset.
                        if (item.TaskId > 0)
                        {
                            taskRateStaff.TaskId = item.TaskId;
                        }
                        else if (item.TaskId < 0)
                        {
                            // Saved task not found, but temp task id given, so find or create the task
                            var taskToUpdate = stage.Tasks.Where(t => t.Name == item.TaskName && t.Type == (long)WellKnownConstants.TaskType.Task).FirstOrDefault();
                            if (taskToUpdate == null)
                            {
                                var newTask = _taskService.CreateNew(organisationId, projectId, stage);
                                newTask.StageId = taskRateStaff.StageId;
                                newTask.Name = item.TaskName;
                                newTask.Type = WellKnownConstants.TaskType.Task;
                                taskToUpdate = _taskService.Create(newTask, false);
                            }

                            taskRateStaff.Task = taskToUpdate;
                            taskRateStaff.TaskId = taskRateStaff.Task.Id;
                        }

                        if (item.StaffId != 0)
                        {
                            taskRateStaff.ContactId = item.StaffId;
                        }

                        // Calcualte new value based upon Rate and Variations
                        var effectiveDate = DateTime.Now;
                        // Effective date priority is the stage's RatesForDate, then BudgetDate,
                        // then StartDate, then the task's StartDate or CreatedDate, and otherwise
                        // the current time. For example, a stage with no RatesForDate but a
                        // BudgetDate uses that BudgetDate. This date only reaches the variation
                        // lookup when the line ends up with no task and no chosen variation.
                        if (stage != null)
                        {
                            if (stage.RatesForDate != null)
                                effectiveDate = stage.RatesForDate.Value;
                            else if (stage.BudgetDate != null)
                                effectiveDate = stage.BudgetDate.Value;
                            else if (stage.StartDate != null)
                                effectiveDate = stage.StartDate.Value;
                            else if (taskRateStaff.Task != null)
                                effectiveDate =
                                    taskRateStaff.Task.StartDate != null
                                        ? taskRateStaff.Task.StartDate.Value
                                        : taskRateStaff.Task.CreatedDate;
                        }

                        // New lines may only be added to stages in Estimating or Proposal status;
                        // any other status rejects the whole request. This check runs after a
                        // missing task may already have been created through the task service.
                        if (stage != null && stage.StatusTypeId != (long)WellKnownConstants.StatusType.Estimating &&
                            stage.StatusTypeId != (long)WellKnownConstants.StatusType.Proposal)
                        {
                            // The message shows the status name when the Status navigation is
                            // loaded, and otherwise falls back to the numeric status id.
                            var status = stage.Status != null ? stage.Status.Name : stage.StatusTypeId.ToString();

                            throw new ValidationException($"The stage '{stage.Name}' status of '{status}' does not allow the budget to be edited");
                        }

                        // Get the task if exist
                        taskRateStaff.Task = taskRateStaff.Task ?? _unitOfWork.Tasks.GetById(organisationId, item.TaskId);


                        // Determine if the user has decided on a variation
                        RateVariation variation = null;
                        // A chosen variation is accepted only when it exists and belongs to the
                        // same rate as the line. Otherwise it is ignored and the lookup below
                        // picks one.
                        if (item.RateVariationId.HasValue && item.RateVariationId > 0)
                        {
                            var foundRateVariation = _unitOfWork.RateVariations.GetById(organisationId, item.RateVariationId.Value, false);

                            if (foundRateVariation != null && foundRateVariation.RateId == taskRateStaff.RateId)
                            {
                                variation = foundRateVariation;
                            }
                        }

                        // It not found for the user choice fallback to normal logic
                        if (variation == null)
                        {

                            // With a task, the date becomes the task's CreatedDate unless the
                            // task's stage has a RatesForDate, and the project, stage and rate
                            // group come from the task. Without a task, the stage date chain above
                            // and the line's own stage and project are used.
                            if (taskRateStaff.Task != null)
                            {
                                // Give priority to the effective date stored in the Task and let it override the stage if needed ...
                                effectiveDate = taskRateStaff.Task.CreatedDate;
                                if (taskRateStaff.Task.Stage != null)
                                {
                                    effectiveDate = taskRateStaff.Task.Stage.RatesForDate ?? effectiveDate;
                                }

                                variation =  _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, effectiveDate, taskRateStaff.Task.ProjectId, taskRateStaff.Task.StageId, 0, 0, taskRateStaff.Task?.Stage?.RateGroupId ?? 0);
                            }
                            else
                            {
                                // Task is null, so fall back to stage if the rate variation is not found
                                var rateGroupId = stage.RateGroupId;
                                variation =  _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, effectiveDate, projectId, taskRateStaff.StageId, 0, 0, rateGroupId);

                                
                            }


                        }
                        // Can still be null when no variation is found; recalculateBudget then
                        // leaves the amount as entered and does not set Total.
                        taskRateStaff.RateVariation = variation;

                        // Set or overlay other passed data to the rate
                        taskRateStaff.BudgetAmount = item.Value;
                        taskRateStaff.BudgetUnits = item.Units;
                        taskRateStaff.Note = item.Note;

                        // Must run after RateVariation, BudgetAmount and BudgetUnits are set,
                        // since its result is derived from them.
                        recalculateBudget(taskRateStaff);
                    });
                }

                //Update
                else if (item.Id != 0 && existingTaskRateStaff != null)
                {
                    // Unlike creation, an update has no stage status check and clears what the
                    // item leaves empty: a TaskId of zero removes the task link, and a StaffId of
                    // zero removes the staff contact. The stage used is the one already stored on
                    // the row; the item's StageId is not applied.
                    _unitOfWork.TaskRateStaff.Update(organisationId, item.Id, taskRateStaff =>
                    {
                        taskRateStaff.RateId = item.RateId;
                        taskRateStaff.BudgetAmount = item.Value;
                        taskRateStaff.BudgetUnits = item.Units;
                        taskRateStaff.Note = item.Note;
                        Stage stage = _unitOfWork.Stages.GetById(organisationId, taskRateStaff.StageId);

                        if (item.TaskId > 0)
                        {
                            taskRateStaff.TaskId = item.TaskId;
                        }
                        else if (item.TaskId < 0)
                        {
                            stage = _unitOfWork.Stages.GetById(organisationId, taskRateStaff.StageId);

                            // Saved task not found, but temp task id given, so find or create the task
                            var taskToUpdate = stage.Tasks.Where(t => t.Name == item.TaskName && t.Type == (long)WellKnownConstants.TaskType.Task).FirstOrDefault();
                            if (taskToUpdate == null)
                            {
                                var newTask = _taskService.CreateNew(organisationId, projectId, stage);
                                newTask.StageId = taskRateStaff.StageId;
                                newTask.Name = item.TaskName;
                                newTask.Type = WellKnownConstants.TaskType.Task;
                                taskToUpdate = _taskService.Create(newTask, false);
                            }

                            taskRateStaff.Task = taskToUpdate;
                            taskRateStaff.TaskId = taskRateStaff.Task.Id;
                        }
                        else
                        {
                            taskRateStaff.TaskId = null;
                            taskRateStaff.Task = null;
                        }


                        if (item.StaffId != 0)
                        {
                            taskRateStaff.ContactId = item.StaffId;
                        }
                        else
                        {
                            taskRateStaff.ContactId = null;
                            taskRateStaff.Staff = null;
                        }

                        // Calcualte new value based upon Rate and Variations
                        var effectiveDate = DateTime.Now;

                        // Same effective date chain as for new lines. It is used only when the
                        // line ends without a task and without an accepted chosen variation.
                        if (stage != null)
                        {
                            if (stage.RatesForDate != null)
                                effectiveDate = stage.RatesForDate.Value;
                            else if (stage.BudgetDate != null)
                                effectiveDate = stage.BudgetDate.Value;
                            else if (stage.StartDate != null)
                                effectiveDate = stage.StartDate.Value;
                            else if (taskRateStaff.Task != null)
                            {
                                if (taskRateStaff.Task.StartDate != null)
                                    effectiveDate = taskRateStaff.Task.StartDate.Value;
                                else
                                    effectiveDate = taskRateStaff.Task.CreatedDate;
                            }
                        }

                        // Determine if the user has decided on a variation
                        RateVariation variation = null;
                        // The chosen variation is checked against the rate id just copied from the
                        // item, so changing the rate drops a variation that belonged to the old
                        // rate.
                        if (item.RateVariationId.HasValue && item.RateVariationId.Value > 0)
                        {
                            var foundRateVariation = _unitOfWork.RateVariations.GetById(organisationId, item.RateVariationId.Value, false);

                            if (foundRateVariation != null && foundRateVariation.RateId == taskRateStaff.RateId)
                            {
                                variation = foundRateVariation;
                            }
                        }

                        // It not found for the user choice fallback to normal logic
                        if (variation == null)
                        {

                            if (taskRateStaff.Task != null)
                            {
                                // Give priority to the effective date stored in the Task and let it override the stage if needed ...
                                effectiveDate = taskRateStaff.Task.CreatedDate;
                                if (taskRateStaff.Task.Stage != null)
                                {
                                    effectiveDate = taskRateStaff.Task.Stage.RatesForDate ?? effectiveDate;
                                }

                                variation =  _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, effectiveDate, taskRateStaff.Task.ProjectId, taskRateStaff.Task.StageId, 0, 0, taskRateStaff.Task?.Stage?.RateGroupId ?? 0);
                            }
                            else
                            {
                                // Task is null, so fall back to stage if the rate variation is not found
                                var rateGroupId = stage?.RateGroupId;
                                // stage can be null here, in which case rate group 0 is passed.
                                variation = _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, effectiveDate, projectId, taskRateStaff.StageId, 0, 0, rateGroupId ?? 0);

                            }


                        }
                        taskRateStaff.RateVariation = variation;

                        recalculateBudget(taskRateStaff);
                    });
                }
            });

            // Save the colleced updated for the data updates
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Builds one budget line through the repository's Create and returns it with its
        /// variation, amount and Total worked out. This method does not call SaveChanges. A
        /// budgetDate of DateTime.MinValue means no date was given.
        /// </summary>
        public TaskRateStaff Calculate(long organisationId, long projectId, long stageId, DateTime budgetDate, TaskRateStaff item)
        {
            TaskRateStaff model = null;

            var stage = _unitOfWork.Stages.GetById(organisationId, stageId);
            
            model = _unitOfWork.TaskRateStaff.Create(organisationId, taskRateStaff =>
            {
                taskRateStaff.RateId = item.RateId;

                // Calcualte new value based upon Rate and Variations
                var effectiveDate = DateTime.Now;

                // Without a given date, the chain is the stage's RatesForDate or StartDate, then
                // the project's RateDate, StartDate or CreatedDate. For example, with MinValue
                // passed, no RatesForDate and a stage StartDate, the stage start date is used. If
                // the project is not found, the current time stays.
                if (budgetDate != DateTime.MinValue)
                {
                    effectiveDate = budgetDate;
                }
                else if (stage.RatesForDate != null)
                    effectiveDate = stage.RatesForDate.Value;
                else if (stage.StartDate != null)
                    effectiveDate = stage.StartDate.Value;
                else
                {
                    var project = _unitOfWork.Projects.GetById(projectId);

                    if (project != null)
                    {
                        if (project.RateDate != null)
                            effectiveDate = project.RateDate.Value;
                        else if (project.StartDate != null)
                            effectiveDate = project.StartDate.Value;
                        else
                            effectiveDate = project.CreatedDate;
                    }

                }


                RateVariation variation = null;
                if (item.RateVariationId.HasValue && item.RateVariationId > 0)
                {
                    var foundRateVariation = _unitOfWork.RateVariations.GetById(organisationId, item.RateVariationId.Value, false);

                    // The chosen variation is matched against the item's rate id, the same rule
                    // Update applies.
                    if (foundRateVariation != null && foundRateVariation.RateId == item.RateId)
                    {
                        variation = foundRateVariation;
                    }
                }

                // It not found for the user choice fallback to normal logic
                if (variation == null)
                {
                    var rateGroupId = stage?.RateGroupId;
                    // Looked up against the passed projectId and stageId; a missing stage or rate
                    // group sends 0.
                    variation =  _unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, taskRateStaff.RateId, effectiveDate, projectId, stageId, 0, 0, rateGroupId ?? 0);
                }


                taskRateStaff.RateVariation = variation; ;
                taskRateStaff.BudgetAmount = item.BudgetAmount;
                taskRateStaff.BudgetUnits = item.BudgetUnits;

                recalculateBudget(taskRateStaff);
            });


            return model;
        }

        /// <summary>
        /// Leaves the line untouched when it has no variation or its rate cannot be found. Markup
        /// rates add the variation's Markup percentage to the entered amount: 1000 with Markup 15
        /// gives 1000 × 1.15 = 1150. The two amount rate types keep the entered amount as Total.
        /// Every other rate is unit based and overwrites BudgetAmount too: 8 units at a variation
        /// Value of 120 give BudgetAmount and Total of 960.
        /// </summary>
        private void recalculateBudget(TaskRateStaff taskRate)
        {
            if (taskRate.RateVariation == null)
                return;

            // Uses the loaded Rate navigation when present, so the repository lookup is made only
            // when it is missing.
            var rate = taskRate.Rate ?? _unitOfWork.Rates.GetById(taskRate.OrganisationId, taskRate.RateId);

            if (rate == null)
                return;

            if (rate.IsMarkup)
            {
                taskRate.Total = (taskRate.BudgetAmount * (1.0m + (taskRate.RateVariation.Markup * 0.01m)));
            }
            else if (rate.TypeId == AmountRateTypeId || rate.TypeId == AmountRateTypeIdAlternate)
            {
                taskRate.Total = taskRate.BudgetAmount;
            }
            else
            {
                taskRate.BudgetAmount = taskRate.BudgetUnits * taskRate.RateVariation.Value;
                taskRate.Total = taskRate.BudgetUnits * taskRate.RateVariation.Value;
            }
        }

        private void updateStageBudgetTotals(long organisationId, long projectId)
        {
        }

        public Dictionary<long, int> GetTasksBudgetCountByProjectId(long organisationId, long projectId)
        {
            return _unitOfWork.TaskRateStaff.GetTasksBudgetCountByProjectId(organisationId, projectId);
        }

        /// <summary>
        /// Copies the imported line field by field without resolving a variation or recalculating,
        /// so BudgetAmount and Total are stored exactly as given, then saves at once. OfficeId
        /// comes from the line's stage, not from the item.
        /// </summary>
        public TaskRateStaff CreateForImport(long organisationId, TaskRateStaff item)
        {
            // The flag is set on the shared unit of work, and this method does not clear it
            // afterwards.
            _unitOfWork.SuppressAPITasks = true;

            var stage = _unitOfWork.Stages.GetById(organisationId, item.StageId);

            var tr = _unitOfWork.TaskRateStaff.Create(organisationId, taskRateStaff =>
            {
                taskRateStaff.BudgetAmount = item.BudgetAmount;
                taskRateStaff.OrganisationId = item.OrganisationId;
                taskRateStaff.ContactId = item.ContactId;
                taskRateStaff.StageId = item.StageId;
                taskRateStaff.OfficeId = stage.OfficeId;
                taskRateStaff.TaskId = item.TaskId;
                taskRateStaff.RateId = item.RateId;
                taskRateStaff.RateVariationId = item.RateVariationId;
                taskRateStaff.EstimatedProgress = item.EstimatedProgress;
                taskRateStaff.BudgetUnits = item.BudgetUnits;
                taskRateStaff.BudgetAmount = item.BudgetAmount;
                taskRateStaff.Total = item.Total;
                taskRateStaff.Note = item.Note;
            });

            _unitOfWork.SaveChanges();

            return tr;
        }
    }
}
