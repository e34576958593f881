/*
 * Manages rates and their dated variations for an organisation through the database unit of work:
 * it validates and saves rates, keeps each variation chain contiguous when variations are added,
 * edited or rolled back, resets the related statistics, and then posts a work-in-progress
 * recalculation task. Most rate finders choose, for each rate, the variation from the most
 * specific tier that has one: stage first, then project, then the stage's rate group or the
 * organisation-wide rows. Variation dates are stored as integers, and 99999999 marks an open end.
 * Import and export convert DataTable rows and RateExportEntry objects, and import reuses Create,
 * Update, AddVariation and EditVariation so that their checks apply to every imported row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using Bralario.Business.Practice.Abstract;

using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Apart from the injected collaborators, the only mutable state is IsDataImportMode, so
    /// setting it affects every later variation change made through the same instance.
    /// </summary>
    public class RateService : IRateService
    {
        /// <summary>
        /// The repository access, SaveChanges, Reset, SuppressAPITasks and API-task posting all go
        /// through this unit of work, so the order of calls on it decides what is committed
        /// together.
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;
        private ITableUnitOfWork tableUnitOfWork;
        /// <summary>
        /// Stores tags per parent, keyed by organisation, the Rates parent type and the rate id;
        /// Create and Update write tags through it and GetRateExportItems reads them.
        /// </summary>
        private ITagService _tagService;
        /// <summary>
        /// Consulted only by GetRateTypes to decide whether the current user may see the Payout
        /// rate type.
        /// </summary>
        private ISecurityService security;
        /// <summary>
        /// The queue of rate recalculation messages; RequestRateRecalculation adds messages and
        /// ProcessRateRecalculations drains them.
        /// </summary>
        private IRateQueueRepository rateQueueRepository;

        public RateService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork, ITagService tagService, ISecurityService security, IRateQueueRepository rateQueueRepository)
        {
            this.unitOfWork = unitOfWork;
            this.tableUnitOfWork = tableUnitOfWork;
            this.security = security;
            this._tagService = tagService;
            this.rateQueueRepository = rateQueueRepository;
        }

        /// <summary>
        /// When true, PostUpdateWipRequest returns at once, so AddVariation, EditVariation and
        /// RollbackVariation still save their changes but queue no WIP recalculation task.
        /// </summary>
        public bool IsDataImportMode { get; set; }

        public IPagingList<RateSummary> GetPagedRateSummary(long organisationId, RatesSummaryCriteria criteria)
        {
            return unitOfWork.Rates.GetPagedSummary(organisationId, criteria);
        }

        public IPagingList<Rate> GetPaged(long organisationId, RatesCriteria criteria)
        {
            return unitOfWork.Rates.GetPaged(organisationId, criteria);
        }

        public IPagingList<RateSummary> GetPagedProjectRates(long organisationId, RatesSummaryCriteria criteria)
        {
            return unitOfWork.Rates.GetPagedProjectRates(organisationId, criteria);
        }

        public IList<Rate> All(long organisationId)
        {
            return unitOfWork.Rates.All(organisationId).ToList();
        }

        /// <summary>
        /// The project and stage predicates accept any non-zero id rather than a particular one,
        /// and the group id passes through unchanged; AddVariation reads the Variations of this
        /// summary to find the previous variation.
        /// </summary>
        public RateSummary GetSummary(long organisationId, long id, long groupId = 0)
        {
            return unitOfWork.Rates.GetSummaryById(organisationId, id,
                projectId => projectId != 0,
                stageId => stageId != 0, groupId);
        }

        /// <summary>
        /// Picks the stage predicate by case: with stageId 0 and projectId 0, any non-zero stage
        /// matches; with stageId 0 and projectId 7, only stages belonging to project 7 match; with
        /// stageId 12, only stage 12 matches. The project predicate always needs an exact match, so
        /// projectId 0 matches only variations whose project id is 0.
        /// </summary>
        public RateSummary GetProjectSummary(long organisationId, long id, long projectId, long stageId, long groupId = 0)
        {
            Func<long, bool> stageCondition = null;
            if (stageId == 0)
            {
                if (projectId == 0)
                {
                    stageCondition = variationStageId => variationStageId != 0;
                }
                else
                {
                    // The stage ids are materialised once into a list, so the closure tests
                    // membership in memory and does not query again for each variation.
                    var stagesInProject = unitOfWork.Stages.GetAllForProject(organisationId, projectId).Select(eachStage => eachStage.Id).ToList();
                    stageCondition = variationStageId => stagesInProject.Contains(variationStageId);
                }
            }
            else
            {
                stageCondition = variationStageId => variationStageId == stageId;
            }

            return unitOfWork.Rates.GetSummaryById(organisationId, id,
                variationProjectId => variationProjectId == projectId, stageCondition, groupId);

        }

        public Rate FindById(long organisationId, long id)
        {
            return unitOfWork.Rates.GetById(organisationId, id);
        }

        /// <summary>
        /// Checks run before any write: the name is required, a rate that is a staff primary cannot
        /// be set inactive, and the name must be unique within its type. Tags are written after
        /// SaveChanges, using the saved rate's id and organisation.
        /// </summary>
        public Rate Update(long organisationId, Rate rate)
        {

            if (string.IsNullOrEmpty(rate.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            //Check if we want to set inactive and this is linked to a staff primary
            if (!rate.IsActive && unitOfWork.Rates.IsPrimaryForStaff(organisationId, rate.Id))
            {
                throw new ValidationException(string.Format(Strings.XYZIsSetAsDefaultRateForStaff, rate.Name));
            }

            // rate.Id is passed here, while Create passes 0, the id a new rate does not yet have.
            if (!unitOfWork.Rates.IsUnique(organisationId, rate.Id, rate.TypeId, rate.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Name));
            }

            var updatedRate = unitOfWork.Rates.Update(rate);
            unitOfWork.SaveChanges();
            // The tags are taken from the incoming rate, not from updatedRate, and no second
            // SaveChanges follows the tag update as it does in Create.
            _tagService.UpdatetagsforParent(updatedRate.OrganisationId, (int)WellKnownConstants.TagParentType.Rates, updatedRate.Id, rate.Tags);

            return updatedRate;
        }

        public Rate CreateSystemRate(long organisationId)
        {
            // The repository decides what a system rate contains; this method only commits it.
            var rateCreated = unitOfWork.Rates.CreateSystemRate(organisationId);
            unitOfWork.SaveChanges();
            return rateCreated;
        }

        /// <summary>
        /// Checks run in this order: name, uniqueness with id 0, the type exists, then sign rules
        /// that depend on the type. A charge-only entry with Cost -5 passes, because the cost check
        /// is skipped for it, but Value -5 fails unless the type is OfficeExpense.
        /// </summary>
        public Rate Create(long organisationId, RateEntry rateEntry)
        {

            if (string.IsNullOrEmpty(rateEntry.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Name));
            }

            if (!unitOfWork.Rates.IsUnique(organisationId, 0, rateEntry.TypeId, rateEntry.Name))
            {
                throw new ValidationException(string.Format(Strings.XYZMustBeUnique, rateEntry.Name));
            }

            // A missing type is rejected here, before IsMarkup or IsChargeOnly is read from it.
            var rateType = unitOfWork.RateTypes.GetById(rateEntry.TypeId);
            if (rateType == null)
            {
                throw new ValidationException(string.Format(Strings.XYZAlreadyExists, Strings.Name));
            }
            if (rateType.IsMarkup)
            {
                // Markup types skip the cost and value checks entirely, so a negative Cost or
                // Value passes for them as long as Markup is not negative.
                if (rateEntry.Markup < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Markup));
                }
            }
            else
            {

                //Charge only types still require a <value/cost> split, but it can be zero because they will apply a markup to the charges applied to the rate.
                if (!rateType.IsChargeOnly)
                {
                    if (rateEntry.Cost < 0)
                    {
                        throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Cost));
                    }
                }
                // This value check sits outside the charge-only test, so it applies to charge-only
                // types too; OfficeExpense is the only type allowed a negative Value.
                if (rateEntry.Value < 0 && rateEntry.TypeId != (long)RateTypes.OfficeExpense)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Value));
                }
            }

            // The rate is saved before tags are written against createdRate.Id, and the unit of
            // work is saved again after the tag update.
            var createdRate = unitOfWork.Rates.Create(organisationId, rateEntry);
            unitOfWork.SaveChanges();

            _tagService.UpdatetagsforParent(createdRate.OrganisationId, (int)WellKnownConstants.TagParentType.Rates, createdRate.Id, rateEntry.Tags);
            unitOfWork.SaveChanges();
            // The returned rate carries the entry's tags, so callers see them without loading the
            // rate again.
            createdRate.Tags = rateEntry.Tags;
            return createdRate;
        }

        /// <summary>
        /// A missing rate raises a plain Exception, not a ValidationException, and a rate that
        /// IsUsed reports as used cannot be deleted. The returned value is the entity loaded before
        /// the delete.
        /// </summary>
        public Rate Delete(long organisationId, long id)
        {
            var rate = unitOfWork.Rates.GetById(organisationId, id);

            if (rate == null)
            {
                throw new Exception(Strings.RecordNotFound);
            }

            if (unitOfWork.Rates.IsUsed(organisationId, rate.Id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenUsed, rate.Name));
            }

            unitOfWork.Rates.Delete(organisationId, rate.Id);
            unitOfWork.SaveChanges();

            return rate;
        }

        /// <summary>
        /// Adds a dated variation for one combination of contact, project, stage and rate group, or
        /// overwrites the previous variation if the new one starts on the same day. Sign rules,
        /// project and stage status, and date limits are checked first. Then the previous variation
        /// is closed on the day before the new start, statistics are reset, changes are saved once,
        /// and a WIP recalculation task is posted.
        /// </summary>
        public RateVariation AddVariation(long organisationId, RateVariationEntry rateVariationEntry)
        {
            // The summary is loaded with the entry's rate group; its IsMarkup, HasCost, Id and
            // Variations drive the checks and the search for the previous variation below.
            var rateSummary = GetSummary(organisationId, rateVariationEntry.RateId, rateVariationEntry.RateGroupId);
            
            //validation
            if (rateSummary.IsMarkup)
            {
                if (rateVariationEntry.Markup < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Markup));
                }
            }
            else
            {
                // HasCost gates the cost check, so rates without a cost accept any Cost value.
                if (rateSummary.HasCost && rateVariationEntry.Cost < 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Cost));
                }

                // A negative Value is allowed only for office-expense rates. The rate is loaded
                // here only for its TypeId, and if it is not found the negative value is allowed.
                if (rateVariationEntry.Value < 0)
                {
                    var existingRate = unitOfWork.Rates.GetById(organisationId, rateVariationEntry.RateId);
                    if (existingRate != null && existingRate.TypeId != (int)RateTypes.OfficeExpense)
                    {
                        throw new ValidationException(string.Format(Strings.XYZCannotBeNegative, Strings.Value));
                    }
                }
            }
            // Only ids above zero trigger a status check; the stage and project checks both end in
            // CanCreateVariationInStatus.
            if (rateVariationEntry.StageId > 0 && !this.CanCreateVariationForStage(organisationId, rateVariationEntry.StageId))
            {
                throw new ValidationException(Strings.CannotCreateVariationForStatus);
            }

            if (rateVariationEntry.ProjectId > 0 && !this.CanCreateVariationForProject(organisationId, rateVariationEntry.ProjectId))
            {
                throw new ValidationException(Strings.CannotCreateVariationForStatus);
            }

            //Check date constraints
            var rateLastInvoiceDate = unitOfWork.Rates.GetRateLastInvoiceDate(organisationId, rateSummary.Id, rateVariationEntry.ProjectId,
                rateVariationEntry.ContactId, 0, rateVariationEntry.StageId, rateVariationEntry.RateGroupId);

            // The last invoice date blocks the new variation only when it is later than
            // IntToDate(19010101), so a combination with no invoices has no lower bound. Otherwise
            // the start must be strictly later: if the last invoice is on day D, a variation
            // starting on D fails and one starting on D+1 passes.
            if (rateLastInvoiceDate.Date > DateTimeExtensions.IntToDate(19010101) && rateVariationEntry.Date <= rateLastInvoiceDate.Date)
            {
                throw new ValidationException(string.Format(Strings.TheNewVariationCannotBeEarlierThanXYZInvoicedOrWrittenOffTransactions, rateLastInvoiceDate.ToShortDateString()));
            }

            // Among the summary's variations with exactly the same contact, project, stage and
            // rate group, the one with the latest end counts as the previous variation; when none
            // match it is null.
            var previousVariation = rateSummary.Variations.Where(v => v.ContactId == rateVariationEntry.ContactId && v.ProjectId == rateVariationEntry.ProjectId && v.StageId == rateVariationEntry.StageId && v.RateGroupId == rateVariationEntry.RateGroupId).OrderByDescending(v => v.EndAsInt).FirstOrDefault();
            // A new start earlier than the previous variation's start is refused; an equal start
            // is allowed and handled below as an overwrite.
            if (previousVariation != null && rateVariationEntry.Date.DateToInt() < previousVariation.StartAsInt)
            {
                throw new ValidationException(Strings.TheNewVariationCannotBeEarlierThanAVariationWithTheSameCombination);
            }
            RateVariation variationToUpdate = null;
            // The tracked Rate entity is loaded because the variations are edited or added through
            // its Variations collection; the summary objects above are only read.
            var rate = unitOfWork.Rates.GetById(organisationId, rateSummary.Id);
            // When the new start falls on the same day as the previous variation, that variation's
            // Value, Markup, Cost and OverheadCost are replaced in place; no row is added and no
            // end date changes. The entry's numbers are cast to decimal here.
            if (previousVariation != null && previousVariation.StartAsInt == rateVariationEntry.Date.DateToInt())
            {
                variationToUpdate = rate.Variations.Where(v => v.Id == previousVariation.Id).FirstOrDefault();
                variationToUpdate.Value = (decimal)rateVariationEntry.Value;
                variationToUpdate.Markup = (decimal)rateVariationEntry.Markup;
                variationToUpdate.Cost = (decimal)rateVariationEntry.Cost;
                variationToUpdate.OverheadCost = (decimal)rateVariationEntry.OverheadCost;
            }
            else
            {
                // A new variation starts on the entry's date and is open-ended, because End
                // 99999999 is the value that updateWipWithVariation maps to DateTime.MaxValue.
                // When a stage is given, the project id is stored as 0, so a stage-level variation
                // is keyed by its stage alone. Cost centre and discipline are always 0 here.
                variationToUpdate = new RateVariation
                {
                    Start = rateVariationEntry.Date.DateToInt(),
                    End = 99999999,
                    Value = (decimal)rateVariationEntry.Value,
                    Markup = (decimal)rateVariationEntry.Markup,
                    Cost = (decimal)rateVariationEntry.Cost,
                    OverheadCost = (decimal)rateVariationEntry.OverheadCost,
                    OrganisationId = organisationId,
                    ProjectId = rateVariationEntry.StageId != 0 ? 0 : rateVariationEntry.ProjectId,
                    ContactId = rateVariationEntry.ContactId,
                    CostCenterId = 0,
                    DisciplineId = 0,
                    StageId = rateVariationEntry.StageId,
                    RateGroupId = rateVariationEntry.RateGroupId,
                    IsActive = true
                };


                // A new rate-group variation takes IsActive from the variation it follows; every
                // other new variation starts active.
                if (variationToUpdate.RateGroupId != 0 && previousVariation != null)
                {
                    variationToUpdate.IsActive = previousVariation.IsActive;
                }

                rate.Variations.Add(variationToUpdate);
                // The previous variation is found again on the tracked rate and closed on the day
                // before the new start, so the two ranges meet without overlapping: a new start on
                // day D closes the previous one on D-1.
                if (previousVariation != null)
                {
                    var previousvariation = rate.Variations.Where(v => v.Id == previousVariation.Id).FirstOrDefault();
                    if (previousvariation != null)
                    {
                        previousvariation.End = rateVariationEntry.Date.AddDays(-1).DateToInt();
                    }
                }
            }

            // The default-rate statistics are rebuilt and project and contact statistics reset
            // before the single SaveChanges that commits the variation.
            unitOfWork.Contacts.RebuildStatisticsDefaultRate(organisationId, rateVariationEntry.RateId);
            if (variationToUpdate.ProjectId != 0 || variationToUpdate.StageId != 0)
            {
                unitOfWork.Projects.ResetStatistics(organisationId, variationToUpdate.ProjectId);
            }
            if (variationToUpdate.StaffId != 0)
            {
                unitOfWork.Contacts.ResetStatistics(organisationId, variationToUpdate.StaffId);
            }
            if (variationToUpdate.ContactId != 0)
            {
                unitOfWork.Contacts.ResetStatistics(organisationId, variationToUpdate.ContactId);
            }
            unitOfWork.SaveChanges();

            // Queue recalculations
            this.PostUpdateWipRequest(variationToUpdate);

            return variationToUpdate;
        }

        /// <summary>
        /// Changes only Cost, Markup and Value of an existing variation; its dates and keys stay as
        /// stored, so the variation chain is untouched. A variation that appears on any invoice is
        /// refused, as is a missing variation or one whose stored stage or project is in a blocked
        /// status. The status check uses the stored variation, not the argument.
        /// </summary>
        public RateVariation EditVariation(long organisationId, RateVariation variation)
        {
            // A null usage summary counts as not invoiced.
            var variationUsageSummary = unitOfWork.Rates.GetVariationUsageById(organisationId, variation.Id);
            if (variationUsageSummary != null && variationUsageSummary.Invoices != 0)
            {
                throw new ValidationException(Strings.ThisVariationHaveBeenUsedOnAnInvoicesAndCannotBeEdited);
            }

            var variationToUpdate = unitOfWork.RateVariations.GetById(organisationId, variation.Id, false);
            if (variationToUpdate == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }
            if (variationToUpdate.StageId > 0 && !this.CanCreateVariationForStage(organisationId, variationToUpdate.StageId))
            {
                throw new ValidationException(Strings.CannotEditVariationForStatus);
            }

            if (variationToUpdate.ProjectId > 0 && !this.CanCreateVariationForProject(organisationId, variationToUpdate.ProjectId))
            {
                throw new ValidationException(Strings.CannotEditVariationForStatus);
            }
            variationToUpdate.Cost = variation.Cost;
            variationToUpdate.Markup = variation.Markup;
            variationToUpdate.Value = variation.Value;

            // Unlike AddVariation, project statistics are reset here only when ProjectId is
            // non-zero, so a stage-only variation resets no project.
            unitOfWork.Contacts.RebuildStatisticsDefaultRate(organisationId, variationToUpdate.RateId);
            if (variationToUpdate.ProjectId != 0)
            {
                unitOfWork.Projects.ResetStatistics(organisationId, variationToUpdate.ProjectId);
            }
            if (variationToUpdate.StaffId != 0)
            {
                unitOfWork.Contacts.ResetStatistics(organisationId, variationToUpdate.StaffId);
            }
            if (variationToUpdate.ContactId != 0)
            {
                unitOfWork.Contacts.ResetStatistics(organisationId, variationToUpdate.ContactId);
            }

            unitOfWork.SaveChanges();
            this.PostUpdateWipRequest(variationToUpdate);

            return variationToUpdate;
        }

        /// <summary>
        /// Deletes a variation and reopens the one before it for the same combination by setting
        /// that one's End back to 99999999. Invoiced variations, the first standard variation, and
        /// variations whose stage or project is in a blocked status are refused.
        /// </summary>
        public RateVariation RollbackVariation(long organisationId, long variationId)
        {
            var variationUsageSummary = unitOfWork.Rates.GetVariationUsageById(organisationId, variationId);
            if (variationUsageSummary != null && variationUsageSummary.Invoices != 0)
            {
                throw new ValidationException(Strings.ThisVariationHaveBeenUsedOnAnInvoicesAndCannotBeEdited);
            }

            var variationSummary = unitOfWork.RateVariations.GetSummaryById(organisationId, variationId);
            // IsFirst and IsStandard must both be true to block removal, so a later standard
            // variation, or a first variation that is not standard, can still be rolled back.
            if (variationSummary != null && variationSummary.IsFirst && variationSummary.IsStandard)
            {
                throw new ValidationException(Strings.TheFirstStandardVariationCannotBeRemoved);
            }

            if (variationSummary.StageId > 0 && !this.CanCreateVariationForStage(organisationId, variationSummary.StageId))
            {
                throw new ValidationException(Strings.CannotRollbackVariationForStatus);
            }

            if (variationSummary.ProjectId > 0 && !this.CanCreateVariationForProject(organisationId, variationSummary.ProjectId))
            {
                throw new ValidationException(Strings.CannotRollbackVariationForStatus);
            }
            // Delete returns the removed variation, which supplies the keys used to find its
            // predecessor and is the variation passed to the WIP request and returned.
            var deletedVariation = unitOfWork.RateVariations.Delete(organisationId, variationId);

            //Find last version and turn it to be the active
            var previousVariation = unitOfWork.Rates.GetById(organisationId, deletedVariation.RateId).Variations.Where(v => v.ContactId == deletedVariation.ContactId && v.ProjectId == deletedVariation.ProjectId && v.RateGroupId == deletedVariation.RateGroupId && v.StageId == deletedVariation.StageId && v.Id != deletedVariation.Id && !v.IsDeleted).OrderByDescending(v => v.End).FirstOrDefault();
            // The predecessor is the variation that is not deleted, has the same contact, project,
            // rate group and stage, is not the deleted one, and has the latest End. If there is
            // none, nothing is reopened and only the deletion is saved.
            if (previousVariation != null)
            {
                // Reopening the predecessor undoes the close that AddVariation applied when the
                // deleted variation was added.
                previousVariation.End = 99999999;

                unitOfWork.Contacts.RebuildStatisticsDefaultRate(organisationId, previousVariation.RateId);
                if (previousVariation.ProjectId != 0)
                {
                    unitOfWork.Projects.ResetStatistics(organisationId, previousVariation.ProjectId);
                }
                if (previousVariation.StaffId != 0)
                {
                    unitOfWork.Contacts.ResetStatistics(organisationId, previousVariation.StaffId);
                }
                if (previousVariation.ContactId != 0)
                {
                    unitOfWork.Contacts.ResetStatistics(organisationId, previousVariation.ContactId);
                }
            }
            unitOfWork.SaveChanges();
            // recalculations
            this.PostUpdateWipRequest(deletedVariation);

            return deletedVariation;
        }

        public RateVariationUsage GetVariationUsageById(long organisationId, long variationId)
        {
            return unitOfWork.Rates.GetVariationUsageById(organisationId, variationId);
        }

        public RateVariationSummary GetVariationSummary(long organisationId, long id)
        {
            return unitOfWork.RateVariations.GetSummaryById(organisationId, id);
        }

        public RateUsage GetRateUsage(long organisationId, long rateId)
        {
            return unitOfWork.Rates.GetRateUsage(organisationId, rateId);
        }

        public RateType GetRateTypeById(long id)
        {
            return unitOfWork.RateTypes.GetById(id);
        }

        /// <summary>
        /// Payout is removed from the list unless the current user's security record for this
        /// organisation has RatesInspection set; every other type is always returned.
        /// </summary>
        public IList<RateType> GetRateTypes(long organisationId)
        {
            var rateTypes = unitOfWork.RateTypes.GetAll();
            var userSecurity = security.FindForOrganisationByIdForCurrentUser(organisationId);
            if (!userSecurity.RatesInspection)
            {
                rateTypes = rateTypes.Where(r => r.Id != (long)RateTypes.Payout).ToList();
            }
            return rateTypes;
        }

        public RateCalculation Calculate(long organisationId, long stageId, int rateId, DateTime date, decimal units, decimal value, decimal cost)
        {
            return unitOfWork.Rates.Calculate(organisationId, stageId, rateId, date, units, value, cost);
        }

        /// <summary>
        /// Builds the office-expense rate choices for a project and stage in tiers and adds each
        /// rate only from the most specific tier that has it. The tiers are stage variations, then
        /// project variations, then the stage's rate group or, when the stage has no group, the
        /// organisation-wide rows with no contact, project, stage or group. An unknown project
        /// gives an empty list.
        /// </summary>
        public IList<RateSelection> FindOfficeExpenseRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            // A project RateDate replaces the caller's date, cut to the day, for every lookup
            // below.
            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            // A stage that is not found gives group 0, which selects the organisation-wide tier
            // further down.
            var groupId = stage == null ? 0 : stage.RateGroupId;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.OfficeExpense, date);

            // The stage tier takes every variation for this stage, even several for the same rate.
            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            // The rate ids already chosen are collected so that the next tier skips those rates,
            // and the list is rebuilt before each tier. For example, if rate 4 has a stage and a
            // project variation and rate 9 has only a project variation, the stage tier adds rate
            // 4 and the project tier adds only rate 9.
            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            // With a group, only group rows that name no project, stage or contact are added, and
            // the organisation-wide tier is skipped. Without a group, the organisation-wide rows
            // are added instead. A rate missing from the group is therefore not offered.
            if (groupId != 0)
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();
                rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }
            else
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

                rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }

            return rateSelections;
        }

        /// <summary>
        /// Uses the same tiers as FindOfficeExpenseRates over bill-charge and bill-expense
        /// variations combined, then fills each result's TypeName.
        /// </summary>
        public IList<RateSelection> FindBillRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            var groupId = stage == null ? 0 : stage.RateGroupId;

            // ToList gives a mutable list, so the bill-expense variations can be appended to the
            // bill-charge ones.
            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.BillCharge, date).ToList();
            rateVariations.AddRange(unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.BillExpense, date));

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            if (groupId != 0)
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();
                rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }
            else
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

                rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }

            // Looks up the rate type once for each selection, one repository call per row.
            rateSelections.ForEach(r => r.TypeName = unitOfWork.RateTypes.GetById(r.TypeId).Name);
            return rateSelections;
        }

        /// <summary>
        /// Chargeout and payout variations go through the stage and project tiers. The last tier
        /// compares RateGroupId directly with the stage's group, so group 0 gives the
        /// organisation-wide rows and a non-zero group gives only that group's rows, with no
        /// separate fallback. TypeName is not filled here.
        /// </summary>
        public IList<RateSelection> FindTimesheetRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            var groupId = stage == null ? 0 : stage.RateGroupId;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.Chargeout, date).ToList();
            rateVariations.AddRange(unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.Payout, date));

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId == groupId && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            return rateSelections;
        }

        /// <summary>
        /// Uses the same tiers as FindOfficeExpenseRates, over cash-expense variations only.
        /// </summary>
        public IList<RateSelection> FindCashRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            long groupId = stage == null ? 0 : stage.RateGroupId;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.CashExpense, date).ToList();
            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            if (groupId != 0)
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();
                rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }
            else
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

                rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }

            return rateSelections;
        }

        /// <summary>
        /// Uses the same tiers as FindOfficeExpenseRates, over flat-rate travel variations only.
        /// </summary>
        public IList<RateSelection> FindTravelRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            long groupId = stage == null ? 0 : stage.RateGroupId;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.FlatRateTravelExpense, date).ToList();

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            if (groupId != 0)
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();
                rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }
            else
            {
                ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

                rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
                {
                    rateSelections.Add(new RateSelection(r, date));
                });
            }

            return rateSelections;
        }

        /// <summary>
        /// Combines cash-expense and flat-rate travel variations, applies the stage and project
        /// tiers, then a group tier and the organisation-wide rows, and fills TypeName for every
        /// result. FindRateItemsByTypeId splits the result on IsTravel.
        /// </summary>
        public IList<RateSelection> FindExpenseRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            int groupId = 0;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.CashExpense, date).ToList();
            rateVariations.AddRange(unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.FlatRateTravelExpense, date));

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            rateSelections.ForEach(r => r.TypeName = unitOfWork.RateTypes.GetById(r.TypeId).Name);

            return rateSelections;
        }

        /// <summary>
        /// Follows the same steps as FindExpenseRates, applied to supplier-item variations.
        /// </summary>
        public IList<RateSelection> FindSupplierItemRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateSelections = new List<RateSelection>();
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            if (project == null)
            {
                return rateSelections;
            }

            if (project.RateDate != null) { date = project.RateDate.Value.Date; }

            int groupId = 0;

            var rateVariations = unitOfWork.RateVariations.FindForRateTypeOnDate(organisationId, (long)RateTypes.SupplierItemExpense, date).ToList();

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(r =>
            {
                rateSelections.Add(new RateSelection(r, date));
            });

            rateSelections.ForEach(r => r.TypeName = unitOfWork.RateTypes.GetById(r.TypeId).Name);

            return rateSelections;
        }

        /// <summary>
        /// Dispatches to the finder for the type. Chargeout and payout share FindTimesheetRates,
        /// and bill charge and bill expense share FindBillRates, so either type of a pair returns
        /// both. Any other type id, such as StandardCost, gives an empty list.
        /// </summary>
        public IList<RateSelection> FindRatesByTypeId(long organisationId, long projectId, long stageId, long rateTypeId, DateTime date)
        {
            IList<RateSelection> rateSelections = new List<RateSelection>();

            switch (rateTypeId)
            {
                case ((long)RateTypes.Chargeout): rateSelections = FindTimesheetRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.Payout): rateSelections = FindTimesheetRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.CashExpense): rateSelections = FindCashRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.FlatRateTravelExpense): rateSelections = FindTravelRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.OfficeExpense): rateSelections = FindOfficeExpenseRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.BillCharge): rateSelections = FindBillRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.BillExpense): rateSelections = FindBillRates(organisationId, projectId, stageId, date).ToList(); break;
                case ((long)RateTypes.SupplierItemExpense): rateSelections = FindSupplierItemRates(organisationId, projectId, stageId, date).ToList(); break;
            }

            return rateSelections;
        }

        /// <summary>
        /// Turns rate selections into list items of variation id and rate name. Cash and travel
        /// both come from FindExpenseRates, split on IsTravel; a type not listed here gives an
        /// empty list.
        /// </summary>
        public IList<ListItem> FindRateItemsByTypeId(long organisationId, long projectId, long stageId, DateTime date, long rateTypeId)
        {
            IList<RateSelection> list = new List<RateSelection>();

            if (rateTypeId == (long)RateTypes.Chargeout || rateTypeId == (long)RateTypes.Payout)
            {
                list = FindTimesheetRates(organisationId, projectId, stageId, date);
            }
            else if (rateTypeId == (long)RateTypes.CashExpense)
            {
                list = FindExpenseRates(organisationId, projectId, stageId, date).Where(x => !x.IsTravel).ToList();
            }
            else if (rateTypeId == (long)RateTypes.FlatRateTravelExpense)
            {
                list = FindExpenseRates(organisationId, projectId, stageId, date).Where(x => x.IsTravel).ToList();
            }
            else if (rateTypeId == (long)RateTypes.OfficeExpense)
            {
                list = FindOfficeExpenseRates(organisationId, projectId, stageId, date);
            }

            return (from x in list select new ListItem {Value = x.RateVariationId, Text = x.Rate}).ToList();
        }

        /// <summary>
        /// No tiering is applied: every variation that FindForRateTypesOnDate returns for the five
        /// types on the date becomes a selection with only its variation id, type name, rate name
        /// and markup set.
        /// </summary>
        public IList<RateSelection> FindAllRates(long organisationId, long projectId, long stageId, DateTime date)
        {
            var rateTypeIds = new List<long>()
            {
                (long)RateTypes.Chargeout,
                (long)RateTypes.Payout,
                (long)RateTypes.CashExpense,
                (long)RateTypes.FlatRateTravelExpense,
                (long)RateTypes.OfficeExpense
            };

            var rates = unitOfWork.RateVariations.FindForRateTypesOnDate(organisationId, rateTypeIds, date).Select(x => new RateSelection
            {
                RateVariationId = x.Id,
                TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                Rate = x.Rate.Name,
                Markup = x.Markup
            }).ToList();

            return rates;
        }

        /// <summary>
        /// Staff rates are rates of chargeout or payout type, sorted by name.
        /// </summary>
        public IList<Rate> FindStaffRates(long organisationId)
        {
            return (from r in unitOfWork.Rates.All(organisationId) where (r.TypeId == (int)RateTypes.Chargeout || r.TypeId == (int)RateTypes.Payout) select r).OrderBy(r => r.Name).ToList();
        }

        /// <summary>
        /// Keeps only staff rates whose id is the PrimaryRateId of some resourcing configuration.
        /// </summary>
        public IList<Rate> FindStaffRatesForForecast(long organisationId)
        {
            var ratesInForecastResourceConfig = unitOfWork.ResourcingConfigurations.GetAll(organisationId).Select(x => x.PrimaryRateId);
            return FindStaffRates(organisationId).Where(x => ratesInForecastResourceConfig.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// Chooses a rate date, then applies the stage, project, group and organisation-wide tiers
        /// across nine rate types. Each RateSelection is built directly with type id and name, rate
        /// id and name, markup and value.
        /// </summary>
        public IList<RateSelection> FindBudgetRates(long organisationId, long projectId, long stageId, DateTime budgetDate)
        {
            IList<RateSelection> rateSelections = new List<RateSelection>();
            List<RateVariation> rateVariations = new List<RateVariation>();

            var rateTypeIds = new List<long>()
            {
                (int)RateTypes.Chargeout,
                (int)RateTypes.Payout,
                (int)RateTypes.CashExpense,
                (int)RateTypes.FlatRateTravelExpense,
                (int)RateTypes.OfficeExpense,
                (int)RateTypes.BillCharge,
                (int)RateTypes.BillExpense,
                (int)RateTypes.StandardCost,
                (int)RateTypes.StandardQuantity
            };

            DateTime date;

            // DateTime.MinValue means no budget date was given. The date then falls back through
            // stage RatesForDate, stage StartDate, project RateDate, project StartDate and project
            // CreatedDate, and finally the current local time if the project is not found. A stage
            // with no dates in a project that has a RateDate uses that RateDate.
            if (budgetDate != DateTime.MinValue)
            {
                date = budgetDate;
            }
            else
            {
                var stage = unitOfWork.Stages.GetById(organisationId, stageId);

                if (stage.RatesForDate.HasValue)
                {
                    date = stage.RatesForDate.Value;
                }
                else if (stage.StartDate.HasValue)
                {
                    date = stage.StartDate.Value;
                }
                else
                {
                    var project = unitOfWork.Projects.GetById(projectId);
                    if (project != null)
                    {
                        if (project.RateDate.HasValue)
                        {
                            date = project.RateDate.Value;
                        }
                        else if (project.StartDate.HasValue)
                        {
                            date = project.StartDate.Value;
                        }
                        else
                        {
                            date = project.CreatedDate;
                        }
                    }
                    else
                    {
                        date = DateTime.Now;
                    }
                }
            }

            int groupId = 0;

            // Ordering by rate type keeps the selections grouped by type within each tier.
            rateVariations = unitOfWork.RateVariations.FindForRateTypesOnDate(organisationId, rateTypeIds, date).OrderBy(r => r.Rate.TypeId).ToList();

            rateVariations.Where(r => r.StageId != 0 && r.StageId == stageId).ToList().ForEach(x =>
            {
                rateSelections.Add(new RateSelection
                {
                    RateVariationId = x.Id,
                    TypeId = x.Rate.TypeId,
                    TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                    RateId = x.RateId,
                    Rate = x.Rate.Name,
                    Markup = x.Markup,
                    Value = x.Value
                });
            });

            var ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.ProjectId != 0 && r.ProjectId == projectId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(x =>
            {
                rateSelections.Add(new RateSelection
                {
                    RateVariationId = x.Id,
                    TypeId = x.Rate.TypeId,
                    TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                    RateId = x.RateId,
                    Rate = x.Rate.Name,
                    Markup = x.Markup,
                    Value = x.Value
                });
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId != 0 && r.RateGroupId == groupId && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(x =>
            {
                rateSelections.Add(new RateSelection
                {
                    RateVariationId = x.Id,
                    TypeId = x.Rate.TypeId,
                    TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                    RateId = x.RateId,
                    Rate = x.Rate.Name,
                    Markup = x.Markup,
                    Value = x.Value
                });
            });

            ratesIdInRateSelection = rateSelections.Select(r => r.RateId).Distinct().ToList();

            rateVariations.Where(r => r.RateGroupId == 0 && r.ProjectId == 0 && r.StageId == 0 && r.ContactId == 0 && !ratesIdInRateSelection.Contains(r.Rate.Id)).ToList().ForEach(x =>
            {
                rateSelections.Add(new RateSelection
                {
                    RateVariationId = x.Id,
                    TypeId = x.Rate.TypeId,
                    TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                    RateId = x.RateId,
                    Rate = x.Rate.Name,
                    Markup = x.Markup,
                    Value = x.Value
                });
            });

            return rateSelections;
        }

        /// <summary>
        /// No tiering is applied: every variation returned for the types on the task date becomes a
        /// selection, sorted by rate name. staffOnly narrows the types to chargeout and payout.
        /// </summary>
        public IList<RateSelection> FindTaskRates(long organisationId, long projectId, long stageId, DateTime taskDate, bool staffOnly)
        {
            List<long> rateTypeIds;

            if (staffOnly)
            {
                rateTypeIds = new List<long>()
                {
                    (long)RateTypes.Chargeout,
                    (long)RateTypes.Payout
                };
            }
            else
            {
                rateTypeIds = new List<long>()
                {
                    (long)RateTypes.Chargeout,
                    (long)RateTypes.Payout,
                    (long)RateTypes.CashExpense,
                    (long)RateTypes.FlatRateTravelExpense,
                    (long)RateTypes.OfficeExpense,
                    (long) RateTypes.BillCharge,
                    (long) RateTypes.BillExpense,
                    (long) RateTypes.StandardCost,
                    (long) RateTypes.StandardQuantity
                };
            }

            var rateSelections = unitOfWork.RateVariations.FindForRateTypesOnDate(organisationId, rateTypeIds, taskDate).Select(x => new RateSelection
            {
                RateVariationId = x.Id,
                TypeId = x.Rate.TypeId,
                TypeName = unitOfWork.RateTypes.GetById(x.Rate.TypeId).Name,
                RateId = x.RateId,
                Rate = x.Rate.Name,
                Markup = x.Markup,
                Value = x.Value
            }).OrderBy(r => r.Rate).ToList();

            return rateSelections;
        }

        /// <summary>
        /// Loads the variation and recalculates the work in progress it covers; a missing variation
        /// raises a ValidationException.
        /// </summary>
        public void UpdateWip(long organisationId, long rateVariationId)
        {
            var variation = unitOfWork.RateVariations.GetById(organisationId, rateVariationId, true);
            if (variation == null)
            {
                throw new ValidationException("Variation does not exists");
            }

            this.updateWipWithVariation(organisationId, variation);
        }


        /// <summary>
        /// Zero project or stage ids become null for the transaction query. A Start of 99999999
        /// maps to DateTime.MinValue and an End of 99999999 to DateTime.MaxValue, leaving that side
        /// of the range unbounded.
        /// </summary>
        private void updateWipWithVariation(long organisationId, RateVariation variation)
        {
            var projectId = variation.ProjectId != 0 ? (long?)variation.ProjectId : null;
            var stageId = variation.StageId != 0 ? (long?)variation.StageId : null;

            var rateStartDate = variation.Start == 99999999
                ? DateTime.MinValue
                : variation.Start.IntToDateUTC();

            var rateEndDate = variation.End == 99999999
                ? DateTime.MaxValue
                : variation.End.IntToDateUTC();

            // The affected transactions are the ones GetWipForRate returns for this rate, project,
            // stage and date range.
            var impactedtransactions = unitOfWork.Transactions.GetWipForRate(organisationId, projectId, stageId, variation.RateId, rateStartDate, rateEndDate);
            var projectsToRecalc = new List<long>();

            // API tasks stay suppressed while transactions are recalculated and are switched back
            // on before project recalculations are queued.
            unitOfWork.SuppressAPITasks = true;
            // Transactions are handled five at a time, and the unit of work is saved and reset
            // after each chunk. Twelve transactions give chunks of 5, 5 and 2 and therefore three
            // saves.
            impactedtransactions.ForEachChunk(5, (transactions) => {
                transactions.ToList().ForEach((t) => {
                    unitOfWork.Transactions.Recalculate(organisationId, t.Id);
                    // Each project id is recorded once, so a project with many affected
                    // transactions is queued only once.
                    if (!projectsToRecalc.Contains(t.ProjectId))
                        projectsToRecalc.Add(t.ProjectId);
                });
                unitOfWork.SaveChanges();
                unitOfWork.Reset();
            });

            unitOfWork.SuppressAPITasks = false;
            // One financials recalculation is queued for each affected project, and the queue
            // entries are committed by the final save.
            projectsToRecalc.ForEach((eachProjectId) =>
            {
                unitOfWork.QueueProjectFinancialsReCalculation(organisationId, eachProjectId);
            });
            unitOfWork.SaveChanges();
        }

        private void updateWipWithDeletedVariation(long organisationId, RateVariation variation)
        {
        }

        /// <summary>
        /// Sets ContactId on the criteria and returns the items of the single page the criteria
        /// select, not every page.
        /// </summary>
        public IList<RateSummary> GetContactSupplierItemRate(long organisationId,  long contactId, RatesSummaryCriteria criteria)
        {
            criteria.ContactId = contactId;
            return GetPagedRateSummary(organisationId, criteria).Items.ToList();
        }

        public IList<RateSummary> GetProjectSupplierItemRate(long organisationId, long projectId, RatesSummaryCriteria criteria)
        {
            criteria.ProjectId = projectId;
            return GetPagedRateSummary(organisationId, criteria).Items.ToList();
        }

        /// <summary>
        /// The rate is created with the contact id set on the entry. A variation is then added from
        /// the entry's cost, value and markup, dated new DateTime(9999, 12, 31), with contact,
        /// project and overhead cost 0.
        /// </summary>
        public Rate CreateContactRateWithVariation(long organisationId, RateEntry rateEntry, long contactId)
        {
            rateEntry.ContactId = contactId;
            var rate = Create(organisationId, rateEntry);
            // Create Rate Variation here with the rateEntry Cost
            AddVariation(organisationId, new RateVariationEntry() {ContactId =0, Cost= Convert.ToDouble(rateEntry.Cost), Value= Convert.ToDouble(rateEntry.Value), RateId = rate.Id, Date = new DateTime(9999, 12,31), OverheadCost= 0,  Markup= Convert.ToDouble(rateEntry.Markup), ProjectId = 0});
            return rate;
        }

        /// <summary>
        /// The rate is created with the project id set on the entry, and a variation is then added
        /// in the same way as in CreateContactRateWithVariation.
        /// </summary>
        public Rate CreateProjectRateWithVariation(long organisationId, RateEntry rateEntry, long projectId)
        {
            rateEntry.ProjectId = projectId;
            var rate = Create(organisationId, rateEntry);
            AddVariation(organisationId, new RateVariationEntry() { ContactId = 0, Cost = Convert.ToDouble(rateEntry.Cost), Value = Convert.ToDouble(rateEntry.Value), RateId = rate.Id, Date = new DateTime(9999, 12, 31), OverheadCost = 0, Markup = Convert.ToDouble(rateEntry.Markup), ProjectId = 0 });
            return rate;
        }

        /// <summary>
        /// Counts rates that have at least one variation for the contact; the result counts rates,
        /// not variations.
        /// </summary>
        public long RateVariationCountForContact(long organisationId, long contactId)
        {
            var variations = (from r in unitOfWork.Rates.All(organisationId)
                              where r.Variations.Count(b => b.ContactId == contactId) > 0
                              select r).ToList();
            return variations.Count() > 0 ? variations.Distinct().Count() : 0;
        }

        public RateVariation GetRateVariation(long organisationId, long rateVariationId)
        {
            return unitOfWork.RateVariations.GetById(organisationId, rateVariationId, false);
        }

        public IList<RateVariation> GetAllRateVariations(long organisationId)
        {
            return unitOfWork.RateVariations.All(organisationId);
        }

        /// <summary>
        /// Bill-recovery rates are left out of the export. Each row receives its tags, its rate
        /// type name and its effective dates, with an End of 99999999 becoming a null EffectiveTo.
        /// Tags and rate type are fetched separately for each row.
        /// </summary>
        public List<RateExportEntry> GetRateExportItems(long organisationId, long contactId = 0, long projectId = 0)
        {
            var rates = unitOfWork.Rates.GetRatesExportList(organisationId, contactId, projectId).Where(r => r.RateTypeId != (long)RateTypes.BillRecovery).ToList();
            rates.ForEach(rate =>
            {
                var tags = _tagService.GetTagsForParent(organisationId, Convert.ToInt32(WellKnownConstants.TagParentType.Rates), rate.RateId);
                rate.Tags = tags;
                rate.RateType = GetRateTypeById(rate.RateTypeId.Value).Name;
                if (rate.EndDate == 99999999)
                {
                    rate.EffectiveTo = null;
                }
                else
                {
                    rate.EffectiveTo = rate.EndDate.IntToDate();
                }
                rate.EffectiveFrom = rate.StartDate.IntToDate();

            });

            return rates;
        }

        /// <summary>
        /// Each row is handled on its own. Any exception is caught, its message is written to the
        /// row's Result column, and the row is copied to the returned table. The returned table
        /// holds only failed rows, so an empty table means every row was applied.
        /// </summary>
        public DataTable ImportRates(long organisationId, DataTable data, long contactId = 0, long projectId = 0)
        {
            Rate dbRate = null;
            RateVariation variation = null;

            // Clone copies the columns without the rows, giving an empty table of the same shape
            // for the failures.
            var failedRatesDataTable = data.Clone();

            foreach (DataRow row in data.Rows)
            {
                try
                {
                    // An empty Effective from becomes DateTime(1901, 1, 1); otherwise the cell is
                    // parsed as an OLE Automation date number. Empty Markup, Cost or Value become
                    // 0, and an unknown Rate Type name gives RateTypeId 0. A missing or
                    // non-boolean Active cell throws, which marks the row as failed.
                    RateExportEntry rate = new RateExportEntry
                    {
                        Name = row["Name"].ToString(),
                        RateType = row["Rate Type"].ToString() != null ? row["Rate Type"].ToString() : Strings.SupplierItem,
                        EffectiveFrom = !string.IsNullOrEmpty(row["Effective from"].ToString()) ? DateTime.FromOADate(Double.Parse(row["Effective from"].ToString())) : new DateTime(1901, 1, 1),
                        Tags = row["Tags"].ToString(),
                        Markup = !string.IsNullOrEmpty(row["Markup"].ToString()) ? Convert.ToDecimal(row["Markup"]) : 0,
                        Cost = !string.IsNullOrEmpty(row["Cost"].ToString()) ? Convert.ToDecimal(row["Cost"]) : 0,
                        Value = !string.IsNullOrEmpty(row["Value"].ToString()) ? Convert.ToDecimal(row["Value"]) : 0,
                        RateTypeId = GetRateTypes(organisationId).Any(a => a.Name == row["Rate Type"].ToString()) ? GetRateTypes(organisationId).Single(a => a.Name == row["Rate Type"].ToString()).Id : 0,
                        Active = Convert.ToBoolean(row["Active"])
                    };


                    // An existing rate is matched by name and type; SingleOrDefault throws if two
                    // rates match, which fails the row.
                    dbRate = unitOfWork.Rates.All(organisationId).Where(a => a.Name == rate.Name && a.TypeId == rate.RateTypeId).SingleOrDefault();
                    if (dbRate != null)
                    {
                        // Tags are compared as strings, and when they differ they are saved
                        // through Update, so Update's validation applies to the row.
                        if (dbRate.Tags != rate.Tags)
                        {
                            dbRate.Tags = rate.Tags;
                            this.Update(organisationId, dbRate);
                        }
                        var startInt = Convert.ToDateTime(rate.EffectiveFrom).DateToInt();
                        // A variation that is not deleted and has the same project, contact and
                        // start day as the row is updated; if there is none, a new variation is
                        // added from the row's Effective from.
                        variation = dbRate.Variations.Where(a => a.ProjectId == projectId && a.ContactId == contactId && a.Start == startInt && !a.IsDeleted).SingleOrDefault();
                        if (variation != null)
                        {
                            // && binds tighter than ||, so the variation is edited when any
                            // non-null field of the row differs from it.
                            if (rate.Cost != null && rate.Cost != variation.Cost || rate.Value != null && rate.Value != variation.Value || rate.Markup != null && rate.Markup != variation.Markup)
                            {
                                variation.Cost = rate.Cost != null ? rate.Cost.Value : 0;
                                variation.Value = rate.Value != null ? rate.Value.Value : 0;
                                variation.Markup = rate.Markup != null ? rate.Markup.Value : 0;

                                // EditVariation refuses invoiced variations, so such rows end up
                                // in the failed table.
                                this.EditVariation(organisationId, variation);
                            }
                        }
                        else
                        {
                            // The row becomes a new variation for the import's contact and
                            // project, so AddVariation's sign, status and date checks apply.
                            this.AddVariation(organisationId, new RateVariationEntry() { ContactId = contactId, Cost = Convert.ToDouble(rate.Cost), Value = Convert.ToDouble(rate.Value), RateId = dbRate.Id, Date = Convert.ToDateTime(rate.EffectiveFrom), OverheadCost = 0, Markup = Convert.ToDouble(rate.Markup), ProjectId = projectId });
                        }
                    }
                    else
                    {
                        // A new rate goes through Create, so the name, uniqueness, type and sign
                        // rules apply to imported rows as well.
                        var rateEntry = new RateEntry { Name = rate.Name, ContactId = contactId, Cost = rate.Cost ?? 0, Value = rate.Value ?? 0, Markup = rate.Markup ?? 0, IsActive = rate.Active, Tags = rate.Tags, TypeId = rate.RateTypeId.Value };
                        var createdRate = this.Create(organisationId, rateEntry);
                        // For contact or project imports, the new rate also gets a standard
                        // variation starting DateTime(1901, 1, 1) when it has none, and a contact
                        // variation starting on the row's Effective from when it has none for the
                        // contact.
                        if (contactId > 0 || projectId > 0)
                        {
                            if (!createdRate.Variations.Any(x => x.IsStandard))
                            {
                                this.AddVariation(organisationId, new RateVariationEntry() { ContactId = 0, Cost = Convert.ToDouble(rateEntry.Cost), Value = Convert.ToDouble(rateEntry.Value), RateId = createdRate.Id, Date = new DateTime(1901, 1, 1), OverheadCost = 0, Markup = Convert.ToDouble(rateEntry.Markup), ProjectId = 0 });
                            }
                            if (!createdRate.Variations.Any(x => !x.IsStandard && x.ContactId == contactId))
                            {
                                this.AddVariation(organisationId, new RateVariationEntry() { ContactId = contactId, Cost = Convert.ToDouble(rateEntry.Cost), Value = Convert.ToDouble(rateEntry.Value), RateId = createdRate.Id, Date = Convert.ToDateTime(rate.EffectiveFrom), OverheadCost = 0, Markup = Convert.ToDouble(rateEntry.Markup), ProjectId = projectId });
                            }
                        }

                    }
                }
                catch (Exception e)
                {
                    // Only the exception message is kept, so the input table needs a Result
                    // column.
                    row["Result"] = e.Message;
                    failedRatesDataTable.ImportRow(row);
                }
            }

            return failedRatesDataTable;
        }

        /// <summary>
        /// Queues a message with the organisation, rate and variation ids; when
        /// WellKnownConfig.OnDebugMode is set, the queue is processed at once on the calling
        /// thread.
        /// </summary>
        public void RequestRateRecalculation(RateVariation rateVariation)
        {
            this.rateQueueRepository.AddRecalculateMessageToQueue(new Data.Concrete.Jobs.RateRecalculateMessage()
            {
                OrganisationId = rateVariation.OrganisationId,
                RateId = rateVariation.RateId,
                RateVariationId = rateVariation.Id
            });

            if (WellKnownConfig.OnDebugMode)
            {
                this.ProcessRateRecalculations();
            }
        }

        /// <summary>
        /// For each queued message, the variation is loaded and the linked project transactions and
        /// budgets are found. Transaction ids are grouped by their ParentId and recalculated one
        /// project at a time, each inside its own try, so a failure is written to the trace and the
        /// remaining projects continue.
        /// </summary>
        public void ProcessRateRecalculations()
        {
            rateQueueRepository.ProcessRecalculateQueue((rateRecalculateMessage) => {
                // A message whose variation is no longer found is skipped without error.
                var rateVariation = unitOfWork.RateVariations.GetById(rateRecalculateMessage.OrganisationId, rateRecalculateMessage.RateVariationId, false);
                if (rateVariation == null)
                    return;

                var transactionProjectIDsIndexed = unitOfWork.Rates.FindProjectTransactionsForRateVariation(rateVariation.OrganisationId, rateVariation.Id);
                var budgetProjectIDsIndexed = unitOfWork.Rates.FindProjectBudgetForRateVariation(rateVariation.OrganisationId, rateVariation.Id);

                // With no linked transactions or budgets there is nothing to recalculate for this
                // message.
                if (transactionProjectIDsIndexed.Count == 0 && budgetProjectIDsIndexed.Count == 0)
                    return;

                var projectIds = transactionProjectIDsIndexed.Select(t => t.ParentId).Distinct().ToList();
                projectIds.Union(budgetProjectIDsIndexed.Select(t => t.ParentId).Distinct().ToList());

                foreach (var projectId in projectIds)
                {
                    // The ChildId values under the current ParentId are the transaction ids
                    // recalculated for that project.
                    var transactions = transactionProjectIDsIndexed.Where(t => t.ParentId == projectId).Select(t => t.ChildId).ToList();

                    try
                    {
                        // The unit of work is reset before each project's recalculations and saved
                        // after them; an exception in any transaction skips that project's save.
                        unitOfWork.Reset();
                        foreach (var transactionId in transactions)
                        {
                            unitOfWork.Transactions.Recalculate(rateRecalculateMessage.OrganisationId, transactionId);
                        }
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine(exception.Message);
                    }

                    try
                    {
                        unitOfWork.Reset();
                        unitOfWork.SaveChanges();
                    }
                    catch (Exception exception)
                    {
                        System.Diagnostics.Trace.WriteLine(exception.Message);
                    }
                }
            });
        }

        /// <summary>
        /// Wraps the organisation's default rate together with its id; rate.Id is read directly, so
        /// Default must return a rate.
        /// </summary>
        public StaffRate GetStaffDefault(long organisationId)
        {
            var rate = unitOfWork.Rates.Default(organisationId);
            return new StaffRate { Rate = rate, RateId = rate.Id };
        }

        /// <summary>
        /// Suggests a start date for a new variation of one combination. If the last invoice date
        /// is later than the current variation's start, the day after the invoice is used.
        /// Otherwise a real current start is used. With no variation at all, project or stage
        /// combinations get DateTime.MinValue, and every other case gets UtcNow.
        /// </summary>
        public DateTime GetEffectiveDateForNewVariation(long rateId, long organisationId, long contactId, long projectId, long stageId, long rateGroupId)
        {
            // When no current variation exists for the combination, 19010101 is used as its start
            // for the comparison below.
            var last = unitOfWork.RateVariations.GetCurrentVariationForRate(organisationId, rateId, contactId, projectId, stageId, rateGroupId);
            var endDateValue = last?.Start ?? 19010101;

            // This is the same invoice-date query AddVariation runs, so the suggested day after
            // the invoice is the earliest date AddVariation accepts.
            var latestValidWipDate = unitOfWork.Rates.GetRateLastInvoiceDate(organisationId, rateId, projectId, contactId, 0, stageId, rateGroupId);
            var latestValidWipDateInt = latestValidWipDate.DateToInt();

            var endDate = DateTime.UtcNow;

            // Both sides are integer dates, so the comparison is numeric.
            if (latestValidWipDateInt > endDateValue)
            {
                endDate = latestValidWipDate.AddDays(1);
            }
            else if (last != null && endDateValue != 19010101)
            {
                // Suggesting the current variation's start leads AddVariation to overwrite that
                // variation rather than add a new one.
                endDate = last.Start.IntToDateUTC();
            }
            else if (last == null)
            {
                //if not project or stage one then set as minimum so the user will change it to what ever they want
                if (stageId != 0 || projectId != 0)
                    endDate = DateTime.MinValue;
            }

            return endDate;
        }


        public List<RateGroup> GetAllRateGroups(long organisationId)
        {
            return unitOfWork.Rates.GetAllRateGroups(organisationId);
        }

        public decimal ComputeStandardCost(long organisationId, Rate rate, RateVariation variation)
        {
            return unitOfWork.Rates.ComputeStandardCost(organisationId, rate, variation);
        }

        /// <summary>
        /// In import mode nothing is queued. Otherwise an API task naming the variation's
        /// organisation slug and id is registered under the async finances job type and saved at
        /// once, so variation.Organisation must be loaded.
        /// </summary>
        private void PostUpdateWipRequest(RateVariation variation)
        {
            if (this.IsDataImportMode)
                return;

            this.unitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{variation.Organisation.Slug}/Rates/UpdateWip?variationId={variation.Id}", new { }, WellKnownConstants.JobQueueType.JobTypeFinancesAsync);
            this.unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Loads the stage and passes its status to CanCreateVariationInStatus; the stage must
        /// exist.
        /// </summary>
        public bool CanCreateVariationForStage(long organisationId, long stageId)
        {
            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            return this.CanCreateVariationInStatus(stage.StatusTypeId);
        }

        /// <summary>
        /// Loads the project and passes its status to CanCreateVariationInStatus; the project must
        /// exist.
        /// </summary>
        public bool CanCreateVariationForProject(long organisationId, long projectId)
        {
            var project = unitOfWork.Projects.GetById(organisationId, projectId);
            return this.CanCreateVariationInStatus(project.StatusTypeId);
        }

        /// <summary>
        /// Statuses 60, 50 and 55 block creating, editing and rolling back variations; every other
        /// status allows them.
        /// </summary>
        private bool CanCreateVariationInStatus(long statusTypeId)
        {
            return (statusTypeId != 60 && statusTypeId != 50 && statusTypeId != 55);
        }

        public IList<Rate> GetActiveStaffRates(long organisationId, bool primaryRatesOnly)
        {
            return unitOfWork.Rates.GetActiveStaffRates(organisationId, primaryRatesOnly);
        }

        /// <summary>
        /// Creates the forecast-contingency rate, of StandardQuantity type, with one zero-valued
        /// variation from 19010101 to 99999999, only when GetForecastContingency finds none, so a
        /// repeated call does nothing. API tasks are suppressed throughout and switched back on in
        /// finally, even if creation throws.
        /// </summary>
        public void OnboardForecastContingencyRate(long organisationId)
        {

            this.unitOfWork.SuppressAPITasks = true;
            try
            {
                if (unitOfWork.Rates.GetForecastContingency(organisationId) == null)
                {
                    var createdRate = unitOfWork.Rates.Create(organisationId, (newRate) => {
                        newRate.TypeId = (long)RateTypes.StandardQuantity;
                        newRate.Name = Strings.ForecastContingency;
                        newRate.IsActive = true;
                        newRate.OrganisationId = organisationId;
                        newRate.Sort = 0;
                    });

                    // The rate and its variation are committed together by the single SaveChanges
                    // below.
                    unitOfWork.RateVariations.Create(organisationId, (newVariation) => {
                        newVariation.RateId = createdRate.Id;
                        newVariation.Value = 0;
                        newVariation.OrganisationId = organisationId;
                        newVariation.Cost = 0;
                        newVariation.Start = 19010101;
                        newVariation.End = 99999999;
                    });

                    unitOfWork.SaveChanges();

                }
            }
            finally
            {
                this.unitOfWork.SuppressAPITasks = false;
            }
        }
    }
}
