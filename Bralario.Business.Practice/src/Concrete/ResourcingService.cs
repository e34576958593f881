/*
 * Keeps a stage's resourcing estimates, the stage resourcing summaries that group them, and its
 * TaskRateStaff budget lines in step through one shared unit of work. Public methods make single
 * edits such as allocating staff, changing utilisation, removing roles or staff, splitting
 * estimates across weeks and checking dates. CalculateResourcingByStage uses the recalculation
 * source and the auto-budget mode to decide whether revenue drives budget and resourcing, budget
 * drives resourcing, or resourcing drives budget. The organisation and its rate variations are
 * cached on the instance and reloaded only for another organisation id. Edits change returned
 * entities and are written by explicit SaveChanges calls; only UpdateRole adds a transaction.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Instances keep state between calls: the cached organisation and rate variations below are
    /// filled on demand and compared with the requested organisation id before reuse, so a call for
    /// a different organisation replaces them.
    /// </summary>
    public class ResourcingService : IResourcingService
    {
        /// <summary>
        /// Cache the most recent organisation entity. Only 1 organisation will ever be accessed per Web API request.
        /// </summary>
        Organisation organisation = null;

        /// <summary>
        /// Cache the most recent organisation rate variations. Only 1 organisation will ever be accessed per Web API request.
        /// </summary>
        long activeOrganisationId = 0;
        /// <summary>
        /// Filled by ReadOrganisationRateVariation together with activeOrganisationId and reused
        /// while the organisation id matches, even if a later call passes a different list of
        /// primary rate ids; ResetRateVariationCacheForTesting sets it back to null to force a
        /// reload.
        /// </summary>
        List<RateVariationForecast> rateVariations = null;

        /// <summary>
        /// Used only to write the project audit entry when UpdateForecastAndResourcingFlags
        /// switches the stage mode.
        /// </summary>
        readonly ITableUnitOfWork tableUnitOfWork;
        /// <summary>
        /// Every repository call, every SaveChanges and the transaction in UpdateRole go through
        /// this unit of work; the methods change properties of entities it returned and rely on a
        /// later SaveChanges to write them.
        /// </summary>
        readonly IDatabaseUnitOfWork unitOfWork = null;
        readonly IProjectResourcingSummaryCalcService recalcSvc = null;
        /// <summary>
        /// Used only by UpdateForecastAndResourcingFlags to load the project with its stages.
        /// </summary>
        readonly IProjectsService projectsService = null;
        readonly IUserIdentityService userIdentityService = null;
        /// <summary>
        /// Used by UpdateResourcingEstimateDates to build a request from the stage dates and to fit
        /// a requested estimate date span to it.
        /// </summary>
        readonly IElasticService elasticService = null;

        public ResourcingService(
            IDatabaseUnitOfWork unitOfWork,
            IProjectResourcingSummaryCalcService recalcSvc,
            IProjectsService projectsService,
            ITableUnitOfWork tableUnitOfWork,
            IUserIdentityService userIdentityService,
            IElasticService elasticService)
        {
            this.unitOfWork = unitOfWork;
            this.recalcSvc = recalcSvc;
            this.projectsService = projectsService;
            this.tableUnitOfWork = tableUnitOfWork;
            this.userIdentityService = userIdentityService;
            this.elasticService = elasticService;

        }

        /// <summary>
        /// Finds active staff for a rate in an office, in one of two modes. With
        /// primaryRateInPrimaryOffice true the result is the active staff whose primary rate is
        /// rateId and whose default office is officeId. With it false the result is instead the
        /// other active staff who pass HasRate for rateId and list officeId among any of their
        /// offices; Except removes the first group, so the two modes never overlap. Example: A
        /// passes the primary-rate and default-office test, B passes only HasRate and works in
        /// officeId; true returns A only, false returns B only.
        /// </summary>
        public IList<Contact> GetActiveStaffForRate(long orgnaisationId, long officeId, long rateId, bool primaryRateInPrimaryOffice)
        {
            // The filter is deferred, so the staff query is enumerated again by the loop below and
            // by the second-mode query.
            var activeStaff = unitOfWork.Contacts.GetAllStaff(orgnaisationId).Where(s => s.IsActive);

            List<Contact> retval = new List<Contact>();

            // Catch the staff with the same default office as the project
            foreach (var contact in activeStaff.Where(s => s.HasPrimaryRate(rateId)).ToList())
            {
                // Staff without an office marked IsDefault are skipped here; when several offices
                // are marked, only the first one found is compared.
                var staffDefaultOffice = contact.StaffOffices.Where(so => so.IsDefault).FirstOrDefault();

                if (staffDefaultOffice != null && staffDefaultOffice.OfficeId == officeId)
                {
                    retval.Add(contact);
                }
            }

            // Catch the staff with other primary rates
            if (!primaryRateInPrimaryOffice)
                return activeStaff.Where(s => s.HasRate(rateId)).Except(retval).Where(x => x.StaffOffices.Any(so => so.OfficeId == officeId)).ToList();
            else
                return retval;
        }

        /// <summary>
        /// Returns the repository result unchanged, null when no estimate matches;
        /// UpdateResourceEstimate and the id overload of UpdateResourcingEstimateDates rely on it.
        /// </summary>
        public Bralario.Models.ResourcingEstimate GetById(long organisationId, long id)
        {
            Bralario.Models.ResourcingEstimate retval = unitOfWork.ResourcingEstimates.GetById(organisationId, id);
            return retval;
        }

        /// <summary>
        /// Assigns a staff member to an unassigned estimate. After the checks it caps the hours at
        /// the estimate's own hours and asks ResourcingEstimateCalcs for the allocation parts,
        /// starting from now in the organisation's time zone. It then creates a stored estimate and
        /// a fresh stage resourcing summary for every new part. Each failed precondition throws a
        /// ValidationException. Nothing is saved here; UpdateRole and
        /// AssignStaffToResourcingEstimates call SaveChanges afterwards.
        /// </summary>
        private void Allocate(long organisationId, Bralario.Models.ResourcingEstimate resourcingEstimate, long staffId, decimal maxHoursToAllocate)
        {
            if (resourcingEstimate == null)
                throw new ValidationException(Strings.RecordNotFound);

            // A row that already carries a StaffId cannot be allocated again, so allocation only
            // works on rows that have no staff yet.
            if (resourcingEstimate.StaffId != null)
                throw new ValidationException("Row already allocated");

            if (resourcingEstimate.StartDate == null || resourcingEstimate.EndDate == null)
                throw new ValidationException("Cannot do resource allocation when start and end are not set");

            Contact contact = unitOfWork.Contacts.GetById(organisationId, staffId);

            if (contact == null)
                throw new ValidationException("Staff not found");

            // Example: an estimate of 40 hours with a request of 60 hours allocates at most 40; a
            // request below the estimate's hours is kept as given.
            if (maxHoursToAllocate > resourcingEstimate.Hours)
                maxHoursToAllocate = resourcingEstimate.Hours;


            // Loaded straight from the repository rather than through GetOrganisation, so the
            // organisation cache field is not changed; only its TimeZoneId is used.
            var organisation = unitOfWork.Organisations.GetById(organisationId);

            ResourcingEstimateCalcs resourceCalc = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);
            DateTime fromDt = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId);

            // Only parts whose Id is zero or negative are created below; parts with a positive Id
            // are not written by this method.
            var parts = resourceCalc.Allocate(resourcingEstimate, contact, maxHoursToAllocate, 0, resourcingEstimate.StartDate.Value, resourcingEstimate.EndDate.Value, fromDt).
                Where(eachAllocation => eachAllocation.Id <= 0).ToList();

            foreach (var eachNewAllocation in parts)
            {
                // Each field is copied from the calculated part; the part itself is never added to
                // the repository, only this new row.
                var createdEstimate = unitOfWork.ResourcingEstimates.Create(organisationId, created =>
                {
                    created.RateId = eachNewAllocation.RateId;
                    created.ProjectId = eachNewAllocation.ProjectId;
                    created.StageId = eachNewAllocation.StageId;
                    created.StartDate = eachNewAllocation.StartDate;
                    created.EndDate = eachNewAllocation.EndDate;
                    created.Percent = eachNewAllocation.Percent;
                    created.Hours = eachNewAllocation.Hours;
                    created.IsCustom = eachNewAllocation.IsCustom;
                    created.StaffId = eachNewAllocation.StaffId;
                    created.StaffPercent = eachNewAllocation.StaffPercent;
                    created.StaffHoursPerDay = eachNewAllocation.StaffHoursPerDay;
                });

                // Every new row gets its own summary seeded from its hours and percent, so an
                // allocation that the calculator returns in three new parts yields three
                // summaries.
                var stageResourcingSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, createdEstimate);
                createdEstimate.StageResourcingSummary = stageResourcingSummary;
            }
        }

        /// <summary>
        /// Sets IsBudgetAutoGenerated on every stage of a project in status 10 to the requested
        /// value and reports whether any stage changed. When one did, it writes one project audit
        /// naming the old and new mode, where true reads as Planning and false as Delivery, and it
        /// clears two cached entries for the project. A project that is not found or has another
        /// status is left alone and false is returned. The stage changes are not saved here;
        /// UpdateRole saves them.
        /// </summary>
        private bool UpdateForecastAndResourcingFlags(long organisationId, long projectId, bool isBudgetAutoCalculated)
        {
            Project project = projectsService.GetById(organisationId, projectId, false, false, false);
            var retval = false;
            var currentFlagCheck = false;
            var newFlagCheck = false;

            if (project != null && project.StatusTypeId == 10) // 10 - 'Deliver'
            {
                foreach (var stage in project.Stages)
                {
                    if (stage.IsBudgetAutoGenerated != isBudgetAutoCalculated)
                    {
                        // The values come from the last stage that changed, but every changed
                        // stage moves to the same value, so the audit always reports a change from
                        // the opposite of isBudgetAutoCalculated to isBudgetAutoCalculated.
                        currentFlagCheck = stage.IsBudgetAutoGenerated;
                        newFlagCheck = isBudgetAutoCalculated;
                        stage.IsBudgetAutoGenerated = isBudgetAutoCalculated;
                        retval = true;
                    }
                }

                if (retval == true)
                {
                    ObjectAuditer audit = new ObjectAuditer();
                    audit.AddText(string.Format(Strings.XYZChangeFromABCToDEF, "Forecast/Resourcing mode", currentFlagCheck ? "Planning" : "Delivery", newFlagCheck ? "Planning" : "Delivery"));

                    // The audit is attributed to the current user name, with the full name looked
                    // up through the identity service.
                    tableUnitOfWork.ProjectAudits.Add(
                           organisationId,
                           projectId,
                           this.unitOfWork.CurrentUser.UserName,
                           userIdentityService.GetUserFullName(this.unitOfWork.CurrentUser.UserName),
                           audit.ToString());

                    // clear the cached flag
                    ApplicationDataCache.Clear(string.Format("{0}_IsAutoBudget_Organisation_{1}_projectId_{2}", "ProjectsRepository", organisationId, projectId));
                    // Each entry is cleared by rebuilding its key from the organisation and
                    // project ids, so the format strings must match exactly the keys the entries
                    // were stored under for the clear to take effect.
                    ApplicationDataCache.Clear(string.Format("{0}_organisationId_{1}_projectId_{2}", "WorkbreakdownStatus", organisationId, projectId));
                }
            }

            return retval;
        }

        /// <summary>
        /// Changes one role row inside a database transaction. It can switch the project to
        /// delivery mode, change the row's utilisation and then allocate staff, and it commits only
        /// after SaveChanges succeeds. Only the first estimate linked to the summary is considered;
        /// if there is none, only the mode switch can happen. Any exception rolls the transaction
        /// back and is thrown again to the caller.
        /// </summary>
        public void UpdateRole(long organisationId, long projectId, long stageResourcingSummaryId, bool isBudgetAutoCalculated, decimal utilisationChange, long staffId, decimal maxHoursToAllocate, long rateId)
        {
            using (var disableAzureStrategy = new DisableAzureExecutionStrategy())
            using (var transaction = unitOfWork.Database.BeginTransaction())
            {
                try
                {
                    var resourcingEstimate = unitOfWork.ResourcingEstimates.GetByStageResourcingSummaryId(organisationId, stageResourcingSummaryId).FirstOrDefault();

                    // Only a switch to false is handled; passing true never changes stage flags
                    // here.
                    if (!isBudgetAutoCalculated)
                        UpdateForecastAndResourcingFlags(organisationId, projectId, isBudgetAutoCalculated);

                    // Stays zero when no utilisation change is requested, so Allocate then
                    // receives maxHoursToAllocate as given.
                    decimal hoursChange = 0;

                    if (resourcingEstimate != null)
                    {
                        // utilisationChange is in percentage points and is subtracted from the
                        // current utilisation, so 20 lowers 50% to 30% and -20 raises it to 70%.
                        if (utilisationChange != 0)
                            UpdateRoleAllocation(organisationId, resourcingEstimate, utilisationChange, out hoursChange);

                        // Example: maxHoursToAllocate 20 after a utilisation change that cut the
                        // row from 40 to 32 hours passes 20 + (-8) = 12 hours. Allocate rejects a
                        // row that already has a StaffId, so this step only succeeds on unassigned
                        // rows.
                        if (staffId > 0)
                            Allocate(organisationId, resourcingEstimate, staffId, maxHoursToAllocate + hoursChange);
                    }

                    // SaveChanges runs inside the open transaction, so the writes become permanent
                    // only when Commit follows.
                    unitOfWork.SaveChanges();
                    transaction.Commit();
                }
                catch (Exception e)
                {
                    // Rollback undoes the writes made through this transaction before the
                    // exception is passed on.
                    transaction.Rollback();
                    throw e;
                }
            }
        }

        /// <summary>
        /// Lowers a row's utilisation by reduceByPercent percentage points, recomputes its hours
        /// from working-day capacity and reports the hour difference through hoursChange. A staffed
        /// row works from StaffPercent and the staff member's own hours per day, then derives
        /// Percent against the rate's standard hours. An unstaffed row works from Percent and the
        /// rate's standard hours only. Nothing is saved here.
        /// </summary>
        private void UpdateRoleAllocation(long organisationId, Bralario.Models.ResourcingEstimate resourcingEstimate, decimal reduceByPercent, out decimal hoursChange)
        {
            var re = resourcingEstimate;
            decimal oldHours = re.Hours;

            if (re.StaffId != null)
            {
                // The current fraction is first turned into a whole percent with Math.Round, which
                // rounds decimal halves to even, so 0.125 becomes 12 and 0.135 becomes 14 before
                // the change is subtracted. Example: StaffPercent 0.5 reduced by 20 gives (50 -
                // 20) / 100 = 0.30.
                var newPercent = ((Math.Round(re.StaffPercent.Value * 100M) - reduceByPercent) / 100);
                TraceLogger.LogTrace(string.Format("Please note: staff {0} new Percent is {1}", re.StaffId, newPercent));

                // Zero is allowed and leaves the row with no hours; anything below zero is
                // rejected and, when called from UpdateRole, rolls back the transaction.
                if (newPercent < 0)
                    throw new ValidationException(Strings.ErrorAllocationUtilisationCannotLessthanZero);

                var staffHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, re.RateId, re.StaffId);
                var numberOfWorkingDays = re.StartDate.Value.BusinessDaysUntil(re.EndDate.Value);
                var maxHoursAvailable = staffHoursPerDay * numberOfWorkingDays;
                // Example: 7.5 staff hours per day over 10 working days give 75 hours of capacity;
                // at 0.30 the row holds 22.5 hours and 2.25 staff hours per day.
                re.Hours = maxHoursAvailable * newPercent;
                re.StaffPercent = newPercent;
                re.StaffHoursPerDay = staffHoursPerDay * newPercent;
                var stdHoursPerDayForToday = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, re.RateId, null);
                var workingDaysHours = stdHoursPerDayForToday * numberOfWorkingDays;
                // Example continued: 8 standard hours per day over the 10 days give 80 hours, so
                // Percent becomes 22.5 / 80 = 0.28125. A zero capacity makes this decimal division
                // throw DivideByZeroException.
                re.Percent = re.Hours / workingDaysHours;
            }
            else
            {
                // Example: Percent 0.8 reduced by 30 gives (80 - 30) / 100 = 0.5; with 8 standard
                // hours per day over 10 working days the row then holds 80 × 0.5 = 40 hours.
                var newPercent = ((Math.Round(re.Percent * 100M) - reduceByPercent) / 100);
                TraceLogger.LogTrace(string.Format("Please note: new Percent is {0}", newPercent));

                if (newPercent < 0)
                    throw new ValidationException(Strings.ErrorAllocationUtilisationCannotLessthanZero);

                var calculatedRateHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, re.RateId, null);
                var rateNumberOfWorkingDays = re.StartDate.Value.BusinessDaysUntil(re.EndDate.Value);
                var calculatedMaxHours = calculatedRateHoursPerDay * rateNumberOfWorkingDays;
                re.Percent = newPercent;
                re.Hours = calculatedMaxHours * newPercent;
            }

            // Negative when the hours fell: 40 hours cut to 22.5 reports -17.5, which UpdateRole
            // adds to the hours it allocates.
            hoursChange = re.Hours - oldHours;
        }

        /// <summary>
        /// Adds one unassigned estimate for a rate spanning the whole stage, links it to a new
        /// stage resourcing summary and saves. Its hours are the rate's standard hours per day
        /// times the stage's working days times the utilisation fraction, rounded to four places.
        /// Example: utilisation 50 with 8 hours per day over 20 working days gives 160 × 0.5 = 80
        /// hours and Percent 0.5. The stage must have both dates, since their Value is read.
        /// </summary>
        public void UpdateStageResourcingFromRate(
          long organisationId,
          long stageId,
          long rateId,
          decimal utilisation)
        {
            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            var organisation = unitOfWork.Organisations.GetById(organisationId);
            // Utilisation arrives as a percentage and is stored as a fraction, so 50 becomes 0.5.
            var expandedUtilisation = utilisation / 100;
            // No staffId is passed, so the rate's standard hours per day for today are used.
            var hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId: organisation.Id, rateId: rateId);
            var numberOfWorkingDays = stage.StartDate.Value.BusinessDaysUntil(stage.EndDate.Value);
            var maxHoursAvailable = hoursPerDay * numberOfWorkingDays;

            // Initialised so the Add below works on a stage whose collection was not loaded or
            // created yet.
            if (stage.ResourcingEstimates == null)
            {
                stage.ResourcingEstimates = (new List<ResourcingEstimate>());
            }

            var estimate = new ResourcingEstimate
            {
                OrganisationId = organisationId,
                StageId = stage.Id,
                StartDate = stage.StartDate,
                EndDate = stage.EndDate,
                RateId = rateId,
                ProjectId = stage.ProjectId,
                Percent = expandedUtilisation,
                Hours = Math.Round(maxHoursAvailable * expandedUtilisation, 4)
            };

            // The summary is created through the repository first and then linked, so both are
            // written by the same SaveChanges at the end.
            var stageResourcingSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, estimate);
            estimate.StageResourcingSummary = stageResourcingSummary;

            stage.ResourcingEstimates.Add(estimate);
            SaveChanges();
        }

        /// <summary>
        /// Projects each staff member's utilisation as if hoursToAllocate were added between the
        /// dates. Existing hours are read in one query over a window that never starts before today
        /// and never ends before its own start. Example: a span that began last week and ended
        /// yesterday is read as today only. The per-staff projection itself still receives the
        /// original, unclamped dates.
        /// </summary>
        public List<StaffUtilisationAfterAllocation> GetStaffUtilisationAfterAllocation(long organisationId, List<long> staffIds, decimal hoursToAllocate, DateTime startDate, DateTime endDate)
        {
            var modifiedStartDate = startDate;
            var modifiedEndTDate = endDate;

            // The current user's time zone decides what today is here, not the organisation's.
            var todayInOrg = DateTime.UtcNow.AsLocalTime(unitOfWork.CurrentUser.TimezoneId).Date;

            if (startDate < todayInOrg)
                modifiedStartDate = todayInOrg;

            if (modifiedEndTDate < modifiedStartDate)
                modifiedEndTDate = modifiedStartDate;

            // One query returns the existing totals for all requested staff at once; each tuple
            // pairs a staff id with its hours.
            List<Tuple<long, decimal>> existingResources = unitOfWork.ResourcingEstimates.GetTotalHoursInSpan(organisationId, staffIds, modifiedStartDate, modifiedEndTDate);

            List<StaffUtilisationAfterAllocation> retval = new List<StaffUtilisationAfterAllocation>();

            foreach (long eachStaffid in staffIds)
            {
                Contact staff = unitOfWork.Contacts.GetById(organisationId, eachStaffid);
                var calcs = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);
                // Staff with no row in the totals get 0 through DefaultIfEmpty.
                var existingHours = existingResources.Where(a => a.Item1 == staff.Id).Select(a => a.Item2).DefaultIfEmpty(0).FirstOrDefault();
                StaffUtilisationAfterAllocation projection = calcs.GetStaffUtilisationAfterAllocation(staff, hoursToAllocate, existingHours, startDate, endDate);
                retval.Add(projection);
            }

            return retval;
        }

        /// <summary>
        /// Removes hours from a role. When the summary has exactly one estimate, only
        /// hoursToDeallocate is taken from it. When it has several, each is reduced by its own full
        /// hours, which always leads to the delete path of RemoveRoleByResourcingEstimate, so the
        /// whole role goes regardless of hoursToDeallocate. Each estimate handled causes one save.
        /// </summary>
        public void RemoveRole(long organisationId, long stageResourcingSummaryId, decimal hoursToDeallocate)
        {
            List<ResourcingEstimate> resourcingEstimates = unitOfWork.ResourcingEstimates.GetByStageResourcingSummaryId(organisationId, stageResourcingSummaryId);

            if (resourcingEstimates != null && resourcingEstimates.Count == 1)
            {
                RemoveRoleByResourcingEstimate(organisationId, resourcingEstimates.FirstOrDefault(), hoursToDeallocate);
            }
            else
            {
                foreach (var eachEstimate in resourcingEstimates)
                {
                    RemoveRoleByResourcingEstimate(organisationId, eachEstimate, eachEstimate.Hours);
                }
            }
        }

        /// <summary>
        /// Takes the staff member off every estimate of a summary and moves hoursToDeallocate back
        /// to the unassigned role. When part of the allocation remains, the kept share of each
        /// estimate moves to a new staffed estimate under one new summary, and the original row
        /// keeps the rest with its staff fields cleared. Example: 100 allocated hours losing 40
        /// keep 0.6 of each row, so a 50-hour row becomes a new 30-hour staffed row plus a 20-hour
        /// unassigned row. Saves at the end, and per estimate too when removeRole is true.
        /// </summary>
        public void RemoveStaff(long organisationId, long stageResourcingSummaryId, decimal hoursToDeallocate, bool removeRole)
        {
            List<ResourcingEstimate> resourcingEstimates = unitOfWork.ResourcingEstimates.GetByStageResourcingSummaryId(organisationId, stageResourcingSummaryId);
            var currentSummary = unitOfWork.StageResourcingSummaries.GetById(organisationId, stageResourcingSummaryId);
            // When the hours to remove reach or exceed the allocation, nothing stays with the
            // staff member and every row becomes wholly unassigned; this also avoids dividing by a
            // zero AllocatedHours below.
            var usePercentReduction = (currentSummary.AllocatedHours - hoursToDeallocate) > 0;
            var newPecentFromHours = 0M;

            if (usePercentReduction)
                newPecentFromHours = (currentSummary.AllocatedHours - hoursToDeallocate) / currentSummary.AllocatedHours;

            StageResourcingSummary newSummary = null;

            foreach (var currentEstimate in resourcingEstimates)
            {
                var affectedStaffId = currentEstimate.StaffId;
                var staffHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, currentEstimate.RateId, currentEstimate.StaffId);
                var stdHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, currentEstimate.RateId, null);
                int numberOfWorkingDays = currentEstimate.StartDate.Value.BusinessDaysUntil(currentEstimate.EndDate.Value);
                // Zero when no share is kept, so the original row then keeps all its hours below.
                decimal residual = currentEstimate.Hours * newPecentFromHours;

                if (usePercentReduction)
                {
                    // One summary is shared by all the new staffed rows and is seeded from the
                    // first estimate only, so its AllocatedHours and PercentUtilisation reflect
                    // that row's residual rather than the sum.
                    if (newSummary == null)
                    {
                        // Built only to seed the summary's fields; it is never added to the
                        // repository itself.
                        var newResourcingEstimate = new ResourcingEstimate
                        {
                            ProjectId = currentEstimate.ProjectId,
                            StageId = currentEstimate.StageId,
                            RateId = currentEstimate.RateId,
                            StaffId = affectedStaffId,
                            Hours = residual,
                            Percent = residual / (numberOfWorkingDays * stdHoursPerDay)
                        };

                        newSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, newResourcingEstimate);
                    }

                    unitOfWork.ResourcingEstimates.Create(organisationId,
                        est =>
                        {
                            est.ProjectId = currentEstimate.ProjectId;
                            est.StageId = currentEstimate.StageId;
                            est.StartDate = currentEstimate.StartDate;
                            est.EndDate = currentEstimate.EndDate;
                            est.RateId = currentEstimate.RateId;
                            est.IsCustom = currentEstimate.IsCustom;
                            est.Hours = residual;
                            // Percent is measured against the rate's standard hours and
                            // StaffPercent against the staff member's own hours. Example: 30
                            // residual hours over 10 days with 8 standard and 7.5 staff hours per
                            // day give Percent 0.375, StaffHoursPerDay 3 and StaffPercent 0.4.
                            // Zero working days or zero hours per day make these divisions throw.
                            est.Percent = residual / (numberOfWorkingDays * stdHoursPerDay);
                            est.StaffHoursPerDay = residual / numberOfWorkingDays;
                            est.StaffPercent = residual / (numberOfWorkingDays * staffHoursPerDay);
                            est.StaffId = affectedStaffId;
                            est.StageResourcingSummary = newSummary;
                        });
                }

                // The original row keeps the hours not carried over and loses all staff fields,
                // which turns it back into an unassigned role row.
                var updatedHoursForold = currentEstimate.Hours - residual;
                currentEstimate.Hours = updatedHoursForold;
                currentEstimate.Percent = updatedHoursForold / (numberOfWorkingDays * stdHoursPerDay);
                currentEstimate.StaffPercent = null;
                currentEstimate.StaffHoursPerDay = null;
                currentEstimate.StaffId = null;

                if (removeRole == true)
                {
                    // Passing the row's full remaining hours leads to the delete path in
                    // RemoveRoleByResourcingEstimate, so with removeRole true the unassigned
                    // remainder is removed as well.
                    RemoveRoleByResourcingEstimate(organisationId, currentEstimate, updatedHoursForold);
                }
            }

            SaveChanges();
        }

        /// <summary>
        /// Reduces an estimate by hoursToDeallocate and then either keeps it with a recomputed
        /// Percent or deletes it. Percent is the remaining hours over the rate's standard hours per
        /// day times the estimate's working days. The row is deleted when no hours remain, when
        /// ResourcingEstimateCalcs.ShouldIgnoreResidual accepts the remaining percent, or when the
        /// capacity is zero. Only deletions queue a stage resourcing recalculation. Saves on every
        /// call.
        /// </summary>
        public void RemoveRoleByResourcingEstimate(long organisationId, ResourcingEstimate currentEstimate, decimal hoursToDeallocate)
        {
            var resourceCalc = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);
            decimal calculatedRateHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, currentEstimate.RateId, null);
            var calculatedRateNumberOfWorkingDays = currentEstimate.StartDate.Value.BusinessDaysUntil(currentEstimate.EndDate.Value);
            var updatedHours = currentEstimate.Hours - hoursToDeallocate;

            if (calculatedRateHoursPerDay * calculatedRateNumberOfWorkingDays != 0)
            {
                var calculatedMaxHours = calculatedRateHoursPerDay * calculatedRateNumberOfWorkingDays;
                var updatedPercentage = updatedHours / calculatedMaxHours;

                // ShouldIgnoreResidual gets a whole-number scale. Example: 80 hours of capacity
                // and a 40-hour row reduced by 30 leave 10 hours, a fraction of 0.125 that is
                // passed as 12.5.
                if (updatedHours > 0 && !resourceCalc.ShouldIgnoreResidual(updatedPercentage * 100))
                {
                    currentEstimate.Hours = updatedHours;
                    currentEstimate.Percent = updatedPercentage;
                }
                else
                {
                    unitOfWork.ResourcingEstimates.Delete(organisationId, currentEstimate.Id);
                    unitOfWork.QueueStageResourcingRecalculation(organisationId, new List<long>() { currentEstimate.StageId }, false, WellKnownConstants.ResourcingRecalculationSource.ResourcingChanged);
                }
            }
            else
            {
                //% is already zero, delete resource,  since it was already zero before deducting hours to deallocate
                unitOfWork.ResourcingEstimates.Delete(organisationId, currentEstimate.Id);
                unitOfWork.QueueStageResourcingRecalculation(organisationId, new List<long>() { currentEstimate.StageId }, false, WellKnownConstants.ResourcingRecalculationSource.ResourcingChanged);
            }

            SaveChanges();
            return;
        }

        public List<ResourcingSummary> GetResourcingSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            return unitOfWork.ResourcingEstimates.GetResourcingSummary(organisationId, startDate, endDate, staffIds);
        }

        public decimal GetStaffMaxAllocation(long organisationId, long staffId, DateTime startDate, DateTime endDate)
        {
            return unitOfWork.ResourcingEstimates.GetStaffMaxAllocation(organisationId, staffId, startDate, endDate);
        }

        /// <summary>
        /// Flags over-allocated staff on forecast headers. It collects each distinct project and
        /// stage date range and every staff id from the headers and widens one query window over
        /// all the ranges. It then works out which staff are over-allocated in each range and sets
        /// IsOverAllocated on the matching resourcing summaries. It returns early without touching
        /// any flag when there are no staff or no ranges.
        /// </summary>
        public void DetermineResourceOverAllocation(long organisationId, List<ProjectForecastHeader> projects)
        {
            var measure = new MeasureDuration(nameof(DetermineResourceOverAllocation), true);

            List<long> staffIds = null;
            List<Tuple<DateTime, DateTime>> dateRanges = null;
            DateTime minDate;
            DateTime maxDate;

            ExtractDateRangesAndStaffIds(projects, out dateRanges, out staffIds, out minDate, out maxDate);

            measure.Progress(nameof(ExtractDateRangesAndStaffIds));

            // Only the query window start is moved to today in the user's time; the ranges keep
            // their earlier starts, so allocations before today are simply absent from the data
            // summed later.
            if (minDate < unitOfWork.CurrentUser.UserNow.Date)
                minDate = unitOfWork.CurrentUser.UserNow.Date;

            // Checked after the clamp; with no ranges minDate is still DateTime.MaxValue and stays
            // so.
            if (staffIds == null || staffIds.Count == 0 || dateRanges == null || dateRanges.Count == 0)
                return;

            // Tuples compare by value, so Distinct removes ranges with equal start and end;
            // ExtractDateRangesAndStaffIds already avoids repeated ranges but leaves staff ids
            // repeated.
            var uniqueStaffIds = staffIds.Distinct().ToList();
            var uniqueDateRanges = dateRanges.Distinct().ToList();

            var overAllocatedStaff = GetOverallocatedStaff(organisationId, uniqueStaffIds, uniqueDateRanges, minDate, maxDate);

            measure.Progress(nameof(GetOverallocatedStaff));

            UpdateOverAllocatedFlags(projects, overAllocatedStaff);

            measure.Progress(nameof(UpdateOverAllocatedFlags));

            measure.Stop();
        }

        /// <summary>
        /// Returns one entry per date range with the staff found over-allocated in it, or an empty
        /// list when there are none. A staff member counts when the hours of their utilisation rows
        /// inside the range, both ends inclusive, exceed their available hours by more than 5%, or
        /// when they are not active. Example: 40 available hours allow up to 42, so 42 is not
        /// flagged and 42.5 is. Staff with no rows inside a range are never flagged there, even if
        /// inactive.
        /// </summary>
        public List<Tuple<DateTime, DateTime, List<long>>> GetOverallocatedStaff(long organisationId, List<long> staffIds, List<Tuple<DateTime, DateTime>> dateRanges, DateTime minDate, DateTime maxDate)
        {
            // Identify staff that are not active within the current date scope
            var activeStaffIds = unitOfWork.Contacts.GetActiveStaff(organisationId).Select(s => s.Id).ToList();

            // Get resourcing data for a date range
            var staffUtilisation = unitOfWork.ResourcingEstimates.GetStaffUtilisation(organisationId, staffIds, minDate, maxDate);

            // Loop through the dateranges and staff and perform calculations
            var results = new List<Tuple<DateTime, DateTime, List<long>>>();
            // The utilisation data is fetched once for the whole window above and filtered in
            // memory for each range and staff member.
            foreach (var eachDateRange in dateRanges)
            {
                var overAllocatedStaffIds = new List<long>();

                foreach (long eachStaffId in staffIds)
                {
                    if (staffUtilisation.ContainsKey(eachStaffId))
                    {
                        // FirstOrDefault takes the first StaffId group from this staff member's
                        // rows and returns null when no row falls inside the range.
                        var grouping = staffUtilisation[eachStaffId].
                            Where(eachAllocation => eachAllocation.Date >= eachDateRange.Item1 && eachAllocation.Date <= eachDateRange.Item2).
                            GroupBy(grp => grp.StaffId).
                            Select(eachAllocation => new { TotalHours = eachAllocation.Sum(line => line.Hours), AvailableHours = eachAllocation.Sum(line => line.AvailableHours) }).FirstOrDefault();

                        if (grouping != null)
                        {
                            // Inactive staff are flagged whenever they have any row in the range,
                            // regardless of their hours.
                            var overAllocated = grouping.TotalHours > (grouping.AvailableHours * 1.05M) || !activeStaffIds.Contains(eachStaffId);

                            if (overAllocated)
                                overAllocatedStaffIds.Add(eachStaffId);
                        }
                    }
                }

                results.Add(new Tuple<DateTime, DateTime, List<long>>(eachDateRange.Item1, eachDateRange.Item2, overAllocatedStaffIds));
            }

            return results;
        }

        /// <summary>
        /// Walks the forecast headers and gathers the date ranges of projects and their stages,
        /// together with the staff ids on their resourcing summaries. A range is added only when
        /// neither end is DateTime.MinValue and it is not already present. minDate and maxDate
        /// track the earliest start and latest end of the added ranges. Staff ids are appended with
        /// repeats. When nothing is added, minDate stays DateTime.MaxValue and maxDate stays
        /// DateTime.MinValue.
        /// </summary>
        private void ExtractDateRangesAndStaffIds(List<ProjectForecastHeader> projects, out List<Tuple<DateTime, DateTime>> dateRanges, out List<long> staffIds, out DateTime minDate, out DateTime maxDate)
        {
            dateRanges = new List<Tuple<DateTime, DateTime>>();
            staffIds = new List<long>();
            minDate = DateTime.MaxValue;
            maxDate = DateTime.MinValue;

            foreach (var p in projects)
            {
                // A header with either date missing is skipped whole, so its stages and staff are
                // not collected either.
                if (p.NoStartDate || p.NoEndDate) // This project has no scope
                    continue;

                var projectDate = new Tuple<DateTime, DateTime>(p.StartDate, p.EndDate);
                if (projectDate.Item1 != DateTime.MinValue && projectDate.Item2 != DateTime.MinValue && !dateRanges.Contains(projectDate))
                {
                    dateRanges.Add(projectDate);
                    minDate = minDate > projectDate.Item1 ? projectDate.Item1 : minDate;
                    maxDate = maxDate < projectDate.Item2 ? projectDate.Item2 : maxDate;
                }

                if (p.ProjectResourcingSummaries != null)
                {
                    // Summaries without a StaffId are unassigned roles and contribute nothing.
                    var studffsInProject = p.ProjectResourcingSummaries.Where(p2 => p2.StaffId.HasValue).Select(p3 => p3.StaffId.Value).ToList();
                    staffIds.AddRange(studffsInProject);
                }

                if (p.ForecastWorkBreakdown != null && p.ForecastWorkBreakdown.Phases != null)
                {
                    foreach (ForecastPhase phase in p.ForecastWorkBreakdown.Phases)
                    {
                        if (phase.Stages != null)
                        {
                            foreach (ForecastStage stage in phase.Stages)
                            {
                                // Stage ranges go through the same check and share the one list
                                // with project ranges, so a stage with the same dates as its
                                // project adds no second entry.
                                var stageDate = new Tuple<DateTime, DateTime>(stage.StartDate, stage.EndDate);
                                if (stageDate.Item1 != DateTime.MinValue && stageDate.Item2 != DateTime.MinValue && !dateRanges.Contains(stageDate))
                                {
                                    dateRanges.Add(stageDate);
                                    minDate = minDate > stageDate.Item1 ? stageDate.Item1 : minDate;
                                    maxDate = maxDate < stageDate.Item2 ? stageDate.Item2 : maxDate;
                                }

                                if (stage.ResourcingSummaries != null)
                                {
                                    var studffsInStage = stage.ResourcingSummaries.Where(r => r.StaffId.HasValue).Select(r => r.StaffId.Value);
                                    staffIds.AddRange(studffsInStage);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the per-range results onto the headers. A project or stage matches a result only
        /// when both dates are equal and the result lists at least one staff id. In a match every
        /// summary is set, true when its staff is listed and false otherwise. Summaries of projects
        /// or stages with no match keep their existing IsOverAllocated value.
        /// </summary>
        private void UpdateOverAllocatedFlags(List<ProjectForecastHeader> projects, List<Tuple<DateTime, DateTime, List<long>>> overAllocatedStaff)
        {
            foreach (var project in projects)
            {
                var projectDate = new Tuple<DateTime, DateTime>(project.StartDate, project.EndDate);
                var dateRange = overAllocatedStaff.Where(eachData => eachData.Item1 == projectDate.Item1 && eachData.Item2 == projectDate.Item2 && eachData.Item3 != null && eachData.Item3.Count > 0).FirstOrDefault();
                if (dateRange != null && project.ProjectResourcingSummaries != null)
                {
                    foreach (var resource in project.ProjectResourcingSummaries)
                        resource.IsOverAllocated = resource.StaffId.HasValue && dateRange.Item3.Contains(resource.StaffId.Value);
                }

                if (project.ForecastWorkBreakdown != null && project.ForecastWorkBreakdown.Phases != null)
                {
                    foreach (ForecastPhase phase in project.ForecastWorkBreakdown.Phases)
                    {
                        if (phase.Stages != null)
                        {
                            foreach (ForecastStage stage in phase.Stages)
                            {
                                var stageDate = new Tuple<DateTime, DateTime>(stage.StartDate, stage.EndDate);
                                dateRange = overAllocatedStaff.Where(eachData => eachData.Item1 == stageDate.Item1 && eachData.Item2 == stageDate.Item2 && eachData.Item3 != null && eachData.Item3.Count > 0).FirstOrDefault();
                                if (dateRange != null && stage.ResourcingSummaries != null)
                                {
                                    foreach (var resource in stage.ResourcingSummaries)
                                    {
                                        resource.IsOverAllocated = resource.StaffId.HasValue && dateRange.Item3.Contains(resource.StaffId.Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Capacity of one staff member, or of the rate when staffId is null, over a span: hours
        /// per day for today times the working days. Example: 7.5 hours per day over 20 working
        /// days gives 150.
        /// </summary>
        public decimal GetTotalStaffHoursInStage(long organisationId, long? rateId, long? staffId, DateTime startDate, DateTime endDate)
        {
            var hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId: organisationId, rateId: rateId, staffId: staffId);
            var numberOfWorkingDays = startDate.BusinessDaysUntil(endDate);
            return hoursPerDay * numberOfWorkingDays;
        }

        /// <summary>
        /// Sets TotalStageStaffHours on every stage resourcing summary from its rate, staff and
        /// stage dates. Only the breakdown and its Phases are checked for null; each phase's Stages
        /// and each stage's ResourcingSummaries must be present. Each summary costs a separate
        /// hours-per-day lookup.
        /// </summary>
        public void AssignTotalStaffHoursInStage(long organisationId, long projectId, ForecastWorkBreakdown workBreakdown)
        {
            var measure = new MeasureDuration(nameof(AssignTotalStaffHoursInStage), true);
            measure.Progress("Start");

            if (workBreakdown != null && workBreakdown.Phases != null)
            {
                foreach (var eachPhase in workBreakdown.Phases)
                {
                    foreach (var eachStage in eachPhase.Stages)
                    {
                        foreach (var eachStaff in eachStage.ResourcingSummaries)
                        {
                            eachStaff.TotalStageStaffHours = GetTotalStaffHoursInStage(organisationId, eachStaff.RateId, eachStaff.StaffId, eachStage.StartDate, eachStage.EndDate);
                        }
                    }
                }
            }

            measure.Progress("Done");
        }

        /// <summary>
        /// Stores the working-day count of every stage in the breakdown; as above, each phase's
        /// Stages must not be null.
        /// </summary>
        public void AssignStageWorkingDays(long organisationId, ForecastWorkBreakdown workBreakdown)
        {
            if (workBreakdown != null && workBreakdown.Phases != null)
            {
                foreach (var eachPhase in workBreakdown.Phases)
                {
                    foreach (var eachStage in eachPhase.Stages)
                    {
                        eachStage.WorkingDaysInStage = eachStage.StartDate.BusinessDaysUntil(eachStage.EndDate);
                    }
                }
            }
        }

        /// <summary>
        /// Converts hours into a fraction of the span's capacity, rounded to four places. Example:
        /// 10 working days at 8 hours give 80, so 20 hours are 0.25. A zero capacity is replaced by
        /// 1, so 20 hours over no working days return 20 rather than throwing.
        /// </summary>
        public decimal GetPercentForHours(DateTime startDate, DateTime endDate, decimal hoursPerDay, decimal allocatedHours)
        {
            decimal availableHours = startDate.BusinessDaysUntil(endDate) * hoursPerDay;
            availableHours = availableHours == 0 ? 1 : availableHours;
            return Math.Round(allocatedHours / availableHours, 4);
        }

        public List<long> GetProjectIdListByResource(long organisationId, DateTime startDate, DateTime endDate, long staffId)
        {
            return unitOfWork.ResourcingEstimates.GetProjectIdListByResource(organisationId, startDate, endDate, staffId);
        }

        public List<StaffAllocation> GetDayWiseAllocation(long organisationId, long staffId, DateTime startDate, DateTime endDate)
        {
            return unitOfWork.ResourcingEstimates.GetDayWise(organisationId, staffId, startDate, endDate);

        }

        /// <summary>
        /// Recalculates every stage of a project with the given source. The resourcing
        /// configuration lines valid today in the organisation's zone are read once and handed to
        /// each stage. The repository's CacheHoursPerDayValue switch is set to
        /// useCacheForHoursPerDay for the run and then put back to its previous value. A project
        /// that is not found ends the call without changes. Nothing is saved here beyond the saves
        /// inside the stage calculation.
        /// </summary>
        public void CalculateResourcingSlow(long organisationId, long projectId, bool useCacheForHoursPerDay = false, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.DataSyncronised)
        {
            MeasureDuration measure = new MeasureDuration("ResourcingEstimatesRepository.CalculateResourcing()", traceStartAndStop: true);

            Project project = unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);
            if (project == null)
                return;

            var organisation = GetOrganisation(organisationId);

            // Get all company resourcing info for the project
            var allResourceConfigLines = unitOfWork.ResourcingConfigurations.GetByDate(organisationId, DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId)).ToList();

            var useCacheSetting = unitOfWork.ResourcingEstimates.CacheHoursPerDayValue;
            // The previous setting is kept in useCacheSetting so it can be restored after the
            // stage loop.
            unitOfWork.ResourcingEstimates.CacheHoursPerDayValue = useCacheForHoursPerDay;

            measure.Progress("Resourcing revenue monthly total complete");

            if (project.Stages != null)
            {
                foreach (var eachStage in project.Stages)
                {
                    CalculateResourcingByStage(organisationId, eachStage, allResourceConfigLines, source: source);
                }
            }

            unitOfWork.ResourcingEstimates.CacheHoursPerDayValue = useCacheSetting;

            measure.Stop();
        }

        /// <summary>
        /// Recalculates one stage according to the source and to whether the project is in
        /// auto-budget mode. In auto-budget mode the revenue-related sources turn the stage's
        /// revenue forecast into budget lines and those lines into resourcing. BudgetChanged
        /// rebuilds resourcing from the budget, and ResourcingChanged rebuilds the budget from
        /// resourcing and feeds the total into the fee. Outside that mode only budget totals, hours
        /// or percentages of existing estimates are adjusted. Changes made after the one
        /// SaveChanges in the revenue branch, and all changes outside auto-budget mode, are left
        /// for the caller to save.
        /// </summary>
        public void CalculateResourcingByStage(long organisationId, Stage stage, List<ResourcingConfiguration> allResourceConfigLines = null, List<Stage> allStagesInProject = null, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.ProjectChanged)
        {
            // Get organisation
            var organisation = GetOrganisation(organisationId);

            // Get all company resourcing info for the project
            List<ResourcingConfiguration> resourceConfigs = null;

            // Lines passed in by CalculateResourcingSlow are reused; otherwise the lines valid
            // today in the organisation's zone are read.
            if (allResourceConfigLines != null)
                resourceConfigs = allResourceConfigLines;
            else
                resourceConfigs = unitOfWork.ResourcingConfigurations.GetByDate(organisationId, DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId)).ToList();

            // Without any configuration lines the stage is left exactly as it is, existing
            // estimates and budget included.
            if (resourceConfigs.Count == 0)
                return;

            // The organisation-wide daily charge is the denominator of the budget driver in
            // CalculateInitialBudgetFromValue.
            var revenueDailyTotal = resourceConfigs.Sum(config => config.TotalChargePerDay);

            bool autoBudgetMode = unitOfWork.Projects.IsProjectInAutoBudgetMode(organisationId, stage.ProjectId);
            ProjectFinancialsCalculator projectCalc = new ProjectFinancialsCalculator();
            // Item1 and Item2 are the start and end to work with, defaulted when missing, and
            // Item3 is true only when the stage had both dates.
            var dates = GetStartAndEndDates(organisationId, stage);

            // Cost optimisation buffer
            var syncronisedBudgetLines = new List<TaskRateStaff>();

            // Check if in business case mode (Resourcing section only)
            if (autoBudgetMode)
            {
                // Get project's rate date
                var rateDate = GetRateDate(stage.Project, stage);

                // None does nothing, and ResourcingFromBudget has no case here, so in auto-budget
                // mode that source also changes nothing.
                switch (source)
                {
                    case WellKnownConstants.ResourcingRecalculationSource.None:
                        // No recalculate
                        break;

                    // Project entered into Forecast, Stage updated, Attribute Associations updated, Backfill - Finance Key Data
                    // SetStageTotal updates the backend with the latest calculated value.
                    // The calculation here is re-entrant relative to various objects affected by the stage, and the frontend regularly calls a routine to update the UI for the project's stage using the same calculation.
                    case WellKnownConstants.ResourcingRecalculationSource.ProjectChanged:
                    case WellKnownConstants.ResourcingRecalculationSource.StageUpdated:
                    case WellKnownConstants.ResourcingRecalculationSource.AttributeAssociationChanged:
                    case WellKnownConstants.ResourcingRecalculationSource.ManualRefresh:
                    case WellKnownConstants.ResourcingRecalculationSource.DataSyncronised:

                        // BudgetOnly and CreditOffset stages keep the RevenueForecast they already
                        // have; all other fee types first refresh the stage total and then take
                        // their revenue forecast from the financials calculator.
                        if (stage.FeeTypeId != (long)WellKnownConstants.StageFeeType.BudgetOnly &&
                            stage.FeeTypeId != (long)WellKnownConstants.StageFeeType.CreditOffset)
                        {
                            projectCalc.SetStageTotal(stage);

                            // Get total forecast value for stage to be resources
                            decimal stageForecastRevenue = projectCalc.GetStageRevenueForecast(stage);

                            // Explicitly set the stage value which has been computed
                            stage.RevenueForecast = stageForecastRevenue;
                        }

                        // A value to syncronisate to.
                        if (stage.RevenueForecast > 0M) // stage has revenue to be resourced
                        {
                            // A stage that already has budget lines has them adjusted; one without
                            // lines gets a fresh set built from the revenue forecast.
                            if (stage.TaskRateStaffs != null && stage.TaskRateStaffs.Count > 0)
                            {
                                // Re-performing costing on amended budget - must check for services were the rate has changed because the rate variation can reduce the number of units, leading to the recalculation being forced
                                if (source == WellKnownConstants.ResourcingRecalculationSource.ProjectChanged ||
                                    source == WellKnownConstants.ResourcingRecalculationSource.DataSyncronised ||
                                    source == WellKnownConstants.ResourcingRecalculationSource.StageUpdated ||
                                    source == WellKnownConstants.ResourcingRecalculationSource.ManualRefresh)
                                {
                                    // Rescales the existing lines by the relative change between
                                    // the stage's Budget and its RevenueForecast.
                                    syncronisedBudgetLines = CalculateChangeToBudgetFromValue(organisationId, stage.Project, stage, stage.RevenueForecast, revenueDailyTotal, resourceConfigs, dates.Item1, dates.Item2, rateDate);
                                }

                                // from amended Rate Variation on project.
                                if (source == WellKnownConstants.ResourcingRecalculationSource.StageUpdated ||
                                    source == WellKnownConstants.ResourcingRecalculationSource.AttributeAssociationChanged ||
                                    source == WellKnownConstants.ResourcingRecalculationSource.ManualRefresh)
                                {
                                    // StageUpdated and ManualRefresh run both adjustments, and
                                    // this result replaces the list from the rescale;
                                    // AttributeAssociationChanged runs only this one.
                                    syncronisedBudgetLines = UpdateBudgetWithNewRateVariation(organisationId, stage.Project, stage, resourceConfigs, dates.Item1, dates.Item2, rateDate);
                                }
                            }
                            else
                            {
                                syncronisedBudgetLines = CalculateInitialBudgetFromValue(organisationId, stage.Project, stage, stage.RevenueForecast, revenueDailyTotal, resourceConfigs, dates.Item1, dates.Item2, rateDate);
                            }

                            // Apply new total back in.
                            if (stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.BudgetOnly ||
                                stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.CreditOffset)
                            {
                                // For these fee types the stage budget becomes the sum of the
                                // lines just produced.
                                stage.Budget = syncronisedBudgetLines.Sum(t => t.Total);
                            }
                        }
                        else // stage has no revenue budget, delete resourcing and budget
                        {
                            // No positive revenue means the stage's budget lines and estimates are
                            // deleted rather than scaled to zero.
                            RemoveStageBudgetLines(organisationId, stage.Id);
                            RemoveStageResourcing(organisationId, stage.Id);
                        }

                        // Writes the budget changes before the stage's lines are read again from
                        // the repository below.
                        unitOfWork.SaveChanges();

                        if (dates.Item3) // Requirement Hit: This project had a start and end date on the stage
                        {
                            // Calculate resourcing - unlike old resourcing calculations allow in the past
                            if (
                              (
                               // is the current month in past
                               syncronisedBudgetLines.Count > 0 &&
                               dates.Item2.FirstDayOfMonth() >= DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date.FirstDayOfMonth()
                              ) ||
                              stage.IsTemplate == true
                             )
                            {
                                // Resourcing is rebuilt only when this pass produced budget lines
                                // and the stage ends in the current month or later, or when the
                                // stage is a template; the lines are then read again from the
                                // repository rather than taken from the list above.
                                syncronisedBudgetLines = unitOfWork.TaskRateStaff.GetByStageId(organisationId, stage.Id);
                                CreateStageResourcingFromBudgetRecords(organisationId, syncronisedBudgetLines, stage, resourceConfigs, dates.Item1, dates.Item2);
                            }
                        }
                        else // Requirement Hit: This project had no start and end date on the stage
                        {
                            // Clear the current estimates (if any)
                            RemoveStageResourcing(organisationId, stage.Id);
                        }

                        break;

                    case WellKnownConstants.ResourcingRecalculationSource.BudgetChanged:

                        // A changed budget rebuilds the estimates from the stored lines and pushes
                        // the budget total into the fee or the revenue forecast.
                        CalculateResourcingFromBudget(organisationId, stage, dates, resourceConfigs);
                        break;

                    case WellKnownConstants.ResourcingRecalculationSource.ResourcingChanged: // Transform resourcing into a new budget.

                        // The stage's estimates become the source: budget lines are updated,
                        // created or deleted to match them, and the returned total becomes the
                        // stage fee.
                        var newResourcing = unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id).ToList();
                        syncronisedBudgetLines = unitOfWork.TaskRateStaff.GetByStageId(organisationId, stage.Id);
                        // rateDate picks the rate variation that prices each estimate's hours.
                        var newBudget = CreateBudgetFromResourcing(organisationId, newResourcing, syncronisedBudgetLines, resourceConfigs, stage.Project, stage, rateDate);

                        // After the budget update we need to update the forecast revenue as they must stay in sync
                        UpdateStageForecastFeeFromBudgetTotal(organisationId, stage, newBudget);

                        break;
                }
            }
            else
            {

                // Outside auto-budget mode a budget change only refreshes Budget for BudgetOnly
                // and CreditOffset stages; the fee is not touched, and for a stage with both dates
                // the hours step further down still runs for this source.
                if (source == WellKnownConstants.ResourcingRecalculationSource.BudgetChanged)
                {
                    syncronisedBudgetLines = unitOfWork.TaskRateStaff.GetByStageId(organisationId, stage.Id);
                    if (stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.BudgetOnly ||
                                stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.CreditOffset)
                    {
                        stage.Budget = syncronisedBudgetLines.Sum(t => t.Total);
                    }
                }

                // ResourcingFromBudget is handled only outside auto-budget mode and rebuilds the
                // estimates from the stored budget lines.
                if (source == WellKnownConstants.ResourcingRecalculationSource.ResourcingFromBudget)
                {
                    CalculateResourcingFromBudget(organisationId, stage, dates, resourceConfigs);
                }

                // Is stage for non-business case project?  Then only need to consider resourcing adjustments, rather than what the budget calculator does
                if (source == WellKnownConstants.ResourcingRecalculationSource.DataSyncronised)
                {
                    // DataSyncronised keeps each estimate's hours and recomputes its percentage;
                    // every other source, BudgetChanged and ResourcingFromBudget included, keeps
                    // the percentage and recomputes the hours when the stage has both dates.
                    if (dates.Item3) // Requirement Hit 11: This project had a start and end date on the stage
                    {
                        // Always recalc
                        var estimates = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);
                        UpdatePercentInResourcingEstimatesPerStage(organisationId, stage, resourceConfigs, estimates);
                    }
                    else // Requirement Hit 12: This project had no start and end date on the stage
                    {
                        // Clear the current estimates (if any)
                        RemoveStageResourcing(organisationId, stage.Id);
                    }
                }
                else if (dates.Item3)
                {
                    var estimates = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);
                    UpdateHoursInResourcingEstimatesPerStage(organisationId, stage, resourceConfigs, estimates);
                }
            }
        }

        /// <summary>
        /// Rebuilds every stage's resourcing from its stored budget lines and then refreshes the
        /// stage and project resourcing summaries. A stage with budget lines and both dates gets
        /// estimates created or updated to match its lines when it ends in the current month or
        /// later or is a template. A stage with no lines loses its estimates, and one with lines
        /// but without both dates is left as it is. API tasks are suppressed on the unit of work
        /// while this runs.
        /// </summary>
        public void ResetResourcingFromBudget(long organisationId, long projectId)
        {
            unitOfWork.SuppressAPITasks = true;

            Project project = unitOfWork.Projects.GetById(organisationId, projectId, false, false, false);
            var organisation = GetOrganisation(organisationId);
            List<ResourcingConfiguration> resourceConfigs = unitOfWork.ResourcingConfigurations.GetByDate(organisationId, DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId)).ToList();

            if (project.Stages != null)
            {
                foreach (var eachStage in project.Stages)
                {
                    var dates = GetStartAndEndDates(organisationId, eachStage);
                    var syncronisedBudgetLines = unitOfWork.TaskRateStaff.GetByStageId(organisationId, eachStage.Id);

                    // BudgetOnly and CreditOffset stages take the sum of their lines as Budget
                    // before their resourcing is rebuilt.
                    if (eachStage.FeeTypeId == (long)StageFeeType.BudgetOnly ||
                        eachStage.FeeTypeId == (long)StageFeeType.CreditOffset)
                    {
                        eachStage.Budget = syncronisedBudgetLines.Sum(t => t.Total);
                    }

                    // try create new resourcing
                    if (syncronisedBudgetLines != null && syncronisedBudgetLines.Count > 0)
                    {
                        if (dates.Item3) // Requirement Hit: This project had a start and end date on the stage
                        {
                            if (dates.Item2.FirstDayOfMonth() >= DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date.FirstDayOfMonth() || eachStage.IsTemplate == true)
                            {
                                CreateStageResourcingFromBudgetRecords(organisationId, syncronisedBudgetLines, eachStage, resourceConfigs, dates.Item1, dates.Item2);
                            }
                        }
                    }
                    else
                    {
                        // Clear the current estimates (if any)
                        RemoveStageResourcing(organisationId, eachStage.Id);
                    }

                    // Summaries are computed per stage inside the loop and again after the save
                    // below; the project summary is built only after the second pass.
                    unitOfWork.StageResourcingSummaries.CalculateResourcingSummaryForStage(organisationId, eachStage.Id);
                }
            }

            // This save writes the estimates created, updated or removed in the loop before the
            // summaries are recalculated again.
            SaveChanges();

            if (project.Stages != null)
            {
                foreach (var eachStage in project.Stages)
                {
                    unitOfWork.StageResourcingSummaries.CalculateResourcingSummaryForStage(organisationId, eachStage.Id);
                }
            }

            unitOfWork.ProjectResourcingSummaries.CalculateResourcingSummaryForProject(organisationId, project.Id);

            SaveChanges();

            unitOfWork.SuppressAPITasks = false;
        }

        public IList<ResourcingEstimate> GetByProjectId(long organisationId, long projectId)
        {
            return unitOfWork.ResourcingEstimates.GetByProjectId(organisationId, projectId);
        }

        public IList<ResourcingEstimateByRate> GetByProjectIdGroupedByRate(long organisationId, long projectId)
        {
            return unitOfWork.ResourcingEstimates.GetByProjectIdGroupedByRate(organisationId, projectId);
        }

        public IList<ResourcingEstimate> GetByProjectIds(long organisationId, List<long> projectIds)
        {
            return unitOfWork.ResourcingEstimates.GetByProjectIds(organisationId, projectIds);
        }

        /// <summary>
        /// Only the rate-variation list is cleared; the cached organisation stays. The next
        /// ReadOrganisationRateVariation then reloads even for the same organisation id.
        /// </summary>
        public void ResetRateVariationCacheForTesting()
        {
            rateVariations = null;
        }

        #region private

        /// <summary>
        /// Rebuilds a stage's estimates from its stored budget lines and then sets the fee side
        /// from the budget total. It reads the cached organisation field for the time zone, so
        /// GetOrganisation must already have run for this organisation, as it does at the top of
        /// CalculateResourcingByStage. Estimates are rebuilt only when the stage has lines and both
        /// dates and either ends in the current month or later or is a template. Without lines the
        /// estimates are removed. Nothing is saved here.
        /// </summary>
        private void CalculateResourcingFromBudget(long organisationId, Stage stage, Tuple<DateTime, DateTime, bool> dates, List<ResourcingConfiguration> resourcingConfig)
        {
            // it has budget changed: create/update/delete estimates
            var syncronisedBudgetLines = unitOfWork.TaskRateStaff.GetByStageId(organisationId, stage.Id);

            if (stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.BudgetOnly ||
                                stage.FeeTypeId == (long)WellKnownConstants.StageFeeType.CreditOffset)
            {
                stage.Budget = syncronisedBudgetLines.Sum(t => t.Total);
            }

            if (syncronisedBudgetLines != null && syncronisedBudgetLines.Count > 0)
            {
                if (dates.Item3) // Requirement Hit: This project had a start and end date on the stage
                {
                    // True when the stage's end month is the current month or a later one in the
                    // organisation's zone.
                    var isPastMonth = dates.Item2.FirstDayOfMonth() >= DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date.FirstDayOfMonth();

                    if (isPastMonth || stage.IsTemplate == true)
                    {
                        CreateStageResourcingFromBudgetRecords(organisationId, syncronisedBudgetLines, stage, resourcingConfig, dates.Item1, dates.Item2);
                    }
                }
            }
            else
            {
                // Clear the current estimates (if any)
                RemoveStageResourcing(organisationId, stage.Id);
            }

            // after the budget update we  need to update the forecast revenue  they must stay in sync
            var newTotalBudget = syncronisedBudgetLines.Sum(b => b.Total);
            // Runs even when the stage has no lines, in which case the fee or forecast is set from
            // a total of zero.
            UpdateStageForecastFeeFromBudgetTotal(organisationId, stage, newTotalBudget);
        }

        /// <summary>
        /// Keeps each estimate's percentage and lets ResourcingEstimateCalcs recompute its hours
        /// over the estimate's own dates. Only estimates that have a start and an end are passed
        /// on, and only when their rate has a configuration line with that PrimaryRateId and End
        /// equal to 99999999; the rest are left unchanged. The estimate goes by ref through a local
        /// variable, not through the list.
        /// </summary>
        private void UpdateHoursInResourcingEstimatesPerStage(long organisationId, Stage stage, List<ResourcingConfiguration> resourceConfigs, ResourcingEstimateCalcs resourceCalc)
        {
            var resourcing = unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id);

            if (resourcing != null)
            {
                for (int i = 0; i < resourcing.Count; i++)
                {
                    Bralario.Models.ResourcingEstimate estimate = resourcing[i];

                    var matchingResourceConfig = resourceConfigs.Where(c => c.PrimaryRateId == estimate.RateId && c.End == 99999999).FirstOrDefault();

                    if (matchingResourceConfig != null)
                    {
                        if (estimate.StartDate.HasValue)
                        {
                            if (estimate.EndDate.HasValue)
                            {
                                resourceCalc.CalculateResourceHoursBasedUponPercentage(ref estimate, estimate.StartDate.Value, estimate.EndDate.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same configuration and date filter as UpdateHoursInResourcingEstimatesPerStage, but here
        /// the calculator keeps each estimate's hours and recomputes its percentage.
        /// </summary>
        private void UpdatePercentInResourcingEstimatesPerStage(long organisationId, Stage stage, List<ResourcingConfiguration> resourceConfigs, ResourcingEstimateCalcs resourceCalc)
        {
            var resourcing = unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id);

            if (resourcing != null)
            {
                for (int i = 0; i < resourcing.Count; i++)
                {
                    Bralario.Models.ResourcingEstimate estimate = resourcing[i];

                    var matchingResourceConfig = resourceConfigs.Where(c => c.PrimaryRateId == estimate.RateId && c.End == 99999999).FirstOrDefault();

                    if (matchingResourceConfig != null)
                    {
                        if (estimate.StartDate.HasValue)
                        {
                            if (estimate.EndDate.HasValue)
                            {
                                resourceCalc.CalculateResourcePercentageBasedUponHours(ref estimate, estimate.StartDate.Value, estimate.EndDate.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flushes every pending change in the unit of work, not just those made by the calling
        /// method.
        /// </summary>
        private void SaveChanges()
        {
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Returns the cached organisation when its Id matches; otherwise loads it and replaces the
        /// cache. A null load result is stored too, so the next call loads again.
        /// </summary>
        private Organisation GetOrganisation(long organisationId)
        {
            if (organisation == null || (organisation != null && organisation.Id != organisationId))
                organisation = unitOfWork.Organisations.GetById(organisationId);

            return organisation;
        }

        /// <summary>
        /// Picks the date used to choose rate variations, in this order: the stage's RatesForDate,
        /// the stage start, the project's RateDate, the project start, the project creation date.
        /// The server's DateTime.Now is used only when the stage has neither of its dates and no
        /// project is given. The time part is dropped from the result.
        /// </summary>
        private DateTime GetRateDate(Project project, Stage stage)
        {
            DateTime rateDate = DateTime.Now;
            if (stage.RatesForDate != null)
            {
                rateDate = stage.RatesForDate.Value;
            }
            else if (stage.StartDate != null)
            {
                rateDate = stage.StartDate.Value;
            }
            else if (project != null)
            {
                if (project.RateDate != null)
                {
                    rateDate = project.RateDate.Value;
                }
                else if (project.StartDate != null)
                {
                    rateDate = project.StartDate.Value;
                }
                else
                {
                    rateDate = project.CreatedDate;
                }
            }

            return rateDate.Date;
        }

        /// <summary>
        /// Returns a start and end to calculate with, plus whether the stage really had both dates.
        /// A missing start becomes now in the organisation's zone and a missing end becomes one
        /// month after now. Example: a stage with only a start two months ahead gets an end of now
        /// plus a month; that falls before the start, so the end becomes start plus a month and the
        /// flag is false.
        /// </summary>
        private Tuple<DateTime, DateTime, bool> GetStartAndEndDates(long organisationId, Stage stage)
        {
            var organisation = GetOrganisation(organisationId);
            var hasStartAndEnd = false;

            //use always fixed dates instead of StageScope
            DateTime startDate = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId);
            DateTime endDate = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).AddMonths(1);
            var datesSpecified = false;
            var bothDatesSpecified = false;

            if (stage.StartDate != null)
            {
                startDate = stage.StartDate.Value;
                datesSpecified = true;
            }

            if (stage.EndDate != null)
            {
                endDate = stage.EndDate.Value;
                bothDatesSpecified = true;
            }

            // This also applies when both dates were set, and the flag below is still true in that
            // case.
            if (endDate < startDate)
                endDate = startDate.AddMonths(1);

            if (datesSpecified && bothDatesSpecified)
                hasStartAndEnd = true;

            return new Tuple<DateTime, DateTime, bool>(startDate, endDate, hasStartAndEnd);
        }

        /// <summary>
        /// Loads the organisation's rate variations for the given primary rates only when nothing
        /// is cached or another organisation was cached; later calls for the same organisation
        /// reuse that list even when their rate id list differs.
        /// </summary>
        private void ReadOrganisationRateVariation(long organisationId, List<long> configPrimaryRateIds)
        {
            if (rateVariations == null || (rateVariations != null && activeOrganisationId != organisationId))
            {
                rateVariations = unitOfWork.RateVariations.GetOrganisationRateVariations(organisationId, configPrimaryRateIds);
                activeOrganisationId = organisationId;
            }
        }

        /// <summary>
        /// Searches the cached list loaded by ReadOrganisationRateVariation, so that method must
        /// have run for this organisation first; the project id, stage id and stage rate group
        /// narrow the match at rateDate, and the two zero arguments are passed as given.
        /// </summary>
        private RateVariationForecast GetRateVariation(long organisationId, long rateId, Project project, Stage stage, DateTime rateDate)
        {
            return unitOfWork.RateVariations.FindVariationForRateOnDateByList(rateVariations, organisationId, rateId, rateDate, project.Id, stage.Id, 0, 0, stage.RateGroupId);
        }

        /// <summary>
        /// Builds and stores a first set of budget lines for a stage from its forecast revenue. A
        /// driver, the stage revenue over the organisation's total daily charge, is multiplied per
        /// configuration line by its average hours per day, its staff count and its rate value over
        /// the variation value. The resulting units are priced at the variation's value. Any gap to
        /// the revenue goes into a contingency line, and stage.Budget becomes the total. No
        /// revenue, no organisation, a closed or cancelled stage, or a non-template stage that
        /// ended before this month gives an empty list.
        /// </summary>
        private List<TaskRateStaff> CalculateInitialBudgetFromValue(long organisationId, Project project, Stage stage, decimal stageForecastRevenue, decimal organisationRevenueDailyTotal, List<ResourcingConfiguration> resourcingConfig, DateTime stageStartDate, DateTime stageEndDate, DateTime rateDate)
        {
            var measure = new MeasureDuration($"{nameof(ResourcingService)}.{nameof(CalculateInitialBudgetFromValue)} StageId:{stage.Id}");

            var calculatedLines = new List<TaskRateStaff>();
            var results = new List<TaskRateStaff>();

            if (stageForecastRevenue > decimal.Zero) // ignore this method if the value to be resourced is zero
            {
                var organisation = GetOrganisation(organisationId);

                if (organisation == null)
                {
                    measure.Progress("No Organisation");
                    measure.Stop();
                    return calculatedLines;
                }

                // Compares months only, so a stage ending on any day of the current month still
                // counts as current.
                if (stageEndDate.FirstDayOfMonth() < DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId).Date.FirstDayOfMonth() && stage.IsTemplate == false)
                {
                    measure.Progress("Too Old");
                    measure.Stop();
                    return calculatedLines; // only create budget from budget for last month and past
                }

                if (stage.StatusTypeId != 50 && stage.StatusTypeId != 60) // Not Cancelled (50) nor Closed (60)
                {
                    measure.Progress("Calculate budget per stage");

                    // Eg Stage-A is valued at $10,000, the sum of the rates in the organisation is $100,000: therefore driver is $10,000/$100,000 = 0.1

                    decimal driver = default(decimal);
                    // With a zero daily total the driver stays zero, no unit line is produced and
                    // the contingency line carries the whole revenue.
                    if (organisationRevenueDailyTotal != decimal.Zero)
                        driver = stageForecastRevenue / organisationRevenueDailyTotal;

                    ReadOrganisationRateVariation(organisationId, resourcingConfig.Select(rc => rc.PrimaryRateId).ToList());

                    foreach (var eachRate in resourcingConfig)
                    {
                        // Issue: rate variation must scoped to the date of the resourcing

                        var variation = GetRateVariation(organisationId, eachRate.PrimaryRateId, project, stage, rateDate);
                        decimal stageRateUnitRate = default(decimal);
                        if (variation != null)
                        {
                            // With a zero variation value the units use the raw rate value, but
                            // the line is then priced at units times zero.
                            if (variation.Value == decimal.Zero)
                            {
                                stageRateUnitRate = Math.Round(driver * eachRate.AverageHoursPerDay * eachRate.StaffCount * eachRate.RateValue, 2);//0.1 * 24 * 1 * 210  = 504
                            }
                            else if (variation.Value != decimal.Zero)
                            {
                                // Example: driver 0.1, 8 hours per day, 2 staff, rate value 150
                                // and variation value 100 give 0.1 × 8 × 2 × 1.5 = 2.4 units,
                                // priced below at 2.4 × 100 = 240.
                                stageRateUnitRate = Math.Round(driver * eachRate.AverageHoursPerDay * eachRate.StaffCount * (eachRate.RateValue / variation.Value), 2);
                            }
                        }

                        // Lines with no units are skipped; this includes rates with no variation
                        // found, whose units stay zero, so variation.Id below is only read when a
                        // variation exists.
                        if (stageRateUnitRate > 0M)
                        {
                            calculatedLines.Add(new TaskRateStaff
                            {
                                OrganisationId = stage.OrganisationId,
                                StageId = stage.Id,
                                OfficeId = project.OfficeId,
                                RateId = eachRate.PrimaryRateId,
                                RateVariationId = variation.Id,
                                BudgetUnits = stageRateUnitRate,
                                BudgetAmount = stageRateUnitRate * variation.Value,
                                Total = stageRateUnitRate * variation.Value
                            });
                        }
                    }

                    var calculatedrevenueTotal = calculatedLines.Sum(x => x.Total);

                    // Example: unit lines totalling 4,812.50 against a revenue of 5,000 add a
                    // contingency line of 187.50 so the lines reach the revenue.
                    if (calculatedrevenueTotal != stageForecastRevenue)
                        calculatedLines.Add(CalculateBudgetContingency(organisationId, stageForecastRevenue, calculatedrevenueTotal, rateDate, project.Id, stage.Id, stage.RateGroupId));

                    // A critical requirement is persisting in the context, in order for other entities to detect this graph of data (gets flushed at the end)
                    calculatedLines.ForEach(newBudgetLine =>
                    {
                        results.Add(unitOfWork.TaskRateStaff.CreateNoProjectTracking(organisationId, created =>
                        {
                            created.StageId = newBudgetLine.StageId;
                            created.OfficeId = project.OfficeId;
                            created.RateId = newBudgetLine.RateId;
                            created.RateVariationId = newBudgetLine.RateVariationId;
                            created.BudgetUnits = newBudgetLine.BudgetUnits;
                            created.BudgetAmount = newBudgetLine.BudgetAmount;
                            created.Total = newBudgetLine.Total;
                        }));
                    });

                    // Budget takes the in-memory total, the contingency line included.
                    stage.Budget = calculatedLines.Sum(x => x.Total);
                }
            }

            return results;
        }

        /// <summary>
        /// Turns a stage's budget lines into resourcing estimates and reconciles them with the
        /// stored ones. Lines are grouped by rate and contact and their units summed. Each
        /// DirectResource group with positive units becomes an estimate over the stage dates, with
        /// Percent from the configured average hours per day, or from the rate's standard hours
        /// with IsCustom set when the rate has no configuration line. Matching stored estimates are
        /// updated, unmatched stored ones deleted and unmatched new ones created with their own
        /// summary. Nothing is saved here.
        /// </summary>
        private void CreateStageResourcingFromBudgetRecords(long organisationId, List<TaskRateStaff> budgetLines, Stage stage, List<ResourcingConfiguration> resourcingConfig, DateTime stageStartDate, DateTime stageEndDate)
        {
            // Generate resourcing
            var result = new List<ResourcingEstimate>();

            var firstDayToResource = stageStartDate;
            var lastDayToResource = stageEndDate;

            var numberOfWorkingDays = firstDayToResource.BusinessDaysUntil(lastDayToResource);
            var organisation = GetOrganisation(organisationId);
            var todayInOrganisation = DateTime.UtcNow.AsLocalTime(organisation.TimeZoneId);
            // The financial control valid today feeds the staff cost parameters read further down.
            var financialControl = unitOfWork.FinancialControls.GetByDate(organisationId, todayInOrganisation);

            var dummyId = 1L; // Needed for feedback to the Ui during allocations

            // Allocate resources - A new resource estimate per rate basis
            budgetLines.GroupBy(eachBudget => new { eachBudget.RateId, eachBudget.ContactId }).ToList().
                Select(groupedBudget => new { BudgetUnits = groupedBudget.Sum(eachBudget => eachBudget.BudgetUnits), Rate = groupedBudget.Select(eachBudget => eachBudget.Rate).FirstOrDefault(), groupedBudget.Key.RateId, groupedBudget.Key.ContactId }).
                ToList().
                ForEach(budget =>
                {
                    // The rate is taken from the first line of the group; groups whose lines carry
                    // no Rate are ignored.
                    if (budget.Rate != null)
                    {
                        if (budget.Rate.TypeId == (long)WellKnownConstants.RateType.DirectResource && budget.BudgetUnits > 0)
                        {
                            var resConfig = resourcingConfig.Where(config => config.PrimaryRateId == budget.RateId).FirstOrDefault();
                            ResourcingEstimate resourcingEstimate = null;

                            if (resConfig != null)
                            {
                                // Example: 32 units for a rate configured at 8 hours per day over
                                // 10 working days give 32 / 80 = 0.4. With zero configured hours
                                // or zero working days no estimate is built for the group.
                                if (resConfig.AverageHoursPerDay != 0 && numberOfWorkingDays != 0)
                                {
                                    var percentage = (decimal)budget.BudgetUnits / (resConfig.AverageHoursPerDay * numberOfWorkingDays);

                                    resourcingEstimate = new ResourcingEstimate
                                    {
                                        Id = dummyId,
                                        OrganisationId = organisationId,
                                        ProjectId = stage.ProjectId,
                                        StageId = stage.Id,
                                        StartDate = stage.StartDate,
                                        EndDate = stage.EndDate,
                                        RateId = resConfig.PrimaryRateId,
                                        Percent = Math.Round(percentage, 4),
                                        Hours = budget.BudgetUnits,
                                        IsCustom = false,
                                        StaffId = budget.ContactId
                                    };
                                }
                            }
                            else
                            {
                                resourcingEstimate = new ResourcingEstimate
                                {
                                    Id = dummyId,
                                    OrganisationId = organisationId,
                                    ProjectId = stage.ProjectId,
                                    StageId = stage.Id,
                                    StartDate = stage.StartDate,
                                    EndDate = stage.EndDate,
                                    RateId = budget.RateId,
                                    Hours = budget.BudgetUnits,
                                    IsCustom = true,
                                    StaffId = budget.ContactId
                                };

                                // Without a configuration line the rate's standard hours per day
                                // for today are used; zero working-day hours make the division
                                // throw.
                                var localHoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, budget.RateId);
                                var workingDaysHours = localHoursPerDay * numberOfWorkingDays;
                                resourcingEstimate.Percent = Math.Round(resourcingEstimate.Hours / workingDaysHours, 4);
                            }

                            if (resourcingEstimate != null)
                            {
                                if (budget.ContactId != null)
                                {
                                    // For a staffed group the contact's cost parameters for today
                                    // decide whether it is resourced at all: a zero utilisation
                                    // returns from the lambda, which skips only this group and
                                    // leaves dummyId unchanged.
                                    var contact = unitOfWork.Contacts.GetById(organisationId, budget.ContactId.Value);
                                    ContactExtensions.ContactCostParams staffCost = contact.GetCostParams(todayInOrganisation.DateToInt(), financialControl);

                                    // Do not calculate resourcing for members with zero (to be turned off utilisation amount)
                                    if (staffCost.Utilisation == decimal.Zero)
                                        return;

                                    // Determine optimal partitions
                                    ResourcingEstimateCalcs resourceCalc = new ResourcingEstimateCalcs(unitOfWork.ResourcingEstimates);

                                    // The estimate is passed by ref, so the calculator can adjust
                                    // its staff fields or replace it before it is added to result.
                                    resourceCalc.UpdateStaffAllocation(contact, firstDayToResource, lastDayToResource, (decimal)budget.BudgetUnits, ref resourcingEstimate);
                                }

                                result.Add(resourcingEstimate);
                            }
                            // The counter advances for every DirectResource group with positive
                            // units, even when no estimate was built, so the ids in result need
                            // not be consecutive.
                            dummyId++;
                        }
                    }
                });

            var updatedList = new List<long>();
            var deletedList = new List<long>();
            var oldResourcing = unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stage.Id).ToList();
            if (oldResourcing != null)
            {
                oldResourcing.ForEach(oldResource =>
                {
                    // A new estimate is paired with at most one stored estimate: updatedList holds
                    // the dummy ids already used, so two stored rows with the same keys take two
                    // different new rows, and the second stored row is deleted when only one new
                    // row exists.
                    var newResource = result.Where(line =>
                        line.OrganisationId == oldResource.OrganisationId &&
                        line.ProjectId == oldResource.ProjectId &&
                        line.StageId == oldResource.StageId &&
                        line.StaffId == oldResource.StaffId &&
                        line.RateId == oldResource.RateId &&
                        !updatedList.Contains(line.Id)
                        ).FirstOrDefault();

                    if (newResource == null)
                    {
                        deletedList.Add(oldResource.Id);
                        unitOfWork.ResourcingEstimates.Delete(organisationId, oldResource.Id);
                    }
                    else
                    {
                        oldResource.Percent = newResource.Percent;
                        oldResource.Hours = newResource.Hours;
                        oldResource.ProjectId = newResource.ProjectId;
                        oldResource.StageId = newResource.StageId;
                        oldResource.StartDate = newResource.StartDate;
                        oldResource.EndDate = newResource.EndDate;
                        oldResource.IsCustom = newResource.IsCustom;
                        oldResource.StaffPercent = newResource.StaffPercent;
                        oldResource.StaffHoursPerDay = newResource.StaffHoursPerDay;
                        oldResource.StaffId = newResource.StaffId;
                        updatedList.Add(newResource.Id);
                    }
                });
            }

            // A new row is created only when no surviving stored row has the same keys; a stored
            // row already updated by another new row still counts as a match here.
            result.ForEach(newResource =>
            {
                var oldResource = oldResourcing.
                Where(line =>
                line.OrganisationId == newResource.OrganisationId &&
                line.ProjectId == newResource.ProjectId &&
                line.StageId == newResource.StageId &&
                line.StaffId == newResource.StaffId &&
                line.RateId == newResource.RateId &&
                !deletedList.Contains(line.Id)
                ).
                FirstOrDefault();

                if (oldResource == null) // STaff has been introduced in the rate.
                {
                    // Each created estimate gets its own new summary seeded from its hours and
                    // percent.
                    var newSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, newResource);
                    unitOfWork.ResourcingEstimates.Create(organisationId, created =>
                    {
                        created.ProjectId = newResource.ProjectId;
                        created.StageId = newResource.StageId;
                        created.StartDate = newResource.StartDate;
                        created.EndDate = newResource.EndDate;
                        created.RateId = newResource.RateId;
                        created.Percent = newResource.Percent;
                        created.Hours = newResource.Hours;
                        created.IsCustom = newResource.IsCustom;
                        created.StaffPercent = newResource.StaffPercent;
                        created.StaffId = newResource.StaffId;
                        created.StaffHoursPerDay = newResource.StaffHoursPerDay;
                        created.StageResourcingSummary = newSummary;
                    });

                }

            });
        }

        private void UpdateStageForecastFeeFromBudgetTotal(long organisationId, Stage stage, decimal newStageTotal)
        {
            newStageTotal = Math.Round(newStageTotal, 2);

            switch (stage.FeeTypeId)
            {
                case (long)WellKnownConstants.StageFeeType.FixedFee:
                    stage.Fee = newStageTotal;
                    break;

                case (long)WellKnownConstants.StageFeeType.TimeBasedFee:
                    stage.Fee = newStageTotal;

                    // When either contract value is zero the percentage is reset to zero and
                    // ContractAmount is kept; otherwise ContractAmount is rebuilt from the fee.
                    // Example: Fee 12,000 at ContractPercent 80 gives 12,000 × 100 / 80 = 15,000.
                    if (stage.ContractAmount == 0 || stage.ContractPercent == 0)
                    {
                        stage.ContractPercent = 0;
                    }
                    else
                    {
                        stage.ContractAmount = stage.Fee * 100 / stage.ContractPercent;
                    }
                    break;

                case (long)WellKnownConstants.StageFeeType.ProfitTypeFee:
                    stage.CapValue = newStageTotal;
                    break;

                case (long)WellKnownConstants.StageFeeType.BudgetOnly:
                case (long)WellKnownConstants.StageFeeType.CreditOffset:
                    if (stage.IsBudgetAutoGenerated)
                    {
                        stage.RevenueForecast = newStageTotal;
                    }
                    break;
            }
        }

        /// <summary>
        /// Rescales existing budget lines when the stage's revenue forecast has moved away from its
        /// stored Budget. Markup lines scale their amount and add the markup, unit-rate lines scale
        /// their amount, and hourly lines scale their units and are repriced at the variation
        /// value. Fixed contingency lines are left out and then reconciled by
        /// ApplyBudgetContingency, after which the changes are saved. A Budget of zero or below, or
        /// no change, leaves the lines alone. The stage's lines are returned either way.
        /// </summary>
        private List<TaskRateStaff> CalculateChangeToBudgetFromValue(long organisationId, Project project, Stage stage, decimal stageForecastRevenue, decimal organisationRevenueDailyTotal, List<ResourcingConfiguration> resourcingConfig, DateTime stageStartDate, DateTime stageEndDate, DateTime rateDate)
        {
            if (stage.Budget > 0)
            {
                decimal change = default(decimal);
                var oldTotal = stage.Budget;
                var newTotal = stage.RevenueForecast;

                // Example: Budget 10,000 and RevenueForecast 12,000 give a change of (12,000 -
                // 10,000) / 10,000 = 0.2.
                change = (newTotal - oldTotal) / oldTotal;

                if (change != 0)
                {
                    decimal budgetLinesTotal = default(decimal);

                    stage.TaskRateStaffs.ToList().ForEach(budgetLine =>
                    {
                        // Oddly fixed contengencies _are_ included in the budget driver calc
                        if (budgetLine.Rate.TypeId != (long)WellKnownConstants.RateType.FixedContingency)
                        {
                            // The callback writes to budgetLine, the instance from
                            // stage.TaskRateStaffs, so the running total below reads the new
                            // values straight from it.
                            unitOfWork.TaskRateStaff.Update(organisationId, budgetLine.Id, newBudgetLine =>
                            {
                                if (budgetLine.Rate.IsMarkup)
                                {
                                    budgetLine.BudgetAmount = Math.Round(budgetLine.BudgetAmount + budgetLine.BudgetAmount * change, 2);
                                    // Example: an amount of 1,000 grows by 0.2 to 1,200, and with
                                    // a markup of 10 the total becomes 1,200 × 1.1 = 1,320.
                                    budgetLine.Total = Math.Round(budgetLine.BudgetAmount * (1 + budgetLine.RateVariation.Markup * 0.01M), 2);
                                }
                                else
                                {
                                    if (budgetLine.Rate.TypeId == (long)WellKnownConstants.RateType.DisbursementOrUnitRate)
                                    {
                                        budgetLine.BudgetAmount = Math.Round(budgetLine.BudgetAmount + budgetLine.BudgetAmount * change, 2);
                                        budgetLine.Total = budgetLine.BudgetAmount;
                                    }
                                    else
                                    {
                                        // Example: 50 units at a variation value of 100 become 60
                                        // units, with 6,000 for both amount and total.
                                        budgetLine.BudgetUnits = Math.Round(budgetLine.BudgetUnits + budgetLine.BudgetUnits * change, 2);
                                        budgetLine.BudgetAmount = budgetLine.BudgetUnits * budgetLine.RateVariation.Value;
                                        budgetLine.Total = budgetLine.BudgetUnits * budgetLine.RateVariation.Value;
                                    }
                                }
                            });

                            // Add the new total to a running total
                            budgetLinesTotal += budgetLine.Total;
                        }
                    });

                    // Some contengencies are fixed (Markup is the only unit rate contigency existing at the time of writing) 
                    // which means sometimes the stage budget wont change.
                    ApplyBudgetContingency(organisationId, project, stage, stageForecastRevenue, rateDate, newTotal, budgetLinesTotal);

                    // Saved only when a change was applied; the unchanged path writes nothing
                    // here.
                    unitOfWork.SaveChanges();
                }
            }

            return stage.TaskRateStaffs.ToList();
        }

        /// <summary>
        /// Makes the stage's fixed contingency line cover the gap between the budget lines and the
        /// target. When the lines already meet the target, any existing contingency line is
        /// deleted. Otherwise a contingency amount of stageForecastRevenue minus budgetLinesTotal
        /// is computed. It updates the existing contingency line or creates one; an existing line
        /// is deleted instead when that amount is zero. Nothing is saved here.
        /// </summary>
        private void ApplyBudgetContingency(long organisationId, Project project, Stage stage, decimal stageForecastRevenue, DateTime rateDate, decimal targetBudgetTotal, decimal budgetLinesTotal)
        {
            // Only the first fixed contingency line of the stage is considered.
            var existingContigencyLine = stage.TaskRateStaffs.Where(b => b.Rate.TypeId == (long)WellKnownConstants.RateType.FixedContingency).FirstOrDefault();

            if (budgetLinesTotal != targetBudgetTotal)
            {
                // The amount is measured from stageForecastRevenue while the comparison above uses
                // targetBudgetTotal; every caller in this class passes the same value for both.
                var newContingencyLine = CalculateBudgetContingency(organisationId, stageForecastRevenue, budgetLinesTotal, rateDate, project.Id, stage.Id, stage.RateGroupId);

                // No longer required, and budget lines have not changed
                if (newContingencyLine != null && newContingencyLine.Total == decimal.Zero && existingContigencyLine != null)
                {
                    unitOfWork.TaskRateStaff.Delete(organisationId, existingContigencyLine.Id);
                }
                else // Budget line changed
                {
                    if (existingContigencyLine != null)
                    {
                        unitOfWork.TaskRateStaff.Update(organisationId, existingContigencyLine.Id, newBudgetLine =>
                        {
                            newBudgetLine.BudgetAmount = newContingencyLine.BudgetAmount;
                            newBudgetLine.Total = newContingencyLine.Total;
                        });
                    }
                    else // Contingency line did not exist when re-calculating
                    {
                        unitOfWork.TaskRateStaff.CreateNoProjectTracking(organisationId, newBudgetLine =>
                        {
                            newBudgetLine.StageId = stage.Id;
                            newBudgetLine.OfficeId = project.OfficeId;
                            newBudgetLine.RateId = newContingencyLine.RateId;
                            newBudgetLine.RateVariationId = newContingencyLine.RateVariationId;
                            newBudgetLine.BudgetUnits = newContingencyLine.BudgetUnits;
                            newBudgetLine.BudgetAmount = newContingencyLine.BudgetAmount;
                            newBudgetLine.Total = newContingencyLine.Total;
                        });
                    }
                }
            }
            else // budget lines have not changed
            {
                if (existingContigencyLine != null)
                {
                    unitOfWork.TaskRateStaff.Delete(organisationId, existingContigencyLine.Id);
                }
            }
        }

        /// <summary>
        /// Builds, without storing it, a fixed contingency budget line worth the revenue minus the
        /// budget total, rounded to two places, with zero units and the contingency rate's
        /// variation at rateDate. The project is loaded only for its office. Returns null when the
        /// organisation has no forecast contingency rate. Example: 5,000 minus 4,812.50 gives
        /// 187.50; a budget above the revenue gives a negative amount.
        /// </summary>
        private TaskRateStaff CalculateBudgetContingency(long organisationId, decimal stageForecastRevenue, decimal stageBudgetTotal, DateTime rateDate, long projectId, long stageId, long stageRateGroupId)
        {
            var contingencyRate = unitOfWork.Rates.GetForecastContingency(organisationId);

            if (contingencyRate != null)
            {
                var variation = unitOfWork.RateVariations.FindVariationForRateOnDate(organisationId, contingencyRate.Id, rateDate, projectId, stageId, 0, 0, stageRateGroupId);
                var stageRateUnitRate = Math.Round(stageForecastRevenue - stageBudgetTotal, 2);

                var project = unitOfWork.Projects.GetByIdFast(organisationId, projectId);

                TaskRateStaff fixedContingencyBudgetLine = new TaskRateStaff
                {
                    OrganisationId = organisationId,
                    StageId = stageId,
                    OfficeId = project.OfficeId,
                    RateId = contingencyRate.Id,
                    RateVariationId = variation.Id,
                    BudgetUnits = 0,
                    BudgetAmount = stageRateUnitRate,
                    Total = stageRateUnitRate
                };

                return fixedContingencyBudgetLine;
            }

            return null;
        }

        /// <summary>
        /// Rebuilds a stage's budget lines from its estimates and returns the new stage total. The
        /// total starts from every line that is not DirectResource. Each estimate then updates an
        /// unused line of its rate, preferring one with the same contact, or creates a new line
        /// priced at its hours rounded to two places times the rate variation's value.
        /// DirectResource lines that no estimate used are deleted. A negative total becomes zero
        /// after a contingency line is set to offset it. Nothing is saved here.
        /// </summary>
        private decimal CreateBudgetFromResourcing(long organisationId, List<ResourcingEstimate> resources, List<TaskRateStaff> currentBudget, List<ResourcingConfiguration> resourcingConfig, Project project, Stage stage, DateTime rateDate)
        {
            var syncronisedBudgetLines = currentBudget.Where(b => b.Rate.TypeId != (long)WellKnownConstants.RateType.DirectResource).Sum(l => l.Total); // Cost optimisation buffer
            // Fixed contingency lines are also part of the starting total above; this separate sum
            // lets the negative case take them back out.
            var fixedIncosts = currentBudget.Where(b => b.Rate.TypeId == (long)WellKnownConstants.RateType.FixedContingency).Sum(l => l.Total);

            // use configuration of the requested date, scoped to the organisation (don't use cache): Primary rate may be different by OFFICE
            ReadOrganisationRateVariation(organisationId, resourcingConfig.Select(rc => rc.PrimaryRateId).ToList());
            var updatedList = new List<long>();

            foreach (ResourcingEstimate resource in resources)
            {
                var rateVariation = GetRateVariation(organisationId, resource.RateId, project, stage, rateDate);

                var existingBudget = currentBudget.
              FirstOrDefault(b => b.RateId == resource.RateId && (b.ContactId.GetValueOrDefault(0) == resource.StaffId.GetValueOrDefault(0)) && !updatedList.Contains(b.Id));

                // Without a same-contact line, any unused line of the rate is taken, whatever its
                // type or contact, and its contact is then replaced by the estimate's staff.
                if (existingBudget == null)
                {
                    existingBudget = currentBudget.FirstOrDefault(b => b.RateId == resource.RateId && !updatedList.Contains(b.Id));
                }

                if (existingBudget != null)
                {
                    updatedList.Add(existingBudget.Id);
                    var updatedLine = unitOfWork.TaskRateStaff.Update(organisationId, existingBudget.Id, update =>
                    {
                        // Example: 37.456 hours at a variation value of 120 give 37.46 units and
                        // an amount and total of 4,495.20.
                        update.BudgetUnits = Math.Round(resource.Hours, 2);
                        update.BudgetAmount = Math.Round(resource.Hours, 2) * rateVariation.Value;
                        update.Total = update.BudgetAmount;
                        update.ContactId = resource.StaffId;
                    });

                    syncronisedBudgetLines += updatedLine.Total;
                }
                else // Budget does not exist for rate 
                {
                    // New lines are created without a ContactId; only updated lines take the
                    // estimate's StaffId.
                    var newLine = unitOfWork.TaskRateStaff.CreateNoProjectTracking(organisationId, created =>
                    {
                        created.StageId = resource.StageId;
                        created.OfficeId = project.OfficeId;
                        created.RateId = resource.RateId;
                        created.RateVariationId = rateVariation.Id;
                        created.BudgetUnits = Math.Round(resource.Hours, 2);
                        created.BudgetAmount = Math.Round(resource.Hours, 2) * rateVariation.Value;
                        created.Total = created.BudgetAmount;
                    });

                    syncronisedBudgetLines += newLine.Total;
                }
            }

            // Remove budget lines which are no longer part if the resource estimate
            foreach (var deleteLine in currentBudget.Where(b => b.Rate.TypeId == (long)WellKnownConstants.RateType.DirectResource && !updatedList.Contains(b.Id)).ToList())
            {
                unitOfWork.TaskRateStaff.Delete(organisationId, deleteLine.Id);
            }

            // Where expenses are less than zero - apply contingency - Validation which stops confusion.
            if (syncronisedBudgetLines < 0)
            {
                // Bypass operation - as this was not has been recalculated (meaning stale lines may exist).
                // Caculate an error state "budget line" - where fixed amounts <(which are coded as negative in the resource estimate budget lines) > apply the right value (zero)

                var resultContingencyLine = syncronisedBudgetLines - fixedIncosts;

                // With target and revenue both passed as zero, ApplyBudgetContingency creates or
                // updates a contingency line worth zero minus the negative result. Example: a
                // total of -300 with no fixed contingency gives a contingency of 300, and the
                // method then reports zero.
                ApplyBudgetContingency(organisationId, project, stage, 0, rateDate, 0, resultContingencyLine);

                syncronisedBudgetLines = 0;
            }

            return syncronisedBudgetLines;
        }

        /// <summary>
        /// Reprices the stage's budget lines whose matching rate variation at rateDate differs from
        /// the one they reference, keeping every line's Total. Markup lines derive their amount
        /// from the total and the new markup. Hourly lines derive their units from the total and
        /// the new value, with the amount left as it was. Unit-rate lines only take the new
        /// variation id. Fixed contingency lines are skipped. Saves and returns the stage's lines.
        /// </summary>
        private List<TaskRateStaff> UpdateBudgetWithNewRateVariation(long organisationId, Project project, Stage stage, List<ResourcingConfiguration> resourcingConfig, DateTime stageStartDate, DateTime stageEndDate, DateTime rateDate)
        {
            // use configuration of the requested date, scoped to the organisation (don't use cache): Primary rate may be different by OFFICE
            ReadOrganisationRateVariation(organisationId, resourcingConfig.Select(rc => rc.PrimaryRateId).ToList());

            stage.TaskRateStaffs.ToList().ForEach(budgetLine =>
            {
                if (budgetLine.Rate.TypeId != (long)WellKnownConstants.RateType.FixedContingency)
                {
                    var rateVariation = GetRateVariation(organisationId, budgetLine.RateId, project, stage, rateDate);

                    decimal newBudgetAmount = budgetLine.BudgetAmount;
                    decimal newBudgetUnits = budgetLine.BudgetUnits;

                    if (rateVariation.Id != budgetLine.RateVariationId)
                    {
                        // Calculate a new amount from the change - all calcs are on markups below
                        if (budgetLine.Rate.IsMarkup)
                        {
                            // Example: a total of 1,320 under a new markup of 20 gives an amount
                            // of 1,320 / 1.2 = 1,100.
                            newBudgetAmount = Math.Round((budgetLine.Total / (1 + rateVariation.Markup * 0.01M)), 2);
                        }
                        else
                        {
                            // Unit-rate lines keep their total, amount and units; only the
                            // variation changes on this path.
                            if (budgetLine.Rate.TypeId == (long)WellKnownConstants.RateType.DisbursementOrUnitRate)
                            {
                                // the total remains the same, however, the rate variation changes
                            }
                            else // is hourly unit of calc
                            {
                                // Example: a total of 6,000 at a new variation value of 120 gives
                                // 50 units.
                                newBudgetUnits = Math.Round((budgetLine.Total / rateVariation.Value), 2);
                                newBudgetAmount = budgetLine.BudgetAmount;
                            }
                        }

                        unitOfWork.TaskRateStaff.Update(organisationId, budgetLine.Id, updatedBudgetLine =>
                        {
                            updatedBudgetLine.RateVariationId = rateVariation.Id;
                            updatedBudgetLine.BudgetAmount = newBudgetAmount;
                            updatedBudgetLine.BudgetUnits = newBudgetUnits;
                        });
                    }
                }
            });

            unitOfWork.SaveChanges();
            return stage.TaskRateStaffs.ToList();
        }

        /// <summary>
        /// Deletes every estimate of the stage through the repository; the caller saves.
        /// </summary>
        private void RemoveStageResourcing(long organisationId, long stageId)
        {
            foreach (var eachResource in unitOfWork.ResourcingEstimates.GetByStageId(organisationId, stageId).ToList())
            {
                unitOfWork.ResourcingEstimates.Delete(organisationId, eachResource.Id);
            }
        }

        /// <summary>
        /// Deletes every budget line of the stage through the repository; the caller saves.
        /// </summary>
        private void RemoveStageBudgetLines(long organisationId, long stageId)
        {
            foreach (var eachResource in unitOfWork.TaskRateStaff.GetByStageId(organisationId, stageId).ToList())
            {
                unitOfWork.TaskRateStaff.Delete(organisationId, eachResource.Id);
            }
        }
        #endregion

        public List<ResourcingEstimate> GetLeaveResourcingEstimates(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            return unitOfWork.ResourcingEstimates.GetLeaveResourcingEstimate(organisationId, startDate, endDate, staffIds);
        }

        public List<ResourcingSummary> GetLeaveSummary(long organisationId, DateTime startDate, DateTime endDate, List<long> staffIds)
        {
            return unitOfWork.ResourcingEstimates.GetLeaveSummary(organisationId, startDate, endDate, staffIds);
        }

        /// <summary>
        /// Creates an estimate for a given span, rate and optional staff member inside an existing
        /// summary, then saves and returns it. Hours are the hours per day, the staff member's own
        /// when staffId is set, times the span's working days times the utilisation fraction,
        /// rounded to four places. Unassigned rows get zero StaffPercent and StaffHoursPerDay.
        /// Example: utilisation 40 for staff at 7.5 hours per day over 10 working days gives 30
        /// hours, StaffPercent 0.4 and 3 staff hours per day.
        /// </summary>
        public ResourcingEstimate CreateResourcingEstimate(long organisationId, long stageId, DateTime startDate, DateTime endDate, long stageResourcingSummaryId, long rateId, long? staffId, decimal utilisation)
        {
            var stage = unitOfWork.Stages.GetById(organisationId, stageId);
            // Loaded only to pass its Id, which is organisationId itself.
            var organisation = unitOfWork.Organisations.GetById(organisationId);
            var expandedUtilisation = utilisation / 100;
            var hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId: organisation.Id, rateId: rateId, staffId: staffId);
            var numberOfWorkingDays = startDate.BusinessDaysUntil(endDate);
            var maxHoursAvailable = hoursPerDay * numberOfWorkingDays;

            if (stage.ResourcingEstimates == null)
            {
                stage.ResourcingEstimates = new List<ResourcingEstimate>();
            }

            var estimate = new ResourcingEstimate
            {
                OrganisationId = organisationId,
                StageId = stage.Id,
                StartDate = startDate,
                EndDate = endDate,
                RateId = rateId,
                ProjectId = stage.ProjectId,
                Percent = expandedUtilisation,
                Hours = Math.Round(maxHoursAvailable * expandedUtilisation, 4),
                StaffId = staffId,
                StaffPercent = staffId == null ? 0 : expandedUtilisation,
                StaffHoursPerDay = staffId == null ? 0 : Math.Round(hoursPerDay * expandedUtilisation, 4),
                StageResourcingSummaryId = stageResourcingSummaryId
            };

            stage.ResourcingEstimates.Add(estimate);
            SaveChanges();
            return estimate;
        }

        public List<StageResourceSummaryDTO> GetStageResourcingSummariesWithDetails(long organisationId, long stageId, bool includeResouringEstimatates)
        {
            return unitOfWork.StageResourcingSummaries.GetByStageId(organisationId, stageId, includeResouringEstimatates);
        }

        public StageResourcingSummary GetStageResourcingSummaryById(long organisationId, long stageId)
        {
            return unitOfWork.StageResourcingSummaries.GetById(organisationId, stageId);
        }

        /// <summary>
        /// Creates a stored summary that mirrors an estimate's project, stage, rate, staff, hours
        /// and Percent; StaffPercent is not copied. The summary is not linked to the estimate here,
        /// so callers set StageResourcingSummary themselves.
        /// </summary>
        private StageResourcingSummary CreateStageResourcingSummaryFromResourcingEstimate(long organisationId, ResourcingEstimate estimate)
        {
            return unitOfWork.StageResourcingSummaries.Create(organisationId, created =>
            {
                created.ProjectId = estimate.ProjectId;
                created.StageId = estimate.StageId;
                created.RateId = estimate.RateId;
                created.StaffId = estimate.StaffId;
                created.AllocatedHours = estimate.Hours;
                created.PercentUtilisation = estimate.Percent;
            });
        }

        public int GetResourcingEstimateCountByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId)
        {
            return unitOfWork.ResourcingEstimates.GetCountByStageResourcingSummaryId(organisationId, stageResourcingSummaryId);
        }

        public List<ResourcingEstimate> GetByStageResourcingSummaryId(long organisationId, long stageResourcingSummaryId)
        {
            return unitOfWork.ResourcingEstimates.GetByStageResourcingSummaryId(organisationId, stageResourcingSummaryId);
        }

        /// <summary>
        /// Assigns a staff member to a role's estimates. With isSplit, only a summary with exactly
        /// one estimate is handled: SplitUpResourcingEstimate cuts out the piece at splitId with
        /// percentToAssign, and only that piece is allocated. Without isSplit every estimate is
        /// allocated. Estimates whose StaffPercent ends above 1 are then cut into 100% pieces, and
        /// pieces at the same position across all estimates share one new summary. Saves once at
        /// the end.
        /// </summary>
        public void AssignStaffToResourcingEstimates(long organisationId, long stageResourceSummaryId, long staffId, bool isSplit, decimal percentToAssign, int splitId)
        {
            // 1 stands for 100% utilisation throughout, since percentages are stored as fractions.
            var oneInt = 1;
            var resourcingEstimates = unitOfWork.ResourcingEstimates.GetByStageResourcingSummaryId(organisationId, stageResourceSummaryId).ToList();
            Dictionary<long, List<ResourcingEstimate>> splitResources = new Dictionary<long, List<ResourcingEstimate>>();

            if (isSplit)
            {
                ResourcingEstimate resourcingEstimate = resourcingEstimates.FirstOrDefault();

                if (resourcingEstimates.Count == 1 && resourcingEstimate != null)
                {
                    List<ValidationResult<ResourcingEstimate>> messages = new List<ValidationResult<ResourcingEstimate>>();
                    var splitOffResourceEstimate = SplitUpResourcingEstimate(organisationId, resourcingEstimate.Id, splitId, percentToAssign, resourcingEstimate.StartDate.Value, resourcingEstimate.EndDate.Value, messages);

                    if (splitOffResourceEstimate != null) // allocate to splits
                        Allocate(organisationId, splitOffResourceEstimate, staffId, splitOffResourceEstimate.Hours);

                    // A failed split gives null, which is skipped here.
                    if (splitOffResourceEstimate != null && splitOffResourceEstimate.StaffPercent > oneInt)
                        SplitStaffResourceOverOneHundred(organisationId, splitOffResourceEstimate, splitResources); // must split
                }
            }
            else
            {
                foreach (var eachResourcingEstimate in resourcingEstimates)
                {
                    Allocate(organisationId, eachResourcingEstimate, staffId, eachResourcingEstimate.Hours);
                }

                // The check reads the estimates after Allocate has run on each of them.
                if (resourcingEstimates.Any(re => (re.StaffPercent > oneInt)))
                {
                    foreach (ResourcingEstimate resource in resourcingEstimates.Where(re => (re.StaffPercent > oneInt)).ToList())
                    {
                        SplitStaffResourceOverOneHundred(organisationId, resource, splitResources);
                    }
                }
            }

            // Handle straddling weeks
            foreach (var eachSplitList in splitResources)
            {
                // Example: two estimates at 2.3 each leave two pieces at position 1 and two at
                // position 2, so two summaries are created, each shared by two pieces and seeded
                // from the first piece of its list.
                StageResourcingSummary newSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, eachSplitList.Value.FirstOrDefault());

                foreach (ResourcingEstimate newRequest in eachSplitList.Value)
                    newRequest.StageResourcingSummary = newSummary;
            }

            SaveChanges();
        }

        /// <summary>
        /// Cuts a staffed estimate into full 100% pieces until its StaffPercent is 1 or less. Each
        /// pass moves the current hours, Percent and StaffHoursPerDay divided by the current
        /// StaffPercent into a new stored copy at StaffPercent 1 and subtracts them from the
        /// estimate. Example: StaffPercent 2.5 with 50 hours gives a piece of 50 / 2.5 = 20 hours,
        /// then another 20 from 30 hours at 1.5, leaving 10 hours at 0.5. Pieces are filed in
        /// splitResources under their position, starting at 1.
        /// </summary>
        private void SplitStaffResourceOverOneHundred(long organisationId, ResourcingEstimate resource, Dictionary<long, List<ResourcingEstimate>> splitResources)
        {
            var oneInt = 1;
            var i = 1;
            var remainingPercent = resource.StaffPercent;

            // Consume full troughs 
            while (remainingPercent > oneInt)
            {
                var splitOff = unitOfWork.ResourcingEstimates.Create(organisationId, created => { });
                resource.CopyPropertiesTo(splitOff);
                // The copy is detached from the estimate's summary so the caller can give it the
                // summary of its position.
                splitOff.StageResourcingSummaryId = null; // offload for future assignment
                splitOff.StaffPercent = oneInt;
                splitOff.Hours = resource.Hours / resource.StaffPercent.Value;
                splitOff.Percent = resource.Percent / resource.StaffPercent.Value;
                splitOff.StaffHoursPerDay = resource.StaffHoursPerDay / resource.StaffPercent.Value;
                resource.Hours -= splitOff.Hours;
                resource.Percent -= splitOff.Percent;
                resource.StaffHoursPerDay -= splitOff.StaffHoursPerDay;

                if (splitResources.ContainsKey(i))
                    splitResources[i].Add(splitOff);
                else
                    splitResources.Add(i, new List<ResourcingEstimate>() { splitOff });


                remainingPercent--;
                // Lowered by one each pass so the next division uses the remaining share;
                // remainingPercent follows it in step.
                resource.StaffPercent--; // reduce the trough remainder

                i++;
            }

            // At this point the Staff Percent is below one
        }

        /// <summary>
        /// Cuts an estimate into as many pieces as its utilisation rounded up, where utilisation is
        /// StaffPercent for staffed rows and Percent otherwise. The piece at splitId gets
        /// percentToSplitOff percent and the requested dates, and every other piece takes up to 1
        /// of what is left. The first piece reuses the estimate and the rest are copies with their
        /// own summaries. Hours are not recalculated, so copies keep the same hours. Each pass
        /// saves. Returns the piece at splitId, or null when splitId is above the number of pieces.
        /// </summary>
        public ResourcingEstimate SplitUpResourcingEstimate(long organisationId, long resourcingEstimateId, int splitId, decimal percentToSplitOff, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages)
        {
            unitOfWork.SuppressAPITasks = true;

            if (splitId <= 0)
                throw new ArgumentOutOfRangeException("splitId parameter is not valid.");

            if (percentToSplitOff <= 0)
                throw new ArgumentOutOfRangeException("percentToSplitOff parameter is not valid. Must be greater than 0");

            var localMessages = new List<ValidationResult<ResourcingEstimate>>();
            ResourcingEstimate originalEstimate = unitOfWork.ResourcingEstimates.GetById(organisationId, resourcingEstimateId);
            ResourcingEstimate clonedOriginalEstimate = new ResourcingEstimate();
            originalEstimate.CopyPropertiesTo(clonedOriginalEstimate);
            Stage parentStage = originalEstimate.Stage;

            var originalFormEstimate = originalEstimate.StaffId.HasValue && originalEstimate.StaffId.Value > 0 ? originalEstimate.StaffPercent.Value : originalEstimate.Percent;
            var percentageSplits = Math.Ceiling(originalFormEstimate);

            // Example: StaffPercent 2.5, splitId 3 and 40 percent give three pieces; the residual
            // is 0.4 - (2.5 - 2) = -0.1, so 2.4 is shared out as 1, 1 and 0.4. With splitId 1 and
            // 60 percent the residual is 0.6 - 1 = -0.4, giving 0.6, 1 and 0.5. At 100 or more no
            // adjustment is made.
            if (percentToSplitOff < 100)
            {
                var residual = 0M;

                if (percentageSplits == splitId)
                    residual = ((percentToSplitOff / 100) - (originalFormEstimate - (percentageSplits - 1)));
                else
                    residual = ((percentToSplitOff / 100) - 1);

                originalFormEstimate += residual;
            }

            ResourcingEstimate splitOffResourceEstimate = null;

            for (int i = 1; i <= percentageSplits; i++)
            {
                ResourcingEstimate estimate = null;

                if ((i) == 1)
                {
                    estimate = originalEstimate;
                }
                else
                {
                    estimate = unitOfWork.ResourcingEstimates.Create(organisationId, created => { });
                    clonedOriginalEstimate.CopyPropertiesTo(estimate);
                    var newSummary = CreateStageResourcingSummaryFromResourcingEstimate(organisationId, estimate);
                    estimate.StageResourcingSummary = newSummary;
                    parentStage.ResourcingEstimates.Add(estimate);
                }

                var nextPercentage = originalFormEstimate <= 1 ? originalFormEstimate : 1;

                if (i == splitId)
                {
                    nextPercentage = percentToSplitOff / 100;
                    // UpdateResourcingEstimateDates may refuse the dates and restore them; its
                    // messages are collected and passed on after the loop.
                    UpdateResourcingEstimateDates(estimate, startDate, endDate, localMessages);
                    splitOffResourceEstimate = estimate;
                }

                estimate.Percent = nextPercentage;
                if (estimate.StaffId != null)
                    estimate.StaffPercent = nextPercentage;

                originalFormEstimate -= nextPercentage;

                // Suppression is switched off before the first save of the loop, so every save
                // here runs without it.
                unitOfWork.SuppressAPITasks = false;
                SaveChanges();
            }

            messages.AddRange(localMessages);
            return splitOffResourceEstimate;
        }

        /// <summary>
        /// Loads the estimate by id and hands it to the overload below.
        /// </summary>
        public ResourcingEstimate UpdateResourcingEstimateDates(long organisationId, long Id, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages)
        {
            ResourcingEstimate estimate = GetById(organisationId, Id);
            return UpdateResourcingEstimateDates(estimate, startDate, endDate, messages);
        }

        public ResourcingEstimate UpdateResourcingEstimateDates(ResourcingEstimate estimate, DateTime startDate, DateTime endDate, List<ValidationResult<ResourcingEstimate>> messages)
        {
            List<ValidationResult<ResourcingEstimate>> localMessages = new List<ValidationResult<ResourcingEstimate>>();

            if (estimate == null)
                throw new ArgumentException(string.Format(Strings.ResourcingEstimateWithIdNotFound, estimate.Id));

            var currentStartDate = estimate.StartDate;
            var currentEndDate = estimate.EndDate;

            var canBeWeekdaysOnly = !estimate.Stage.IsBudgetAutoGenerated;

            var request = elasticService.BuildRequest(estimate.OrganisationId, estimate.Stage.ProjectId, estimate.Stage.StartDate.Value, estimate.Stage.EndDate.Value, estimate.Stage.StartDate, estimate.Stage.EndDate, canBeWeekdaysOnly);

            estimate.StartDate = startDate;
            estimate.EndDate = endDate;

            // The requested dates are set on the estimate before this call, which receives the
            // estimate, and the returned dates replace them.
            ElasticChildResult childResult = elasticService.CalculateChildDates(request, estimate);

            estimate.StartDate = childResult.NewStartDate;
            estimate.EndDate = childResult.NewEndDate;

            localMessages.AddRange(ValidateResourcingEstimateNotOutsideStage(estimate.OrganisationId, estimate));
            localMessages.AddRange(ValidateResourcingEstimateNotOverlappingSiblings(estimate.OrganisationId, estimate));

            if (localMessages.Any())
            {
                messages.AddRange(localMessages);
                estimate.StartDate = currentStartDate;
                estimate.EndDate = currentEndDate;
            }
            else
            {
                unitOfWork.SaveChanges();
                messages.AddRange(localMessages);
            }

            return estimate;
        }

        /// <summary>
        /// Reports an estimate that does not sit inside its stage: a start before the stage start
        /// or on or after the stage end, or an end after the stage end or on or before the stage
        /// start. The stage is loaded when not attached. Comparisons with a null date are false in
        /// C#, so an estimate or stage without a date raises no message here.
        /// </summary>
        public List<ValidationResult<ResourcingEstimate>> ValidateResourcingEstimateNotOutsideStage(long organisationId, ResourcingEstimate estimate)
        {
            List<ValidationResult<ResourcingEstimate>> errors = new List<ValidationResult<ResourcingEstimate>>();

            if (estimate.Stage == null)
                estimate.Stage = unitOfWork.Stages.GetById(organisationId, estimate.StageId);

            if (estimate.Stage == null)
                errors.Add(new ValidationResult<ResourcingEstimate>(estimate, Strings.ParentStageForItemNotFound));

            if (estimate.StartDate < estimate.Stage.StartDate ||
                estimate.StartDate >= estimate.Stage.EndDate ||
                estimate.EndDate > estimate.Stage.EndDate ||
                estimate.EndDate <= estimate.Stage.StartDate)
            {
                errors.Add(new ValidationResult<ResourcingEstimate>(estimate, Strings.EditDatesAtStageLevelToExtendTimeslot));
            }

            return errors;
        }

        /// <summary>
        /// Reports overlaps with the other estimates of the same stage and summary. One message is
        /// added when the estimate encloses a sibling, and another when its start or end falls
        /// inside a sibling with both ends inclusive, so one conflict can add two identical
        /// messages. Example: a sibling ending on the day this estimate starts counts as
        /// overlapping.
        /// </summary>
        public List<ValidationResult<ResourcingEstimate>> ValidateResourcingEstimateNotOverlappingSiblings(long organisationId, ResourcingEstimate estimate)
        {
            List<ValidationResult<ResourcingEstimate>> errors = new List<ValidationResult<ResourcingEstimate>>();

            if (estimate.Stage == null)
                estimate.Stage = unitOfWork.Stages.GetById(organisationId, estimate.StageId);

            if (estimate.Stage == null)
                errors.Add(new ValidationResult<ResourcingEstimate>(estimate, Strings.ParentStageForItemNotFound));

            // Estimates with no summary id are compared with each other too, since two null ids
            // count as equal.
            IEnumerable<ResourcingEstimate> existingParts = estimate.Stage.ResourcingEstimates.Where(e => e.Id != estimate.Id && e.StageResourcingSummaryId == estimate.StageResourcingSummaryId);

            // Prevent bookings that enclose existing bookings
            if (existingParts.Any(e => estimate.StartDate <= e.StartDate && estimate.EndDate >= e.EndDate))
            {
                errors.Add(new ValidationResult<ResourcingEstimate>(estimate, Strings.ResourceCannotHaveOverlappingTimeslots));
            }

            if (existingParts.Any(e =>
                (estimate.StartDate >= e.StartDate &&
                estimate.StartDate <= e.EndDate) ||
                (estimate.EndDate >= e.StartDate &&
                estimate.EndDate <= e.EndDate)))
            {
                errors.Add(new ValidationResult<ResourcingEstimate>(estimate, Strings.ResourceCannotHaveOverlappingTimeslots));
            }

            return errors;
        }

        /// <summary>
        /// Updates the stored estimate with the IsCustom, Percent, Staff Id, Staff Percent and date properties of the source and saves it. If validation fails the changes are rolled back and the validation messages are added to messages.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="source"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public ResourcingEstimateByRate UpdateResourceEstimate(long organisationId, ResourcingEstimate source, List<ValidationResult<ResourcingEstimate>> messages)
        {
            List<ValidationResult<ResourcingEstimate>> localMessages = new List<ValidationResult<ResourcingEstimate>>();
            ResourcingEstimate target = GetById(organisationId, source.Id); // Get the records from the database 

            if (target == null)
            {
                // The not-found message carries no entity and the requested id as text, and null
                // is returned.
                localMessages.Add(new ValidationResult<ResourcingEstimate>(null, string.Format(Strings.ResourcingEstimateWithIdNotFound, source.Id), source.Id.ToString()));
                messages.AddRange(localMessages);
                return null;
            }

            // The copy keeps the stored values so they can be put back if validation fails.
            ResourcingEstimate clone = target.CopyToNew();
            target.IsCustom = source.IsCustom;
            target.Percent = source.Percent;
            target.StaffId = source.StaffId;
            target.StaffPercent = source.StaffPercent;

            // UpdateResourcingEstimateDates saves the unit of work when its own checks pass, which
            // also writes the IsCustom, Percent and staff values set above before the checks below
            // run. Those checks then repeat on the result. Hours are not recalculated.
            UpdateResourcingEstimateDates(target, source.StartDate.Value, source.EndDate.Value, messages);
            localMessages.AddRange(ValidateResourcingEstimateNotOutsideStage(organisationId, target));
            localMessages.AddRange(ValidateResourcingEstimateNotOverlappingSiblings(organisationId, target));
            // Only messages with IsValid false trigger the restore, and the restore is made in
            // memory only.
            if (localMessages.Any(m => m.IsValid == false))
            {
                messages.AddRange(localMessages);
                target.StartDate = clone.StartDate;
                target.EndDate = clone.EndDate;
                target.IsCustom = clone.IsCustom;
                target.Percent = clone.Percent;
                target.StaffId = clone.StaffId;
                target.StaffPercent = clone.StaffPercent;

            }

            else
                unitOfWork.SaveChanges();

            // The result is built even when the change was rolled back, so it reflects the
            // restored values. RateValue is the value of the rate's base variation: every scope id
            // zero, not deleted, latest End first.
            return new ResourcingEstimateByRate()
            {
                ResourcingEstimateLineId = target.Id,
                StageResourcingSummaryId = target.StageResourcingSummaryId.GetValueOrDefault(),
                RateId = target.RateId,
                RateName = target.Rate.Name,
                Percent = target.Percent,
                Hours = target.Hours,
                IsCustom = target.IsCustom,
                RateValue = target.Rate.Variations.Where(var => var.ProjectId == 0 && var.StageId == 0 && var.ContactId == 0 && var.DisciplineId == 0 && var.CostCenterId == 0 && var.RateGroupId == 0 && var.StaffId == 0 && var.IsDeleted == false).OrderByDescending(var => var.End).FirstOrDefault().Value,
                StaffId = target.StaffId,
                StaffName = target.Staff != null ? target.Staff.Name : string.Empty,
                StaffEmail = target.Staff != null ? target.Staff.Email : string.Empty,
                StaffPercent = target.StaffPercent,
                StartDate = target.StartDate,
                EndDate = target.EndDate
            };
        }

        /// <summary>
        /// Builds the weekly view of a stage's resourcing. Utilisation is StaffPercent for staffed
        /// rows with a non-negative value and Percent otherwise. Each weekly row from the
        /// repository is cut into pieces of 100% utilisation plus a partial last piece, and rows at
        /// zero become an empty pill with no hours. Pieces are then merged per year, week, summary,
        /// split flag and split id. Missing weeks are filled with empty pills, and each row gets
        /// its maximum hours for the week.
        /// </summary>
        public List<ResourcingEstimateWeeklyData> GetStageResourceSummaryWeeklyHoursByStageId(long organisationId, long stageId)
        {
            List<ResourcingEstimateWeeklyData> results = unitOfWork.ResourcingEstimates.GetResourcingEstimateWeeklyHoursByStageId(organisationId, stageId);

            var groupedHours = new List<ResourcingEstimateWeeklyData>();

            if (results.Count > 0)
            {
                foreach (var eachResult in results)
                {
                    var percentage = eachResult.StaffId > 0 && eachResult.StaffPercent >= 0 ? eachResult.StaffPercent : eachResult.Percent;

                    var orignalPercentage = percentage;
                    var numberOfWorkingDays = eachResult.StartDate.BusinessDaysUntil(eachResult.EndDate);

                    if (percentage == 0) // No resource assigned
                    {
                        var emptyPill = eachResult.CopyToNew();
                        emptyPill.Hours = 0;
                        groupedHours.Add(emptyPill);
                    }
                    else
                    {
                        var counter = 1;

                        // Rows above 1.05 are marked as split; up to 1.05 they stay a single
                        // piece, so small overshoots are not broken up.
                        var isStraddlingWeeks = percentage > 1.05M ? true : false;

                        // Values above 100 are capped, which bounds the loop below to at most 100
                        // pieces.
                        if (percentage > 100M)
                            percentage = 100M;

                        while (percentage > 0) // based upon rounding errors - stop splitting at 5%
                        {
                            // Example: 2.3 gives full pieces at 1 and 1 and a last piece at 0.3;
                            // 2.04 gives a full piece at 1 and a last piece at 1.04, and the
                            // remaining 0.04 is dropped here; 1.03 stays one piece at 1.03.
                            if (orignalPercentage > 1 && percentage < 0.05M)
                                break;

                            bool isMax = false;

                            if (percentage <= 1.05M)
                                isMax = true;

                            // Clone the object - we have already worked out the record count - which determines the load distribution
                            var splitResourcingEstimate = eachResult.CopyToNew();
                            splitResourcingEstimate.SplitId = counter;
                            splitResourcingEstimate.IsSplit = isStraddlingWeeks;
                            splitResourcingEstimate.Percent = 1.0M;

                            if (isMax == false)
                            {
                                // A full piece gets the row's hours at 100%: hours per working day
                                // times DetailCount divided by Percent. Zero working days make
                                // this division throw.
                                splitResourcingEstimate.Hours = (eachResult.Hours / numberOfWorkingDays) * eachResult.DetailCount / eachResult.Percent;

                                if (eachResult.StaffId > 0)
                                    splitResourcingEstimate.StaffHours = eachResult.StaffHours / eachResult.StaffPercent;
                            }
                            else
                            {
                                // The last piece takes the same 100% hours scaled by what is left,
                                // and its Percent is that remainder.
                                splitResourcingEstimate.Hours = (eachResult.Hours / numberOfWorkingDays) * eachResult.DetailCount / eachResult.Percent * percentage;

                                if (eachResult.StaffId > 0)
                                    splitResourcingEstimate.StaffHours = eachResult.StaffHours / eachResult.StaffPercent * percentage;

                                splitResourcingEstimate.Percent = percentage;
                            }

                            groupedHours.Add(splitResourcingEstimate);

                            percentage -= 1.0M;
                            counter++;
                        }
                    }
                }

                // The records connected to more than one week are reduced into two records. One per calendar date
                groupedHours = groupedHours.
                    GroupBy(eachResult => new { eachResult.Year, eachResult.WeekNo, eachResult.StageResourcingSummaryId, eachResult.IsSplit, eachResult.SplitId }).
               Select(eachGroup => new ResourcingEstimateWeeklyData
               {
                   StageResourcingSummaryId = eachGroup.Key.StageResourcingSummaryId,
                   Year = eachGroup.Key.Year,
                   WeekNo = eachGroup.Key.WeekNo,
                   Hours = eachGroup.Sum(line => line.Hours),
                   StaffHours = eachGroup.Sum(line => line.StaffHours),
                   DetailCount = eachGroup.Count(),
                   StartDate = eachGroup.Key.Year.FirstDateOfWeekISO8601(eachGroup.Key.WeekNo),
                   EndDate = eachGroup.Key.Year.FirstDateOfWeekISO8601(eachGroup.Key.WeekNo).AddDays(6),
                   RateId = eachGroup.Max(line => line.RateId),
                   StaffId = eachGroup.Max(line => line.StaffId),
                   ResourceEstimateIds = eachGroup.Select(p => p.ResourcingEstimateId).ToList(),
                   SplitId = eachGroup.Key.SplitId,
                   IsSplit = eachGroup.Key.IsSplit,
                   Percent = eachGroup.Max(line => line.Percent),
                   StageStartDate = eachGroup.Max(line => line.StageStartDate),
                   StageEndDate = eachGroup.Max(line => line.StageEndDate)
               }).
               ToList();
            }

            // Empty pills are added before the maximum hours are set, so they receive a maximum
            // too.
            PopulateEmptyPills(organisationId, stageId, groupedHours);
            PopulateMaxStaffHoursPerWeek(organisationId, groupedHours);

            return groupedHours;
        }

        /// <summary>
        /// Sets MaxStaffHoursForWeek on each weekly row. The stage span is clipped to the ISO week
        /// and its working days are counted, then multiplied by today's hours per day for the rate,
        /// or for the staff member when one is set. A StaffId of 0 is treated as unassigned.
        /// Example: 8 hours per day over 3 working days in the clipped week give 24.
        /// </summary>
        private void PopulateMaxStaffHoursPerWeek(long organisationId, List<ResourcingEstimateWeeklyData> weeklyDataList)
        {
            foreach (var eachWeeklyData in weeklyDataList)
            {
                //Goal should be no staff in the org at any time are allowed accept a working day more than 100% doing something

                //First identify the first and last day of the week
                var startDate = eachWeeklyData.StageStartDate;
                var endDate = eachWeeklyData.StageEndDate;
                var firstDayOfWeek = eachWeeklyData.Year.FirstDateOfWeekISO8601(eachWeeklyData.WeekNo);
                var lastDayOfWeek = eachWeeklyData.Year.FirstDateOfWeekISO8601(eachWeeklyData.WeekNo).AddDays(6);
                var calculationDateStart = startDate > firstDayOfWeek ? startDate : firstDayOfWeek;
                var calculationDateEnd = endDate < lastDayOfWeek ? endDate : lastDayOfWeek;

                //Then calculate the working days of the stage in week
                var workingDaysInWeek = calculationDateStart.BusinessDaysUntil(calculationDateEnd);

                //Special case where the start date is sunday and the end date is Saturday
                if (workingDaysInWeek == 1)
                {
                    // A count of one is reset to zero when both ends of the clipped span fall on a
                    // Saturday or Sunday.
                    if (calculationDateStart.DayOfWeek == DayOfWeek.Saturday || calculationDateStart.DayOfWeek == DayOfWeek.Sunday)
                        if (calculationDateEnd.DayOfWeek == DayOfWeek.Saturday || calculationDateEnd.DayOfWeek == DayOfWeek.Sunday)
                            workingDaysInWeek = 0;
                }

                //If working day per week = 0 then identify whether IsEmpty or Not
                if (workingDaysInWeek == 0)
                {
                    // Rows with no working days in the week are marked as not empty.
                    eachWeeklyData.IsEmpty = false;
                }

                long? staffId = eachWeeklyData.StaffId != 0 ? eachWeeklyData.StaffId : (long?)null;

                decimal maxStaffHoursForWeek = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, eachWeeklyData.RateId, staffId) * workingDaysInWeek;
                eachWeeklyData.MaxStaffHoursForWeek = maxStaffHoursForWeek;
            }
        }

        /// <summary>
        /// For each summary in the list, adds an empty pill for every week of the stage that the
        /// summary has no row for. Rate and staff come from that summary's first row, while IsSplit
        /// and SplitId come from the first row of the whole list. Summaries with no rows at all get
        /// nothing, and the stage needs both dates.
        /// </summary>
        private void PopulateEmptyPills(long organisationId, long stageId, List<ResourcingEstimateWeeklyData> weeklyDataList)
        {
            var stage = unitOfWork.Stages.GetByIdNoIncludes(organisationId, stageId);

            var stageStartDate = stage.StartDate.Value;
            var stageEndDate = stage.EndDate.Value;

            List<ResourceWeek> listOfStageWeeks = unitOfWork.ResourcingEstimates.GetWeekNumbersForPeriod(stageStartDate, stageEndDate);

            foreach (long stageSummaryId in weeklyDataList.Select(x => x.StageResourcingSummaryId).Distinct().ToList())
            {
                // The filter is deferred and runs again on each Any below, so pills added in this
                // loop count as present.
                IEnumerable<ResourcingEstimateWeeklyData> rsWeeklyOfSummaryId = weeklyDataList.Where(x => x.StageResourcingSummaryId == stageSummaryId);

                ResourcingEstimateWeeklyData retainedData = rsWeeklyOfSummaryId.FirstOrDefault();

                ResourcingEstimateWeeklyData retainedDataAll = weeklyDataList.FirstOrDefault();

                foreach (ResourceWeek week in listOfStageWeeks)
                {
                    if (!rsWeeklyOfSummaryId.Any(x => x.Year == week.Year && x.WeekNo == week.WeekNo))
                    {
                        ResourcingEstimateWeeklyData newData = new ResourcingEstimateWeeklyData();

                        newData.IsEmpty = true;
                        newData.RateId = retainedData.RateId;
                        newData.StaffId = retainedData.StaffId;
                        newData.StageResourcingSummaryId = stageSummaryId;
                        newData.Year = week.Year;
                        newData.WeekNo = week.WeekNo;
                        newData.StartDate = week.StartDate;
                        newData.EndDate = week.EndDate;
                        newData.IsSplit = retainedDataAll.IsSplit;
                        newData.SplitId = retainedDataAll.SplitId;
                        newData.StageStartDate = stageStartDate;
                        newData.StageEndDate = stageEndDate;

                        weeklyDataList.Add(newData);
                    }
                }
            }
        }

        /// <summary>
        /// Sets one ISO week's hours for a role and reshapes its estimates around that week. A
        /// split request first cuts out the piece at splitId and works on that piece alone. A
        /// single estimate inside the week gets a new percentage; one reaching outside is cut so
        /// the week gets its own piece. With several estimates, the one inside the week is
        /// stretched to the whole week, or a new week piece is made, and the others are deleted or
        /// trimmed. Only StaffPercent or Percent change, never Hours. Returns the week's piece.
        /// </summary>
        public ResourcingEstimate UpdateWeeklyHours(long organisationId, int weekNo, int year, decimal originalHours, decimal newHours, List<long> resourcingEstimateIds, bool isSplit, int splitId, decimal splitPercent)
        {
            List<ResourcingEstimate> updatedEstimates;
            ResourcingEstimate finalState;

            if (isSplit == true)
            {
                // A split acts on exactly one estimate.
                if (resourcingEstimateIds.Count() > 1)
                    throw new ValidationException("More than 1 resource estimate passed to split routine.");

                var resourcingEstimateId = resourcingEstimateIds.FirstOrDefault();
                var existingResource = unitOfWork.ResourcingEstimates.GetByIdNoInclude(organisationId, resourcingEstimateId);
                List<ValidationResult<ResourcingEstimate>> messages = new List<ValidationResult<ResourcingEstimate>>();
                var splitOffResourceEstimate = SplitUpResourcingEstimate(organisationId, resourcingEstimateId, splitId, splitPercent, existingResource.StartDate.Value, existingResource.EndDate.Value, messages);
                resourcingEstimateIds.Clear();
                resourcingEstimateIds.Add(splitOffResourceEstimate.Id); // This is so that the later code is applied correctly - the desired record is updated correctly
            }

            updatedEstimates = unitOfWork.ResourcingEstimates.GetByMultipleIds(organisationId, resourcingEstimateIds).ToList();
            var weekStartDate = year.FirstDateOfWeekISO8601(weekNo);
            var weekEndDate = weekStartDate.LastDayOfWeek();
            finalState = null; // Used for indexing in UI

            if (updatedEstimates.Count > 0)
            {
                var firstEstimate = updatedEstimates.FirstOrDefault();

                // Hours per day are taken at the week start for the first estimate's rate and
                // staff and used for every piece.
                decimal hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDay(organisationId, firstEstimate.RateId, firstEstimate.StaffId, weekStartDate);

                if (updatedEstimates.Count() == 1)
                {
                    var soleEstimate = updatedEstimates.FirstOrDefault();

                    // Check for status (at month edge) = whole pill is contained
                    if (soleEstimate.StartDate.Value >= weekStartDate && soleEstimate.EndDate.Value <= weekEndDate)
                    {
                        var numberOfWorkingDays = soleEstimate.StartDate.Value.BusinessDaysUntil(soleEstimate.EndDate.Value);
                        decimal maxHoursAvailable = hoursPerDay * numberOfWorkingDays;

                        // Example: 20 new hours at 8 hours per day over 5 working days give 20 /
                        // 40 = 0.5, stored as StaffPercent for a staffed row or as Percent
                        // otherwise.
                        if (soleEstimate.StaffId != null)
                            soleEstimate.StaffPercent = newHours / maxHoursAvailable;
                        else
                            soleEstimate.Percent = newHours / maxHoursAvailable;

                        finalState = soleEstimate;
                    }
                    else // Apply a split and new calcs
                    {
                        // Determine how the pill must be split and the straddling week filled accordingly
                        bool startsBefore = soleEstimate.StartDate.Value < weekStartDate;
                        // At least one of the two flags is true here, since an estimate lying
                        // inside the week took the branch above.
                        bool endsAfter = soleEstimate.EndDate.Value > weekEndDate;

                        // Create a straddling pill
                        finalState = SplitResourcingEstimateBasedUponWeek(organisationId, soleEstimate, weekStartDate, weekEndDate, startsBefore, endsAfter, hoursPerDay, newHours, true);
                    }
                }
                else
                {
                    // Check for status (at month edge) = whole pill is contained
                    // Many pills are edited.

                    var matchingWeekPill = updatedEstimates.FirstOrDefault(est => est.StartDate.Value >= weekStartDate && est.EndDate.Value <= weekEndDate);

                    // The matched piece is stretched to the whole week and priced against the
                    // week's working days rather than its own.
                    if (matchingWeekPill != null)
                    {
                        var numberOfWorkingDays = weekStartDate.BusinessDaysUntil(weekEndDate);
                        decimal maxHoursAvailable = hoursPerDay * numberOfWorkingDays;

                        matchingWeekPill.StartDate = weekStartDate;
                        matchingWeekPill.EndDate = weekEndDate;

                        if (matchingWeekPill.StaffId != null)
                            matchingWeekPill.StaffPercent = newHours / maxHoursAvailable;
                        else
                            matchingWeekPill.Percent = newHours / maxHoursAvailable;

                        finalState = matchingWeekPill;
                    }
                    else
                    {
                        // Check for status (at month edge) = whole week is missing - no pills present  
                        var firstEstimateForDefaults = updatedEstimates.FirstOrDefault();
                        // No piece lies inside the week, so a new one is copied from the first
                        // estimate with the week's dates and the new percentage.
                        finalState = CreateNewResourcingEstimateBasedUponExisting(organisationId, firstEstimateForDefaults, weekStartDate, weekEndDate, true, hoursPerDay, newHours);
                    }

                    foreach (var eachEstimate in updatedEstimates)
                    {
                        // We have already handled the updated logic on pills  completely contained in the supported scope (a complete week)
                        if (matchingWeekPill == null || eachEstimate.Id != matchingWeekPill.Id)
                        {
                            // Check for status (at month edge) = whole pill is contained
                            var startsBefore = eachEstimate.StartDate.Value < weekStartDate;
                            var endsAfter = eachEstimate.EndDate.Value > weekEndDate;

                            // Other pieces inside the week are deleted, since the week piece now
                            // carries the hours; pieces reaching outside are trimmed back without
                            // adding another week piece.
                            if (startsBefore == false && endsAfter == false)
                            {
                                unitOfWork.ResourcingEstimates.Delete(organisationId, eachEstimate.Id);
                            }
                            else // Apply a split and new calcs
                            {
                                SplitResourcingEstimateBasedUponWeek(organisationId, eachEstimate, weekStartDate, weekEndDate, startsBefore, endsAfter, hoursPerDay, newHours);
                            }
                        }
                    }
                }

                unitOfWork.SaveChanges();
            }

            return finalState;
        }

        /// <summary>
        /// Creates a stored copy of an estimate with new dates; every property is copied inside the
        /// create callback before the dates are set. With updatePercentage the copy's StaffPercent,
        /// or Percent when it has no staff, becomes newHours over hoursPerDay times the span's
        /// working days, and a zero capacity then makes the division throw. Without it the default
        /// hoursPerDay and newHours are not used.
        /// </summary>
        private ResourcingEstimate CreateNewResourcingEstimateBasedUponExisting(long organisationId, ResourcingEstimate origEstimate, DateTime startDate, DateTime endDate, bool updatePercentage, decimal hoursPerDay = 0M, decimal newHours = 0M)
        {
            var newEstimate = unitOfWork.ResourcingEstimates.Create(organisationId, created =>
            {
                origEstimate.CopyPropertiesTo(created);
                created.StartDate = startDate;
                created.EndDate = endDate;
                var numberOfWorkingDays = startDate.BusinessDaysUntil(endDate);
                decimal maxHoursAvailable = hoursPerDay * numberOfWorkingDays;

                if (updatePercentage == true)
                {
                    if (created.StaffId != null)
                        created.StaffPercent = newHours / maxHoursAvailable;
                    else
                        created.Percent = newHours / maxHoursAvailable;
                }
            });

            return newEstimate;
        }

        /// <summary>
        /// Cuts an estimate around a week. When it spans both sides, it keeps the part before the
        /// week and a copy takes the part after. When it only starts before, it keeps the part
        /// before; when it only ends after, it keeps the part after. With createNewWeekPill a
        /// further copy covers the week part, gets the new percentage and is returned; otherwise
        /// null is returned. An estimate inside the week is left as it is.
        /// </summary>
        private ResourcingEstimate SplitResourcingEstimateBasedUponWeek(long organisationId, ResourcingEstimate estimate, DateTime weekStartDate, DateTime weekEndDate, bool startsBefore, bool endsAfter, decimal hoursPerDay, decimal newHours, bool createNewWeekPill = false)
        {
            ResourcingEstimate finalState = null;

            if (startsBefore && endsAfter)
            {
                // A new record for before point
                var originalEndDate = estimate.EndDate.Value;
                // The estimate is trimmed first, so the copies below start from its new end date
                // before their own dates are set.
                estimate.EndDate = weekStartDate.AddDays(-1);

                // A new record for after point
                var afterDate = CreateNewResourcingEstimateBasedUponExisting(organisationId, estimate, weekEndDate.AddDays(1), originalEndDate, false);

                // A new record for the container week (which is in to middle of the pill)
                if (createNewWeekPill)
                {
                    finalState = CreateNewResourcingEstimateBasedUponExisting(organisationId, estimate, weekStartDate, weekEndDate, true, hoursPerDay, newHours);
                }
            }
            else if (startsBefore && !endsAfter)
            {
                // A new record for before point
                var originalEndDate = estimate.EndDate.Value;

                estimate.EndDate = weekStartDate.AddDays(-1);

                if (createNewWeekPill)
                {
                    //A new record for the container week
                    finalState = CreateNewResourcingEstimateBasedUponExisting(organisationId, estimate, weekStartDate, originalEndDate, true, hoursPerDay, newHours);
                }
            }
            else if (!startsBefore && endsAfter)
            {
                // The existing record continues after the week
                var originalStartDate = estimate.StartDate.Value;

                estimate.StartDate = weekEndDate.AddDays(1);

                //A new record for the container week
                if (createNewWeekPill)
                {
                    // The week piece runs from the estimate's former start, which lies inside the
                    // week, to the week end.
                    finalState = CreateNewResourcingEstimateBasedUponExisting(organisationId, estimate, originalStartDate, weekEndDate, true, hoursPerDay, newHours);
                }
            }

            return finalState;
        }
    }
}
