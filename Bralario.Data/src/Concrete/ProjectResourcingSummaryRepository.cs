using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class ProjectResourcingSummaryRepository : IProjectResourcingSummaryRepository
    {
        #region Local Properties

        /// <summary>
        /// Local DbContext for persistance layer
        /// </summary>
        private IPracticeDbContext db;

        /// <summary>
        /// Local Database Unit of Work
        /// </summary>
        private IDatabaseUnitOfWork unitOfWork;

        #endregion

        #region Constructor

        /// <summary>
        /// Local constructor for instanciating DbContext and Unit of Work
        /// </summary>
        /// <param name="db">DbContext to pass as dependency</param>
        /// <param name="unitOfWork">Data Unit of work to pass as dependency</param>
        public ProjectResourcingSummaryRepository(IPracticeDbContext db, IDatabaseUnitOfWork unitOfWork)
        {
            this.db = db;
            this.unitOfWork = unitOfWork;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Calculates the summary for each applicable staff member/ grade for the project in scope,
        /// works out each of their respective utilisations against the project gantt chart timings
        /// </summary>
        /// <param name="organisationId">Organisation for whom to pull the details for</param>
        /// <param name="projectId">Project from which to pull staff/ rates estimates</param>
        /// <returns></returns>
        public List<ProjectResourcingSummary> CalculateResourcingSummaryForProject(long organisationId, long projectId)
        {
            // Rate-only and staff estimates are summarised separately. Each produces its own kind
            // of summary row.
            List<long> unAllocatedRates = unitOfWork.ResourcingEstimates.GetUnAllocatedRates(organisationId, projectId);
            List<long> allocatedStaff = unitOfWork.ResourcingEstimates.GetAssignedStaff(organisationId, projectId);

            List<ProjectResourcingSummary> filtered = new List<ProjectResourcingSummary>();
            // A null or empty list skips its calculation entirely, and the stored rows are then
            // handled only by the delete step.
            if (unAllocatedRates != null && unAllocatedRates.Count > 0)
            {
                List<ProjectResourcingSummary> unAssigned = CalculateResourcingSummaryForRates(organisationId, projectId, unAllocatedRates);
                filtered.AddRange(unAssigned);
            }

            if (allocatedStaff != null && allocatedStaff.Count > 0)
            {
                List<ProjectResourcingSummary> assigned = CalculateResourcingSummaryForStaff(organisationId, projectId, allocatedStaff);
                filtered.AddRange(assigned);
            }

            //delete all un-allocated rates from the database before returning
            unitOfWork.ProjectResourcingSummaries.DeleteUnallocatedRecords(organisationId, projectId, unAllocatedRates, allocatedStaff);

            return filtered;
        }

        /// <summary>
        /// Calculates the summary for each applicable rate within the project in scope,
        /// works out each of their respective utilisations against the project gantt chart timings
        /// </summary>
        /// <param name="organisationId">Organisation for whom to pull the details for</param>
        /// <param name="projectId">Project from which to pull staff/ rates estimates</param>
        /// <returns></returns>
        public List<ProjectResourcingSummary> CalculateResourcingSummaryForRates(long organisationId, long projectId, List<long> rateIds)
        {
            List<ProjectResourcingSummary> returnResults = new List<ProjectResourcingSummary>();

            Project project = unitOfWork.Projects.GetByIdFast(organisationId, projectId);
            // A project with no start or end date, or one that ends before it starts, yields an
            // empty list and nothing is upserted.
            if (project == null || project.StartDate == null || project.EndDate == null)
            {
                return returnResults;
            }
            if (project.StartDate.Value > project.EndDate.Value)
            {
                return returnResults;
            }

            IList<ProjectResourcingSummary> queryResults = unitOfWork.ProjectResourcingSummaries.GetUnallocated(organisationId, projectId, rateIds);
            
            // A null result from the query is passed back as null, not as an empty list.
            if (queryResults == null)
            {
                return null;
            }

            int estimatedWorkingDays = project.StartDate.Value.BusinessDaysUntil(project.EndDate.Value);
            foreach (ProjectResourcingSummary eachSummaryRow in queryResults)
            {
                // Hours per day are looked up per row. For rate rows the StaffId passed here is
                // null.
                decimal hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, eachSummaryRow.RateId, eachSummaryRow.StaffId);
                decimal hoursAvailable = hoursPerDay * estimatedWorkingDays;

                // When no hours are available (zero hours per day or zero working days),
                // utilisation is reported as 1.0 (100%) rather than dividing by zero. Otherwise
                // the ratio is rounded to 4 places: for example, 8 hours a day over 20 working
                // days gives 160 hours, and 120 allocated hours gives 0.7500.
                eachSummaryRow.PercentUtilisation= (hoursAvailable == 0.0m) ? 1.0M : Math.Round(eachSummaryRow.AllocatedHours / hoursAvailable, 4);

                returnResults.Add(eachSummaryRow);
            }

            // The rows returned come from Upsert, so existing tracked entities replace the freshly
            // built ones where they match.
            return unitOfWork.ProjectResourcingSummaries.Upsert(organisationId, projectId, rateIds, null, returnResults);
        }

        /// <summary>
        /// Calculates the summary for each applicable staff within the project in scope,
        /// works out each of their respective utilisations against the project gantt chart timings
        /// </summary>
        /// <param name="organisationId">Organisation for whom to pull the details for</param>
        /// <param name="projectId">Project from which to pull staff/ rates estimates</param>
        /// <returns></returns>
        public List<ProjectResourcingSummary> CalculateResourcingSummaryForStaff(long organisationId, long projectId, List<long> staffIds)
        {
            List<ProjectResourcingSummary> returnResults = new List<ProjectResourcingSummary>();

            Project project = unitOfWork.Projects.GetByIdFast(organisationId, projectId);

            if (project == null || project.StartDate == null || project.EndDate == null)
            {
                return returnResults;
            }

            // This also skips projects that started more than 7,300 days (365 * 20) before now, so
            // no staff rows are calculated or upserted for them.
            if (project.EndDate.Value < project.StartDate.Value || (DateTime.UtcNow - project.StartDate.Value).Days > 365 * 20)
            {
                return returnResults;
            }

            IList<ProjectResourcingSummary> queryResults = unitOfWork.ProjectResourcingSummaries.GetAllForStaff(organisationId, projectId, staffIds);

            if (queryResults == null)
            {
                return null;
            }

            int estimatedWorkingDays = project.StartDate.Value.BusinessDaysUntil(project.EndDate.Value);
            foreach (ProjectResourcingSummary eachSummaryRow in queryResults)
            {
                decimal hoursPerDay = unitOfWork.ResourcingEstimates.GetHoursPerDayForToday(organisationId, eachSummaryRow.RateId, eachSummaryRow.StaffId);
                decimal hoursAvailable = hoursPerDay * estimatedWorkingDays;

                // The zero-hours rule and rounding are the same as for rates. 8 h/day over 20 days
                // with 40 allocated hours gives 0.2500.
                eachSummaryRow.PercentUtilisation = (hoursAvailable == 0.0m) ? 1.0M : Math.Round(eachSummaryRow.AllocatedHours / hoursAvailable, 4);

                returnResults.Add(eachSummaryRow);
            }

            // Passing staffIds puts Upsert in staff mode. rateIds is ignored there.
            return unitOfWork.ProjectResourcingSummaries.Upsert(organisationId, projectId, null, staffIds, returnResults);
        }

        public List<ProjectResourcingSummaryView> GetForProjectIds(long organisationId, List<long> projectIds)
        {
            // Staff summary rows carry both a StaffId and a RateId. Rate-only rows have a null
            // StaffId and are read separately below.
            IQueryable<ProjectResourcingSummary> forStaff = db.ProjectResourcingSummaries.Where(est => est.OrganisationId == organisationId && est.StaffId != null && est.RateId != null && projectIds.Contains(est.ProjectId) == true);

            var staffGroup = forStaff.Select(est => new
            {
                Id = est.Id,
                StaffId = est.StaffId,
                RateId = est.RateId,
                AllocatedHours = est.AllocatedHours,
                PercentUtilisation = est.PercentUtilisation,
                ProjectId = est.ProjectId,
                RateValue = est.Rate.Variations.Where(var =>
                    var.ProjectId == 0 &&
                    var.StageId == 0 &&
                    var.ContactId == 0 &&
                    var.DisciplineId == 0 &&
                    var.CostCenterId == 0 &&
                    var.RateGroupId == 0 &&
                    var.StaffId == 0 &&
                    var.IsDeleted == false)
                .OrderByDescending(var => var.End).FirstOrDefault().Value
            });

            // Rows are combined per project and staff member, so utilisation is summed across the
            // staff member's rates. RateId is whichever row comes first in the group, and
            // RateValue is the highest of them.
            var staffGroupedSummed = staffGroup.GroupBy(est => new { ProjectId = est.ProjectId, StaffId = est.StaffId }).Select(est => new ProjectResourcingSummaryView
                    {
                        StaffId = est.Key.StaffId,
                        RateId = est.Select(r => r.RateId).FirstOrDefault() ?? 0,
                        ProjectId = est.Key.ProjectId,
                        AllocatedHours = est.Sum(r => r.AllocatedHours),
                        Utilisation = est.Sum(r => r.PercentUtilisation),
                        RateValue = est.Max(r => r.RateValue)
                    });

            IQueryable<ProjectResourcingSummary> summaries = db.ProjectResourcingSummaries.Where(est => est.OrganisationId == organisationId && est.RateId != null && est.StaffId == null && projectIds.Contains(est.ProjectId) == true);

            var forRates = summaries.Select(est => new
            {
                StaffId = est.StaffId,
                RateId = est.RateId,
                AllocatedHours = est.AllocatedHours,
                PercentUtilisation = est.PercentUtilisation,
                ProjectId = est.ProjectId,
                RateValue = est.Rate.Variations.Where(var =>
                    var.ProjectId == 0 &&
                    var.StageId == 0 &&
                    var.ContactId == 0 &&
                    var.DisciplineId == 0 &&
                    var.CostCenterId == 0 &&
                    var.RateGroupId == 0 &&
                    var.StaffId == 0 &&
                    var.IsDeleted == false)
                .OrderByDescending(var => var.End).FirstOrDefault().Value
            });

            // Rate-only rows are grouped per rate and project, and StaffId is always null here.
            var forRatesGrouped = forRates.GroupBy(est => new { RateId = est.RateId, ProjectId = est.ProjectId }).Select(est => new ProjectResourcingSummaryView
                    {
                        StaffId = null,
                        RateId = est.Key.RateId ?? 0,
                        ProjectId = est.Key.ProjectId,
                        AllocatedHours = est.Sum(r => r.AllocatedHours),
                        Utilisation = est.Sum(r => r.PercentUtilisation),
                        RateValue = est.Max(r => r.RateValue)
                    });

            // Union has set semantics, so identical view rows from the two queries collapse into
            // one.
            return staffGroupedSummed.Union(forRatesGrouped).ToList();
        }

        /// <summary>
        /// Either updates existing ProjectResourcingSumamry entries for the provided rate/ staff id's, or adds a new entry if one does not exist
        /// </summary>
        /// <param name="organisationId">organisation in scope</param>
        /// <param name="projectId">project in scope</param>
        /// <param name="rateIds">If staffIds is null, then assume user is editing rates only</param>
        /// <param name="staffIds">If staffIds is not null, then assume user is editing staff only</param>
        /// <param name="summaryLines">Rates/ Staff estimate summary rows</param>
        public List<ProjectResourcingSummary> Upsert(long organisationId, long projectId, List<long> rateIds, List<long> staffIds, List<ProjectResourcingSummary> summaryLines)
        {
            // A null staffIds list means rate mode, where only rate-only rows whose RateId is in
            // rateIds are considered.
            bool useStaff = staffIds != null;

            var queryResults = db.ProjectResourcingSummaries.Where(s => s.OrganisationId == organisationId && s.ProjectId == projectId);

            if (useStaff)
            {
                // Staff rows are matched on StaffId only. A staff row is in scope whatever its
                // rate.
                queryResults = queryResults.Where(s => s.StaffId != null && s.RateId != null && staffIds.Contains(s.StaffId.Value) == true);
            }
            else
            {
                queryResults = queryResults.Where(s => s.RateId != null && s.StaffId == null && rateIds.Contains(s.RateId.Value) == true);
            }

            // This is a working copy. Matched rows are taken out of it, so whatever is left
            // afterwards is deleted.
            List<ProjectResourcingSummary> currentRows = new List<ProjectResourcingSummary>(queryResults.ToList());
            List<ProjectResourcingSummary> returnResults = new List<ProjectResourcingSummary>();

            foreach (ProjectResourcingSummary newLine in summaryLines)
            {
                // A match needs rate, project and staff to be equal. In rate mode StaffId is null
                // on both sides.
                ProjectResourcingSummary currentLine = currentRows.Where(s => s.RateId == newLine.RateId && s.ProjectId == newLine.ProjectId && s.StaffId == newLine.StaffId).FirstOrDefault();

                if (currentLine != null)
                {
                    // Removing the row here keeps it from being deleted in the loop below, and
                    // stops a second line from matching the same row.
                    currentRows.Remove(currentLine);
                    currentLine.PercentUtilisation = newLine.PercentUtilisation;
                    currentLine.AllocatedHours = newLine.AllocatedHours;

                    returnResults.Add(currentLine);
                }
                else 
                {
                    // New rows get the organisation here, because the query results built them
                    // with only project, rate, staff and hours.
                    newLine.OrganisationId = organisationId;
                    db.ProjectResourcingSummaries.Add(newLine);

                    returnResults.Add(newLine);
                }
            }

            // Stored rows with no incoming line are removed. Add and Remove are only tracked on
            // the context; nothing is saved in this method.
            foreach (ProjectResourcingSummary eachCurrentLine in currentRows)
            {
                db.ProjectResourcingSummaries.Remove(eachCurrentLine);
            }

            return returnResults;
        }

        /// <summary>
        /// Gets a list of allocated hours for rates that havent been allocated staff
        /// </summary>
        /// <param name="organisationId">organisation in scope</param>
        /// <param name="projectId">project in scope</param>
        /// <returns>list of estimates</returns>
        public IList<ProjectResourcingSummary> GetUnallocated(long organisationId, long projectId, List<long> rateIds)
        {
            // Only estimates with no staff member on stages that are not cancelled or closed are
            // counted, and their hours are summed per rate.
            IQueryable<IGrouping<long, ResourcingEstimate>> queryResults = db.ResourcingEstimates.Where(rs =>
            rs.OrganisationId == organisationId
            && rs.ProjectId == projectId
            && rateIds.Contains(rs.RateId) == true
            && rs.StaffId == null
            && rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Cancelled
            && rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Closed
            ).GroupBy(rs => rs.RateId);

            var TempResults = queryResults.Select(grouped => new
            {
                projectId = projectId,
                rateId = grouped.Key,
                allocatedHours = grouped.Sum(x => x.Hours)
            }).ToList();

            // The second projection runs in memory after ToList, because Entity Framework cannot
            // construct a mapped entity type inside a query.
            var returnResult = TempResults.ToList().Select(eachResult => new ProjectResourcingSummary
            {
                ProjectId = projectId,
                RateId = eachResult.rateId,
                AllocatedHours = eachResult.allocatedHours
            }).ToList();

            return returnResult;
        }

        public IList<ProjectResourcingSummary> GetAllForStaff(long organisationId, long projectId, List<long> staffIds)
        {
            // Closed and cancelled stages are left out here too. Hours are summed per staff and
            // rate pair below, so one staff member can produce several rows.
            IQueryable<ResourcingEstimate> queryResults = db.ResourcingEstimates.Where(rs =>
            rs.OrganisationId == organisationId
            && rs.ProjectId == projectId
            && rs.StaffId != null
            && staffIds.Contains(rs.StaffId.Value) == true
            && rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Cancelled
            && rs.Stage.StatusTypeId != (long)WellKnownConstants.StatusType.Closed);

            var grouped = queryResults.GroupBy(rs => new { rs.StaffId, rs.RateId });

            var TempResults = grouped.Select(eachResult => new
            {
                projectId = projectId,
                StaffId = eachResult.Key.StaffId,
                RateId = eachResult.Key.RateId,
                AllocatedHours = eachResult.Sum(x => x.Hours)
            }).ToList();

            var returnResult = TempResults.ToList().Select(eachResult => new ProjectResourcingSummary
            {
                ProjectId = projectId,
                StaffId = eachResult.StaffId,
                RateId = eachResult.RateId,
                AllocatedHours = eachResult.AllocatedHours
            }).ToList();

            return returnResult;
        }

        /// <summary>
        /// Deletes records stored in the project resourcing summaries table based on the scope of the parameters.
        /// To keep data clean and sync in the db, any added/ deleted staff / rates will not be displayible in
        /// gantt chart anymore if they are allocated, therefor need to delete un-allocated summaries by comparing
        /// the current allocations vs. that of the current database summary table.
        /// </summary>
        /// <param name="organisationId">org in scope</param>
        /// <param name="projectId">project in scope</param>
        /// <param name="allocatedRateIds">list of rates/ null</param>
        /// <param name="allocatedStaffIds">list of staff/ null</param>
        public void DeleteUnallocatedRecords(long organisationId, long projectId, List<long> allocatedRateIds, List<long> allocatedStaffIds)
        {
            // Rows with zero allocated hours are always removed for the project, whatever the
            // lists contain.
            IQueryable<ProjectResourcingSummary> toRemove = db.ProjectResourcingSummaries.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.AllocatedHours == 0.0M);
            if (allocatedRateIds != null)
            {
                // Rate-only rows whose rate is not in the list are removed, and an empty list
                // removes all of them.
                IQueryable<ProjectResourcingSummary> toRemoveRates = db.ProjectResourcingSummaries.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.RateId != null && r.StaffId == null && allocatedRateIds.Contains(r.RateId.Value) == false);
                toRemove = toRemove.Union(toRemoveRates);
            }

            if (allocatedStaffIds != null)
            {
                // Staff rows whose staff member is not in the list are removed. The rate is not
                // checked.
                IQueryable<ProjectResourcingSummary> toRemoveStaff = db.ProjectResourcingSummaries.Where(r => r.OrganisationId == organisationId && r.ProjectId == projectId && r.StaffId != null && allocatedStaffIds.Contains(r.StaffId.Value) == false);

                if (toRemove != null)
                {
                    toRemove = toRemove.Union(toRemoveStaff);
                }
            }

            // The results are materialised before removing, so the query is not enumerated while
            // the set changes.
            List<ProjectResourcingSummary> finalToRemove = toRemove.ToList();
            foreach (ProjectResourcingSummary eachToRemove in finalToRemove)
            {
                db.ProjectResourcingSummaries.Remove(eachToRemove);
            }
        }

        /// <summary>
        /// Deletes a non-virtual instance of the project summary in scope, to remove all record of it from the system.
        /// Leaves original data out of scope as that is managed seperately (rate variation, project resourcing summ.)
        /// </summary>
        /// <param name="organisationId">org to which comp. belongs</param>
        /// <param name="id">model to delete</param>
        public void Delete(long organisationId, long id)
        {
            // The organisation filter means an id from another organisation is not found, and
            // nothing is removed.
            var model = db.ProjectResourcingSummaries.Where(r => r.OrganisationId == organisationId && r.Id == id).FirstOrDefault();
            if (model != null)
            {
                db.ProjectResourcingSummaries.Remove(model);
            }
        }

        #endregion
    }
}
