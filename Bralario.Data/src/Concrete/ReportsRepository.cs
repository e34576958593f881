/*
 * Provides data access for reports, each owned by one organisation, with every lookup, update and
 * delete scoped by organisation id. Create and Update hand the entity to a caller's callback and
 * leave it tracked for the caller to save; Delete also marks starred entries, layouts, runs and
 * shares for removal. GetPaged filters in SQL, then keeps only reports the current staff member
 * created or that are shared with them, and pages the result. Table configuration calls are passed
 * straight to the reports configuration repository.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Data.SqlClient;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Data.Entity.Infrastructure.Interception;

namespace Bralario.Data.Concrete
{
    public class ReportsRepository : EfRepository<IPracticeDbContext, Report>, IReportsRepository
    {
        private IPracticeDbContext _db;
        private IDatabaseUnitOfWork _databaseUnitOfWork;
        private IReportsConfigurationRepository _configuration;

        public ReportsRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork, IReportsConfigurationRepository configuration) : base(context) 
        {
            _db = context;
            _databaseUnitOfWork = databaseUnitOfWork;
            _configuration = configuration;
        }

        public Report GetById(long organisationId, long id)
        {
            return _db.Reports.Where(p => p.OrganisationId == organisationId && p.Id == id).FirstOrDefault();
        }

        public IList<Report> All(long organisationId)
        {
            return Context.Reports.AsQueryable().Where(r => r.OrganisationId == organisationId).ToList();
        }

        public Report GetByLayoutId(long organisationId, string layoutId)
        {
            // Includes runs and shares so callers can read them from the returned report without
            // further queries.
            return _db.Reports.Where(p => p.OrganisationId == organisationId && p.LayoutId == layoutId).Include(p => p.ReportRuns).Include(p => p.ReportShares).FirstOrDefault();
        }

        /// <summary>
        /// Returns an organisation's reports sorted by title after active and title filters and an
        /// in-memory access check.
        /// </summary>
        public IPagingList<Report> GetPaged(long organisationId, FilterCriteria criteria)
        {
            IQueryable<Report> reports = _db.Reports.Where(o => o.OrganisationId == organisationId).Include(p => p.ReportRuns).Include(p => p.ReportShares);
            
            if (criteria != null)
            {
                // ActiveId null or 1 keeps active reports and 0 keeps inactive ones; any other
                // value applies no active filter.
                if (criteria.ActiveId == null || criteria.ActiveId == 1)
                {
                    reports = reports.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId == 0)
                {
                    reports = reports.Where(x => x.IsActive == false);
                }

                if (!string.IsNullOrEmpty(criteria.Search))
                {
                    reports = reports.Where(d => d.Title.ToLower().Contains(criteria.Search.ToLower()));
                }
            }

            var res = reports.OrderBy(o => o.Title).ToList();

            // With no current staff member for the organisation, no access filter is applied and
            // every report that passed the query is returned.
            var currentUser = _databaseUnitOfWork.Staff.Current(organisationId);
            if (currentUser != null)
            {
                res = res.Where(r =>
                {
                    // A report is visible to its creator, matched by the context's current user
                    // name.
                    if (r.CreatedBy == _db.CurrentUser.UserName)
                        return true;

                    if (r.ReportShares.Any(s =>
                    {
                        // A share with a zero or negative security level id is not a level share,
                        // so it never grants access this way.
                        if (s.SecurityLevelId > 0)
                            return s.SecurityLevelId == currentUser.SecurityLevelId;

                        return false;
                    }))
                        return true;

                    if (r.ReportShares.Any(s =>
                    {
                        // A share with a zero or negative contact id is not a contact share;
                        // otherwise it grants access when it names the current staff member's id.
                        if (s.ContactId > 0)
                            return s.ContactId == currentUser.Id;

                        return false;
                    }))
                        return true;

                    return false;
                }).ToList();
            }

            return res.ToPagingList(criteria);
        }

        /// <summary>
        /// Returns an organisation's reports filtered by search text and tags, sorted by title;
        /// criteria must not be null because its Search is read directly.
        /// </summary>
        public IList<Report> Get(long organisationId, FilterCriteria criteria)
        {
            var reports = Context.Reports.AsQueryable().Where(c => c.OrganisationId == organisationId);

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                reports = reports.Where(x => x.Title.Contains(criteria.Search) || x.Description.Contains(criteria.Search));
            }

            if (!(string.IsNullOrEmpty(criteria.Tags)))
            {
                // Tags are comma-separated; "Sales, Q1" becomes "sales" and "q1" after lowercasing
                // and trimming, and a report is kept when any of its tags contains either.
                var tagCol = criteria.Tags.Split(',');
                // The reports are loaded here so their ids can be used in the tag query and then
                // used again to filter the loaded list.
                var reportCol = reports.ToList();
                var reportIDs = reportCol.Select(a => a.Id).ToArray();
                var tags = _db.Tags.Where(a =>
                    a.ParentTypeId == (long)WellKnownConstants.TagParentType.Reports
                    && reportIDs.Contains(a.ParentId)
                    && tagCol.Any(c => a.Text.ToLower().Trim().Contains(c.ToLower().Trim()))
                );
                reportIDs = tags.Select(a => a.ParentId).ToArray<long>();
                // From here the query runs over the loaded list, so the ordering below is done in
                // memory.
                reports = reportCol.Where(a => reportIDs.Contains(a.Id)).AsQueryable<Report>();
            }
            reports = reports.OrderBy(x => x.Title);
            return reports.ToList();
        }

        /// <summary>
        /// Creates an active report for the organisation, lets the callback set it up, and adds it
        /// to the context without saving.
        /// </summary>
        public Report Create(long organisationId, Action<Report> onCreated)
        {
            var report = new Report
            {
                OrganisationId = organisationId,
                IsActive = true
            };

            if (report.ReportLayouts == null)
            {
                report.ReportLayouts = new List<ReportLayout>();
            }

            onCreated(report);

            _db.Reports.Add(report);

            return report;
        }

        /// <summary>
        /// Applies the callback to the organisation's report and throws a ValidationException when
        /// it is not found.
        /// </summary>
        public Report Update(long organisationId, long id, Action<Report> onUpdate)
        {
            var report = GetById(organisationId, id);

            if (report == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            onUpdate(report);

            return report;
        }

        /// <summary>
        /// Marks a report and its dependent rows for removal, or returns null when the organisation
        /// has no such report; nothing is saved here.
        /// </summary>
        public Report Delete(long organisationId, long id)
        {
            var report = Context.Reports.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (report != null)
            {
                // Stars for this report are removed for every contact in the organisation.
                _db.StarredReports
                    .Where(s => s.OrganisationId == organisationId && s.ReportId == id)
                    .ToList()
                    .ForEach(s =>
                    {
                        _db.StarredReports.Remove(s);
                    });

                report.ReportLayouts.ToList().ForEach(r =>
                {
                    _db.ReportLayouts.Remove(r);
                });

                report.ReportRuns.ToList().ForEach(r =>
                {
                    _db.ReportRuns.Remove(r);
                });

                if (report.ReportShares != null)
                {
                    report.ReportShares.ToList().ForEach(eachShare =>
                    {
                        _db.ReportShares.Remove(eachShare);
                    });
                }
                
                Context.Reports.Remove(report);
            }

            return report;
        }
        public ReportTable GetTableConfiguration(long organisationId, string table)
        {
            return _configuration.Find(organisationId, table);
        }

        public List<ReportTable> GetTableConfigurations(long organisationId)
        {
            return _configuration.Tables(organisationId);
        }

        /// <summary>
        /// Checks titles within one organisation only, excluding the report itself, so renaming a
        /// report to its current title is allowed.
        /// </summary>
        public bool IsTitleUnique(long organisationId, long reportId, string title)
        {
            var duplicateReport = Context.Reports.Where(r => r.OrganisationId == organisationId && r.Id != reportId && r.Title == title).FirstOrDefault();
            if (duplicateReport != null)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
