/*
 * Provides the business operations for custom reports and for library report templates: listing
 * with tags, creating, copying, updating, sharing, starring, running, exporting to Excel or PDF,
 * caching results and tracking queued export jobs. Most work goes through the shared database unit
 * of work. Write methods make their changes inside repository callbacks, call SaveChanges, and
 * then sync tags through the tag service using the report's Id. Throughout the class a negative
 * report id stands for a library template whose id is the positive value, so -12 is read as
 * template 12. Any result that is cached in memory is capped by a row limit.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Aspose.Abstract;
using Bralario.Data.Excel.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Models.Notifications;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using Notification = Bralario.Models.Notifications.Notification;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Access to all report-related database actions
    /// </summary>
    public class ReportsService : BaseSecurityService, IReportsService
    {
        /// <summary>
        /// Upper bound on the total rows, counted across the whole group tree, that
        /// CacheReportResult will keep in memory. A result with 5001 rows is never cached.
        /// </summary>
        private const int REPORT_ROWS_MAX_CACHE = 5000;
        /// <summary>
        /// Shared unit of work behind every repository call in this class. Each write method calls
        /// SaveChanges on it to persist the changes its callbacks made.
        /// </summary>
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private ISecurityService _securityService;
        private ITagService _tagService;
        private IExcelWorkbookProxy _excelWorkbook;
        /// <summary>
        /// Turns the Excel workbook bytes built by PdfReport into PDF bytes.
        /// </summary>
        private IAsposeProxy pdfConverter;
        /// <summary>
        /// Fetches the organisation's report logo blob and builds time-limited download URLs for
        /// uploaded report files.
        /// </summary>
        private IFilesService filesService;
        /// <summary>
        /// Posts export requests to the API export endpoint in AddReportToQueue.
        /// </summary>
        private IApiTaskReportsRepository _apiTaskReportsRepository;
        /// <summary>
        /// Receives the REPORT_EXPORT_COMPLETED message built in SendExportCompletedNotification.
        /// </summary>
        private INotificationProcessorService notificationProcessorService;
        /// <summary>
        /// Stores the exported report file as a document in UploadReport.
        /// </summary>
        private IDocumentsService documentsService;
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportsService"/> class.
        /// </summary>
        public ReportsService(
            IDatabaseUnitOfWork unitOfWork,
            IReportQueryRepository reportQueryRepository,
            ISecurityService securityService,
            ITagService tagService,
            IExcelWorkbookProxy excelWorkbook,
            IFilesService filesService,
            IAsposeProxy pdfConverter,
            IReportCategoriesRepository reportCategoriesRepository,
            IApiTaskReportsRepository apiTaskReportsRepository,
            INotificationProcessorService notificationProcessorService,
            IDocumentsService documentsService)
            : base(securityService)
        {
            this._unitOfWork = unitOfWork;
            this._securityService = securityService;
            this._tagService = tagService;
            this._excelWorkbook = excelWorkbook;
            this.filesService = filesService;
            this._apiTaskReportsRepository = apiTaskReportsRepository;
            this.pdfConverter = pdfConverter;
            this.notificationProcessorService = notificationProcessorService;
            this.documentsService = documentsService;
        }

        /// <summary>
        /// Get a paged list of reports taking into account any criteria provided
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="criteria"></param>
        /// <returns>Paged list of reports</returns>
        public IPagingList<Report> GetPaged(long organisationId, FilterCriteria criteria)
        {
            // Loads the page first, then every Reports-type tag for the organisation in a single
            // call, and matches tags to reports in memory by ParentId. This avoids one tag query
            // per report. For example, tags (ParentId 5, "a") and (ParentId 5, "b") give report 5
            // a list built from "a" and "b".
            var paging = _unitOfWork.Reports.GetPaged(organisationId, criteria);
            IList<Tag> tags = _tagService.AllForOrganisationAndParentType(organisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports);
            // ToList copies the list but still holds the same Report objects, so the Tags values
            // set here are visible on the returned page items.
            paging.Items.ToList().ForEach(x =>
            {
                x.Tags = tags
                        .Where(a => a.ParentId == x.Id)
                        .Select(b => b.Text)
                        .ToCVSList();
            });
            return paging;
        }

        public IPagingList<ReportTemplate> GetPagedTemplates(ReportTemplateCriteria criteria)
        {
            var paging = _unitOfWork.ReportTemplates.GetPaged(criteria);
            // Run history and stars are kept per staff member. When there is no current staff
            // record, LastRan and IsStarred stay as the repository returned them.
            var currentStaff = _unitOfWork.Staff.Current(criteria.OrganisationId);
            if (currentStaff != null)
            {
                // Fetches every run record for this staff member in one call. Each template on the
                // page then takes the first record whose ReportTemplateId matches its Id, or null
                // if none does.
                var runCounts = _unitOfWork.ReportTemplateRuns.All(criteria.OrganisationId, currentStaff.Id);
                paging.Items.ToList()
                    .ForEach(l =>
                    {
                        l.LastRan = runCounts.Where(r => r.ReportTemplateId == l.Id).FirstOrDefault();
                    });

                var stars = _unitOfWork.ReportTemplateStars.All(criteria.OrganisationId, currentStaff.Id);
                paging.Items.ToList()
                    .ForEach(l =>
                    {
                        // A template counts as starred when at least one star record of this staff
                        // member points at it.
                        l.IsStarred = stars.Where(s => s.ReportTemplateId == l.Id).FirstOrDefault() != null;
                    });
            }
            return paging;
        }

        public ReportDesign ProcessColumnHeaders(long organisationId, ReportDesign design)
        {
            // Runs the design through the query layer for column names only and returns the
            // resulting design. ExcelReport and PdfReport use this to get final column headers
            // without running the full report.
            return this._unitOfWork.ReportsQuery.RunColumnNamesOnly(organisationId, design);
        }

        /// <summary>
        /// Get a report by its identity
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns>Report, if found</returns>
        public Report GetById(long organisationId, long id)
        {
            // Throws when the report is missing, unlike Get and FindByLayoutId, which return
            // whatever the repository gives. ExcelReport and GetReportTitle depend on this throw
            // for positive ids.
            var result = _unitOfWork.Reports.GetById(organisationId, id);
            if (result == null)
            {
                throw new Exception(string.Format("Report with ID {0} not found.", id));
            }
            result.Tags = _tagService.GetTagsForParent(organisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, result.Id);
            // A share with no security level (null or 0) is a share to a single contact. For level
            // shares, the level's base access level is copied onto the share so callers get it
            // without another lookup, and levels that are not found are left untouched.
            if (result.ReportShares != null)
            {
                result.ReportShares.ToList().ForEach(s =>
                {
                    if (s.SecurityLevelId.GetValueOrDefault(0) != 0)
                    {
                        var securityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, s.SecurityLevelId.GetValueOrDefault(0));
                        if (securityLevel != null)
                        {
                            s.BaseSecurityLevelId = securityLevel.BaseAccessLevel;
                        }
                    }
                });
            }
            return result;
        }

        /// <summary>
        /// Get a report template by its identity
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns>Report, if found</returns>
        public ReportTemplate GetTemplateById(long organisationId, long id)
        {
            // The lookup uses only the template id. organisationId is used only to load the
            // organisation's current filter values below.
            var report = _unitOfWork.ReportTemplates.GetById(id);
            if (report == null)
            {
                throw new Exception(string.Format("Report with ID {0} not found.", id));
            }
            // Saved list-filter selections may hold ids that are out of date for this
            // organisation. Each selected item whose Id is not in the current filter values is
            // matched by Description, and it takes the current Id if one matches. For example, a
            // saved item (Id 12, "Open") with current data (Id 40, "Open") becomes Id 40. Items
            // that match neither way keep their saved Id.
            if (report.CurrentLayout.Design != null)
            {
                var currentDesign = report.CurrentLayout.Design;
                currentDesign.FilterGroups.ForEach(filterGroup =>
                {
                    filterGroup.Filters.ForEach(filter =>
                    {
                        // Filters with no selected ids are skipped, so no filter-value query runs
                        // for them.
                        if (filter.Ids.Count > 0)
                        {
                            var data = this.FilterValues(organisationId, filter);
                            filter.Ids.ForEach(item =>
                            {
                                var value = data.Where(d => d.Id == item.Id).FirstOrDefault();
                                if (value == null)
                                {
                                    value = data.Where(d => d.Description == item.Description).FirstOrDefault();
                                    if (value != null)
                                    {
                                        item.Id = value.Id;
                                    }
                                }
                            });
                            report.CurrentLayout.Design = currentDesign;
                        }
                    });
                });
            }
            return report;
        }

        /// <summary>
        /// Get a report template by its title
        /// </summary>
        /// <param name="title"></param>
        /// <returns>Report, if found</returns>
        public ReportTemplate GetTemplateByTitle(string title) => this._unitOfWork.ReportTemplates.GetByTitle(title);

        /// <summary>
        /// Create a report, possibly copying from another
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="copyFromId"></param>
        /// <returns>Newly created report</returns>
        public Report Create(long organisationId, long copyFromId)
        {
            // The current staff member supplies the new report's security level. If there is none,
            // the organisation's admin security level is used, and if that is also missing the
            // level is left unset.
            Contact currentUser = _unitOfWork.Staff.Current(organisationId);

            var newReport = _unitOfWork.Reports.Create(organisationId,
                newReport =>
                {
                    if (currentUser != null)
                    {
                        // A staff member with no security level gives the report level 0.
                        newReport.SecurityLevelId = currentUser.SecurityLevelId ?? 0;
                    }
                    else
                    {
                        var adminSecurityLevel = _unitOfWork.SecurityLevels.GetAdminSecurityLevel(organisationId);
                        if (adminSecurityLevel != null)
                        {
                            newReport.SecurityLevelId = adminSecurityLevel.Id;
                        }
                    }

                    // copyFromId chooses the source: 0 makes a blank report, a negative value
                    // copies library template -copyFromId, and a positive value copies an existing
                    // report of the organisation.
                    if (copyFromId != 0)
                    {
                        if (copyFromId < 0)
                        {
                            // GetTemplateById already throws when the template is missing, so the
                            // null check below only covers a null coming back some other way.
                            var template = GetTemplateById(organisationId, (-1 * copyFromId));
                            if (template == null)
                            {
                                throw new Exception("Unable to locate report (" + copyFromId + ") in library");
                            }
                            newReport.Title = template.Title;
                            newReport.Description = template.Description;
                            newReport.Tags = template.Tags;
                            newReport.ReportLayouts.Add(new ReportLayout()
                            {
                                OrganisationId = organisationId,
                                Design = template.CurrentDesign,
                                Report = newReport
                            });
                        }
                        else
                        {
                            var original = _unitOfWork.Reports.GetById(organisationId, copyFromId);
                            if (original == null)
                            {
                                throw new Exception("Unable to locate report (" + copyFromId + ") to copy");
                            }

                            // The source report's tags are flattened into a comma-separated
                            // string. The tag service turns that string back into tag rows for the
                            // new report after saving.
                            var tags = _unitOfWork.Tags.AllForParent(organisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, copyFromId);
                            if (tags != null)
                            {
                                var tagValues = tags.Select(eachTag => eachTag.Text).ToList();
                                newReport.Tags = string.Join(",", tagValues);
                            }
                            newReport.Title = original.Title;
                            newReport.Description = original.Description;
                            newReport.ReportLayouts.Add(new ReportLayout()
                            {
                                OrganisationId = organisationId,
                                Design = original.CurrentDesign,
                                Report = newReport
                            });
                        }
                    }
                    else
                    {
                        // Creating a new report. There must be at least one layout for a new report.
                        newReport.Title = "New Report";
                        var min = new ReportDesign();
                        newReport.ReportLayouts.Add(new ReportLayout { OrganisationId = organisationId, Design = min, Report = newReport });
                    }
                });
            // Builds a unique title. The text from the first " - copy" onward is removed to get a
            // base title. Copies then get " - copy" appended, and while the title is taken a
            // counter is added, starting at 2. For example, copying "Sales - copy" gives the base
            // "Sales", then tries "Sales - copy", "Sales - copy 2", "Sales - copy 3". A blank
            // report whose title "New Report" is taken also goes on to "New Report - copy 2".
            string suffix = " - copy";
            string reportTitleWithoutSufix = newReport.Title;
            // string.Contains is an ordinal, case-sensitive check here, so " - Copy" is not
            // removed.
            if (reportTitleWithoutSufix.Contains(suffix))
            {
                reportTitleWithoutSufix = reportTitleWithoutSufix.Substring(0, reportTitleWithoutSufix.IndexOf(suffix));
            }
            var title = reportTitleWithoutSufix;
            if (copyFromId != 0)
            {
                title = reportTitleWithoutSufix + suffix;
            }
            var times = 1;
            while (!_unitOfWork.Reports.IsTitleUnique(newReport.OrganisationId, newReport.Id, title))
            {
                times++;
                title = reportTitleWithoutSufix + " - copy " + times.ToString();
            }
            newReport.Title = title;
            // The report and its layout are saved before tags are synced. The tag sync is keyed by
            // newReport.Id and takes its tags from the comma-separated Tags string.
            _unitOfWork.SaveChanges();
            _tagService.UpdatetagsforParent(newReport.OrganisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, newReport.Id, newReport.Tags, true);
            return newReport;
        }

        /// <summary>
        /// Create a report from an existing CustomReport Model (Not OOTB Report ones)
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="report"></param>
        /// <returns>Newly created report</returns>
        public Report Create(long organisationId, Report report)
        {
            // Copies only the scalar fields and LayoutId from the given model. No ReportLayout is
            // added, unlike the copy overload above, and the title is not checked for uniqueness.
            var newReport = _unitOfWork.Reports.Create(organisationId,
                newReport =>
                {
                    newReport.Description = report.Description;
                    newReport.IsShared = report.IsShared;
                    newReport.LayoutId = report.LayoutId;
                    newReport.SecurityLevelId = report.SecurityLevelId;
                    newReport.Title = report.Title;
                    newReport.Tags = report.Tags;
                });
            _unitOfWork.SaveChanges();
            _tagService.UpdatetagsforParent(newReport.OrganisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, newReport.Id, newReport.Tags, true);
            return newReport;
        }

        /// <summary>
        /// Id 0 means a new report. Any other Id is updated together with the model's
        /// CurrentDesign. Either way the method returns the object that was passed in, not the
        /// entity created or updated by the inner call.
        /// </summary>
        public Report Upsert(long organisationId, Report report)
        {
            if(report.Id == 0)
            {
                Create(organisationId, report);
            }
            else
            {
                Update(organisationId, report, report.CurrentDesign);
            }
            // Both inner calls have already saved by this point. This final SaveChanges persists
            // anything still pending in the unit of work.
            _unitOfWork.SaveChanges();
            return report;
        }

        public Report Update(long organisationId, Report report, ReportDesign design)
        {
            // The repository loads the stored report, applies these field copies, and returns the
            // tracked entity used below.
            var existing = _unitOfWork.Reports.Update(organisationId, report.Id,
                update =>
                {
                    update.Description = report.Description;
                    update.IsShared = report.IsShared;
                    update.SecurityLevelId = report.SecurityLevelId;
                    update.Title = report.Title;
                    update.Tags = report.Tags;
                });
            // A new layout is appended only when its Layout value differs from the current
            // layout's. Saving an unchanged design therefore adds no layout entry.
            var layout = new ReportLayout { OrganisationId = organisationId, Design = design, Report = existing };
            if (layout.Layout != existing.CurrentLayout.Layout)
            {
                existing.ReportLayouts.Add(layout);
                // Cached user filters for this report are invalidated by key prefix whenever the
                // layout changes. For organisation 3 and report 7 the prefix is
                // "report_userfilters_3_id_7_".
                ApplicationDataCache.ClearStartsWith(string.Format("report_userfilters_{0}_id_{1}_", organisationId, existing.Id));
            }
            _unitOfWork.SaveChanges();
            // Tags are synced from the incoming model's Tags, using the stored report's
            // organisation and Id.
            _tagService.UpdatetagsforParent(existing.OrganisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, existing.Id, report.Tags, true);
            return existing;
        }

        /// <summary>
        /// Makes the stored shares match the given list. Contact shares are matched by ContactId
        /// and level shares by SecurityLevelId, and null or 0 on either key means that kind of
        /// share does not apply. For example, with stored shares contact 5 and level 2, and
        /// incoming shares contact 5 (read-only) and contact 9: the level 2 share is deleted,
        /// contact 5 becomes read-only, and contact 9 is added.
        /// </summary>
        public Report UpdateShares(long organisationId, long id, List<ReportShare> shares)
        {
            var existing = _unitOfWork.Reports.Update(organisationId, id,
                update =>
                {
                    if (update.ReportShares == null)
                    {
                        update.ReportShares = new List<ReportShare>();
                    }
                    // Iterates over a ToList copy so the share collection can be changed while the
                    // loop runs. Deletion goes through the share repository, by share Id and
                    // organisation.
                    update.ReportShares.ToList().ForEach(s =>
                    {
                        if (!(s.ContactId.GetValueOrDefault(0) == 0) && shares.Where(m => (m.ContactId.GetValueOrDefault(0) == s.ContactId.GetValueOrDefault(0))).FirstOrDefault() == null)
                        {
                            _unitOfWork.ReportShares.Delete(s.Id, organisationId);
                        }
                        if (!(s.SecurityLevelId.GetValueOrDefault(0) == 0) && shares.Where(m => (m.SecurityLevelId.GetValueOrDefault(0) == s.SecurityLevelId.GetValueOrDefault(0))).FirstOrDefault() == null)
                        {
                            _unitOfWork.ReportShares.Delete(s.Id, organisationId);
                        }
                    });
                    // For each incoming share, the read-only flag of an existing share with the
                    // same key is updated, and a new share is added when there is none. An
                    // incoming entry that has both a contact and a level is handled under both
                    // keys.
                    shares.ForEach(s =>
                    {
                        if (s.ContactId.GetValueOrDefault(0) != 0)
                        {
                            var existingShare = update.ReportShares.Where(m => (m.ContactId.GetValueOrDefault(0) == s.ContactId.GetValueOrDefault(0))).FirstOrDefault();
                            if (existingShare == null)
                            {
                                update.ReportShares.Add(new ReportShare { OrganisationId = organisationId, Report = update, ContactId = s.ContactId, IsReadOnly = s.IsReadOnly });
                            }
                            else
                            {
                                existingShare.IsReadOnly = s.IsReadOnly;
                            }
                        }
                        if (s.SecurityLevelId.GetValueOrDefault(0) != 0)
                        {
                            var existingShare = update.ReportShares.Where(m => (m.SecurityLevelId.GetValueOrDefault(0) == s.SecurityLevelId.GetValueOrDefault(0))).FirstOrDefault();
                            if (existingShare == null)
                            {
                                update.ReportShares.Add(new ReportShare { OrganisationId = organisationId, Report = update, SecurityLevelId = s.SecurityLevelId, IsReadOnly = s.IsReadOnly });
                            }
                            else
                            {
                                existingShare.IsReadOnly = s.IsReadOnly;
                            }
                        }
                    });
                });
            _unitOfWork.SaveChanges();
            return existing;
        }

        public void UpdateRunCount(long organisationId, long id)
        {
            // Runs are counted per staff member, so without a current staff record nothing is
            // changed or saved.
            var currentUser = _unitOfWork.Staff.Current(organisationId);
            if (currentUser == null)
            {
                return;
            }
            // A negative id records a run of library template -id through the template-runs
            // repository. A positive id updates the report's own per-contact run counter.
            if (id < 0)
            {
                _unitOfWork.ReportTemplateRuns.Update(organisationId, currentUser.Id, (-1 * id));
            }
            else
            {
                _unitOfWork.Reports.Update(organisationId, id,
                update =>
                {
                    if (update.ReportRuns == null)
                    {
                        update.ReportRuns = new List<ReportRun>();
                    }
                    var run1 = update.ReportRuns.Where(r => r.ContactId == currentUser.Id).FirstOrDefault();
                    if (run1 == null)
                    {
                        // A new counter starts at 0 and is incremented straight away, so a
                        // contact's first run is stored as 1.
                        run1 = new ReportRun { OrganisationId = organisationId, Report = update, ContactId = currentUser.Id, Count = 0 };
                        update.ReportRuns.Add(run1);
                    }
                    run1.Count++;
                });
            }
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Delete a report
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns>Deleted report</returns>
        public Report Delete(long organisationId, long id)
        {
            var report = _unitOfWork.Reports.GetById(organisationId, id);
            SecurityMatrix matrix = _securityService.FindForOrganisationByIdForCurrentUser(organisationId);
            // Deletion is allowed only for the user whose user name matches the report's
            // CreatedBy, or for an organisation administrator. A report that does not exist
            // returns null without an error or a delete.
            if (report != null && report.CreatedBy != _unitOfWork.CurrentUser.UserName && !matrix.Administrator)
            {
                throw new System.UnauthorizedAccessException(Strings.YouHaveAttemptedToAccessAPageOrPerformAnActionOutsideYourPermissions);
            }
            if (report != null)
            {
                _unitOfWork.Reports.Delete(organisationId, id);
                _unitOfWork.SaveChanges();
            }
            return report;
        }

        /// <summary>
        /// Get a list of reports taking into account any criteria provided
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="criteria"></param>
        /// <returns>List of reports</returns>
        public IList<Report> Get(long organisationId, FilterCriteria criteria)
        {
            var list = _unitOfWork.Reports.Get(organisationId, criteria);

            // Load tags
            var reportIdList = list.Select(d => d.Id).ToList();
            // Tags for all listed reports come from one call as a dictionary keyed by report Id.
            // Reports with no entry keep the Tags value they were loaded with.
            Dictionary<long, string> reportTags = _tagService.GetTagsForParents(organisationId, (int)WellKnownConstants.WellKnownObjectTypes.Reports, reportIdList);
            foreach (var item in list)
            {
                if (reportTags.ContainsKey(item.Id))
                {
                    item.Tags = reportTags[item.Id];
                }
            }
            return list;
        }

        public Report FindByLayoutId(long organisationId, string layoutId) => this._unitOfWork.Reports.GetByLayoutId(organisationId, layoutId);

        /// <summary>
        /// Remove starring a report
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="starredReportId"></param>
        /// <returns>The version of the report actually starred by the current contact</returns>
        public StarredReport RemoveStar(long organisationId, long starredReportId)
        {
            // The star is looked up by its own id but deleted by its (report, contact) pair. This
            // method does not call SaveChanges, and it returns null when no star is found.
            var starRemoved = _unitOfWork.StarredReports.Get(organisationId, starredReportId);
            if (starRemoved != null)
            {
                _unitOfWork.StarredReports.Delete(organisationId, starRemoved.ReportId, starRemoved.ContactId);
            }
            return starRemoved;
        }

        /// <summary>
        /// Star a report
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="reportId"></param>
        /// <returns>Version of the report actually starred by the current contact</returns>
        public StarredReport AddStar(long organisationId, long reportId)
        {
            // Get the current staff member
            var currentStaff = _unitOfWork.Staff.Current(organisationId);
            // Stars belong to a staff member, so without one no star is created and null is
            // returned. This method does not call SaveChanges either.
            if (currentStaff == null)
            {
                return null;
            }
            return _unitOfWork.StarredReports.Create(organisationId, reportId, currentStaff.Id);
        }

        public void UpdateTemplateStar(long organisationId, long reportId, bool isStarred)
        {
            var currentStaff = _unitOfWork.Staff.Current(organisationId);
            if (currentStaff == null)
            {
                return;
            }
            // Sets or clears this staff member's star on the template according to isStarred, then
            // saves.
            _unitOfWork.ReportTemplateStars.Update(organisationId, currentStaff.Id, reportId, isStarred);
            _unitOfWork.SaveChanges();
        }

        public ReportResult RunReport(IReportCriteria reportCriteria)
        {
            // The user's original ProjectSummaryFinancials flag is saved before anything changes,
            // so the finally block can put it back.
            SecurityMatrix securityMatrix = this.SecurityMatrix(reportCriteria.OrganisationId);
            bool userHasProjectSummaryFinancials = false;
            try
            {
                // Only users with admin-like privileges should see "actual costs"
                userHasProjectSummaryFinancials = securityMatrix.ProjectSummaryFinancials;

                // Tweak security matrix for admittedly hackish purposes if this is a staff expense report
                if (reportCriteria.IsStaffExpenseReport)
                {
                    // Staff expense reports run with ProjectSummaryFinancials forced on. The
                    // finally block restores the saved value whether the query returns or throws.
                    securityMatrix.ProjectSummaryFinancials = true;
                }

                // For a negative id a transient Report is built from library template -ReportId,
                // with one layout carrying the template's design. Nothing is saved for it.
                if (reportCriteria.ReportId < 0)
                {
                    var report = new Report
                    {
                        Id = reportCriteria.ReportId
                    };
                    // The layout collection is made non-null before the template layout is added.
                    if (report.ReportLayouts == null)
                    {
                        report.ReportLayouts = new List<ReportLayout>();
                    }
                    var template = this.GetTemplateById(reportCriteria.OrganisationId, (-1 * reportCriteria.ReportId));
                    if (template == null)
                    {
                        throw new Exception("Unable to locate report (" + reportCriteria.ReportId + ") in library");
                    }
                    report.Title = template.Title;
                    report.Description = template.Description;
                    report.Tags = template.Tags;
                    report.ReportLayouts.Add(new ReportLayout()
                    {
                        OrganisationId = reportCriteria.OrganisationId,
                        Design = template.CurrentDesign,
                        Report = report
                    });
                    // ForceActualCosts from the criteria is applied only on this template path.
                    // Stored reports run with their design as saved.
                    report.CurrentDesign.ForceActualCosts = reportCriteria.ForceActualCosts;
                    return _unitOfWork.ReportsQuery.RunReport(reportCriteria, report, securityMatrix);
                }
                else
                {
                    var existing = _unitOfWork.Reports.GetById(reportCriteria.OrganisationId, reportCriteria.ReportId);
                    // Runs the stored report as loaded. Unlike GetById, this lookup does not throw
                    // when the report is missing.
                    return _unitOfWork.ReportsQuery.RunReport(reportCriteria, existing, securityMatrix);
                }
            }
            catch (Exception)
            {
                // Logs a trace line and rethrows with `throw;`, which keeps the original stack
                // trace. The finally block still runs.
                TraceLogger.LogTrace("Exception occurred in RunReport");
                throw;
            }
            finally
            {
                // Restore the security matrix tweaked above for staff expense reports
                if (reportCriteria.IsStaffExpenseReport)
                {
                    securityMatrix.ProjectSummaryFinancials = userHasProjectSummaryFinancials;
                }
            }
        }

        /// <summary>
        /// Export a report result as an Excel workbook
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="reportId"></param>
        /// <param name="reportResult"></param>
        /// <returns>Binary representation of the excel workbook</returns>
        public byte[] ExcelReport(long organisationId, long reportId, ReportResult reportResult)
        {
            List<ReportDesignColumn> columns = new List<ReportDesignColumn>();
            DataTable reportResultsDataTable;
            // Column headers come from the template design for negative ids and the report design
            // for positive ids. That design's HideRows setting decides how the result is flattened
            // into a DataTable. GetTemplateById and GetById throw for missing ids.
            if (reportId < 0)
            {
                var template = this.GetTemplateById(organisationId, (-1 * reportId));
                columns = this.ProcessColumnHeaders(organisationId, template.CurrentDesign).Columns.ToList();
                reportResultsDataTable = reportResult.AsDataTable(columns, template.CurrentDesign.HideRows);
            }
            else
            {
                var report = this.GetById(organisationId, reportId);
                columns = this.ProcessColumnHeaders(organisationId, report.CurrentDesign).Columns.ToList();
                reportResultsDataTable = reportResult.AsDataTable(columns, report.CurrentDesign.HideRows);
            }
            // The workbook bytes include the result's warning message.
            return _excelWorkbook.ExportData(reportResultsDataTable, reportResult.WarningMessage).Workbook;
        }

        /// <summary>
        /// Export a report result as a PDF document
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="reportId"></param>
        /// <param name="reportResult"></param>
        /// <returns>Binary representation of the PDF document</returns>
        public byte[] PdfReport(long organisationId, long reportId, ReportResult reportResult, WellKnownConstants.ReportPaperSize pageSize = default(WellKnownConstants.ReportPaperSize))
        {
            // Returns null, not an error, when the organisation does not exist.
            var org = _unitOfWork.Organisations.GetById(organisationId);
            if (org == null)
            {
                return null;
            }
            Report report = null;
            BlobDownloadModel logoStream;
            // For a negative id a transient Report carrying only the title, description and design
            // is built from the template. For a positive id the stored report is loaded.
            if (reportId < 0)
            {
                var template = this.GetTemplateById(organisationId, (-1 * reportId));
                if (template != null)
                {
                    report = new Report()
                    {
                        Title = template.Title,
                        Description = template.Description,
                        CurrentDesign = template.CurrentDesign
                    };
                }
            }
            else
            {
                report = _unitOfWork.Reports.GetById(organisationId, reportId);
            }
            // Logo lookup failures are swallowed, and the PDF is then built without a logo.
            try
            {
                var logoFileName = _unitOfWork.Organisations.GetById(organisationId).ReportLogo;
                logoStream = filesService.GetBlob("reportlogo", logoFileName);
            }
            catch (Exception)
            {
                logoStream = null;
            }
            // The printed filter summary comes from the run's actual filters (see
            // GetFilterString), and headers are resolved before the landscape Excel workbook is
            // built.
            report.FilterDisplay = GetFilterString(reportResult.ReportFilters);
            report.CurrentDesign = ProcessColumnHeaders(organisationId, report.CurrentDesign);
            var excelResponse = _excelWorkbook.ExportLandscapeReportResult(report, reportResult, logoStream == null ? null : logoStream.BlobStream, pageSize);
            // The Excel export reports success through Result. Only a successful workbook is
            // converted to PDF, and a failed one throws.
            if (excelResponse.Result)
            {
                return pdfConverter.CreatePDFFromExcel(excelResponse.Workbook);
            }
            else
            {
                throw new Exception("failed to generate Pdf report");
            }
        }

        /// <summary>
        /// A report without a design is left as it is. Otherwise the design is read first, then
        /// ReportLayouts is cleared, and then the processed design is assigned to CurrentDesign.
        /// </summary>
        public void ProcessColumnHeaders(long organisationId, Report report)
        {
            if (report.CurrentDesign == null)
            {
                return;
            }
            var design = report.CurrentDesign;
            var processedDesign = ProcessColumnHeaders(organisationId, design);
            report.ReportLayouts = null;
            report.CurrentDesign = processedDesign;
        }

        /// <summary>
        /// Builds the readable filter summary printed on PDFs. Filters within a group are joined by
        /// " OR " inside parentheses, and groups are joined by " AND ". For example, groups [Status
        /// EQUALS 'Open'] and [Amount IS GREATER THAN '5'] produce " (Status EQUALS 'Open') AND
        /// (Amount IS GREATER THAN '5')". A null or empty list gives an empty string.
        /// </summary>
        private string GetFilterString(List<ReportDesignFilterGroup> filterGroups)
        {
            string result = string.Empty;
            if (filterGroups != null && filterGroups.Count > 0)
            {
                foreach (var filterGroup in filterGroups)
                {
                    string currentRowString = "(";
                    for (int filterIndex = 0; filterIndex < filterGroup.Filters.Count; filterIndex++)
                    {
                        ReportDesignFilter filter = filterGroup.Filters[filterIndex];
                        // Filters with no column or header add no text of their own.
                        if (string.IsNullOrWhiteSpace(filter.Column) || string.IsNullOrWhiteSpace(filter.Header))
                        {
                            continue;
                        }
                        if (filterIndex > 0)
                        {
                            currentRowString += " OR ";
                        }
                        // Any filter type or operation not listed here adds no text.
                        switch (filter.FilterType)
                        {
                            case "LIST":
                            case "STRINGLIST":
                                // Each selected item is written as its own "Header Operation
                                // 'Description' " phrase, one after another with no separator.
                                foreach (var filterNumberId in filter.Ids)
                                {
                                    currentRowString += filter.Header + " " + filter.Operation + " '" + filterNumberId.Description + "' ";
                                }
                                break;

                            case "STRING":
                                currentRowString += filter.Header + " " + filter.Operation + " '" + filter.Value1 + "'";
                                break;

                            case "BOOL":
                            case "INVERSEBOOL":
                                currentRowString += filter.Header + " " + filter.Operation;
                                break;

                            case "NUMBER":
                                switch (filter.Operation)
                                {
                                    case "EQUALS":
                                    case "IS LESS THAN":
                                    case "IS LESS THAN FIELD":
                                    case "IS EQUAL OR LESS THAN":
                                    case "IS EQUAL OR LESS THAN FIELD":
                                    case "IS GREATER THAN":
                                    case "IS GREATER THAN FIELD":
                                    case "IS EQUAL OR GREATER THAN":
                                    case "IS EQUAL OR GREATER THAN FIELD":
                                        // Number1 uses the default ToString, so its format follows
                                        // the current culture.
                                        currentRowString += filter.Header + " " + filter.Operation + " '" + filter.Number1.ToString() + "'";
                                        break;

                                    case "IS BETWEEN":
                                        currentRowString += filter.Header + " " + filter.Operation + " '" + filter.Number1.ToString() + "' AND '" + filter.Number2.ToString() + "'";
                                        break;
                                }
                                break;

                            case "DATE":
                            case "DATEASINT":
                                switch (filter.Operation)
                                {
                                    case "EQUALS":
                                    case "IS BEFORE":
                                    case "IS AFTER":
                                        // Integer-encoded dates are turned back into dates and
                                        // printed in "d MMM yyyy" form.
                                        currentRowString += filter.Header + " " + filter.Operation + " '" + filter.DateAsInt1.IntToDate().ToString("d MMM yyyy") + "'";
                                        break;

                                    case "IS BETWEEN":
                                        currentRowString += filter.Header + " " + filter.Operation + " '" + filter.DateAsInt1.IntToDate().ToString("d MMM yyyy") + "' AND '" + filter.DateAsInt2.IntToDate().ToString("d MMM yyyy") + "'";
                                        break;

                                    case "TODAY":
                                    case "TOMORROW":
                                    case "YESTERDAY":
                                    case "THIS WEEK":
                                    case "NEXT WEEK":
                                    case "LAST WEEK":
                                    case "LAST FORTNIGHT":
                                    case "THIS MONTH":
                                    case "NEXT MONTH":
                                    case "LAST MONTH":
                                    case "THIS QUARTER":
                                    case "NEXT QUARTER":
                                    case "LAST QUARTER":
                                    case "THIS YEAR":
                                    case "NEXT YEAR":
                                    case "LAST YEAR":
                                        // Relative periods print as, for example, "Due IS THIS
                                        // WEEK".
                                        currentRowString += filter.Header + " IS " + filter.Operation;
                                        break;

                                    case "IN THE PREVIOUS # DAYS":
                                        // The "#0" format prints the day count as a whole number,
                                        // so 7 prints as "7".
                                        currentRowString += filter.Header + " IN THE PREVIOUS " + filter.Number1.ToString("#0") + " DAYS";
                                        break;

                                    case "IS LESS THAN # DAYS AGO":
                                        currentRowString += filter.Header + " IS LESS THAN " + filter.Number1.ToString("#0") + " DAYS AGO";
                                        break;

                                    case "IS MORE THAN # DAYS AGO":
                                        currentRowString += filter.Header + " IS MORE THAN " + filter.Number1.ToString("#0") + " DAYS AGO";
                                        break;

                                    case "IS BETWEEN # DAYS AGO":
                                        currentRowString += filter.Header + " IS BETWEEN " + filter.Number1.ToString("#0") + " AND " + filter.Number2.ToString("#0") + " DAYS AGO.";
                                        break;
                                }
                                break;
                        }
                    }
                    currentRowString += ")";
                    // A group in which no filter wrote anything yields "()" and is left out of the
                    // summary.
                    if (!string.IsNullOrWhiteSpace(currentRowString) && currentRowString != "()")
                    {
                        if (result != string.Empty)
                        {
                            result += " AND ";
                        }
                        result += " " + currentRowString;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Get available fields for custom reporting
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="table"></param>
        /// <returns></returns>
        public ReportTable GetTableConfiguration(long organisationId, string table)
        {
            // Returns null for an unknown table. Otherwise each join is checked by loading its
            // target table's configuration, which is one lookup per join.
            var result = _unitOfWork.Reports.GetTableConfiguration(organisationId, table);
            if (result == null)
            {
                return null;
            }
            // Iterates over a ToList copy so joins can be removed from result.Joins during the
            // loop. A join is dropped when its target table has no configuration, no columns, or
            // is hidden.
            result.Joins.ToList().ForEach(join =>
            {
                var joinTable = join.TableName;
                var joinRecord = _unitOfWork.Reports.GetTableConfiguration(organisationId, joinTable);
                if (joinRecord == null || joinRecord.Columns.Count == 0 || joinRecord.IsHidden)
                {
                    result.Joins.Remove(join);
                }
            });
            return result;
        }

        /// <summary>
        /// Get available fields for custom reporting
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public List<ReportTable> GetTableConfigurations(long organisationId)
        {
            // Tables with no columns are left out of the list.
            return _unitOfWork.Reports.GetTableConfigurations(organisationId).Where(r => r.Columns.Count > 0).ToList();
        }

        public List<ReportDesignFilterId> FilterValues(long organisationId, ReportDesignFilter filterColumn)
        {
            // Selectable id and description values for a list filter. GetTemplateById uses these
            // to re-resolve saved selections.
            return _unitOfWork.ReportsQuery.FilterValues(organisationId, filterColumn);
        }

        public List<ReportDesignFilterStringId> FilterStringValues(long organisationId, ReportDesignFilter filterColumn)
        {
            return _unitOfWork.ReportsQuery.FilterStringValues(organisationId, filterColumn);
        }

        public List<ReportDesignFilterStringId> GetStringDropdownListValues(long organisationId, ReportDesignFilter filterColumn)
        {
            return _unitOfWork.ReportsQuery.GetStringDropdownListValues(organisationId, filterColumn);
        }

        /// <summary>
        /// Get all current report categories.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        public List<string> GetAllCategories(long organisationId)
        {
            return this._unitOfWork.ReportCategories.All(organisationId);
        }

        public void CacheReportResult(string key, ReportResult data)
        {
            // Only the first entry in Data is measured. Its own rows are counted first, then its
            // nested groups, and caching is abandoned as soon as the total goes over the limit.
            // For example, 4000 rows with subgroups of 800 and 300 reaches 4800 and then 5100, so
            // nothing is cached.
            if (data.Data != null && data.Data.Count > 0)
            {
                var reportGroup = data.Data.FirstOrDefault();
                if (reportGroup != null)
                {
                    var projectedRowCount = reportGroup.Rows.Count;
                    if (projectedRowCount > REPORT_ROWS_MAX_CACHE)
                    {
                        return;
                    }
                    foreach (var group in reportGroup.Groups)
                    {
                        projectedRowCount += this.GetRowCount(group);
                        if (projectedRowCount > REPORT_ROWS_MAX_CACHE)
                        {
                            return;
                        }
                    }
                    if (projectedRowCount <= REPORT_ROWS_MAX_CACHE)
                    {
                        // cache the result in memory so we don't have to recalculate if the user just changes the view
                        ApplicationDataCache.SetMinutes(key, data, 3);
                    }
                }
            }
        }

        /// <summary>
        /// Counts rows in the group and all its descendants depth-first. It returns early once the
        /// running total exceeds the limit, so the value it returns then is a partial count, but it
        /// is still over the limit, which is all the caller checks.
        /// </summary>
        private int GetRowCount(ReportGroup reportGroup)
        {
            int result = reportGroup.Rows.Count;
            if (reportGroup.Groups.Count == 0)
            {
                return result;
            }
            foreach (var group in reportGroup.Groups)
            {
                result += this.GetRowCount(group);
                if (result > REPORT_ROWS_MAX_CACHE)
                {
                    return result;
                }
            }
            return result;
        }
        /// <summary>
        /// Download report, Get queued job ready
        /// </summary>
        public long CreateUserJobQueue(long organisationId, string username, long reportId, string reportName)
        {
            var report = this._unitOfWork.Reports.GetById(organisationId, reportId);

            // A new download job starts Pending at 0% with the first-stage message. Result holds a
            // small JSON text with the report name, which UpdateUserQueueJob later rewrites.
            var userQueue = new UserJobQueue
            {
                OrganisationId = organisationId,
                Username = username,
                JobType = WellKnownConstants.UserQueueJobTypes.Download,
                ReportsProgress = true,
                PercentageComplete = 0,
                MessageText = "(1/4) Your report is now in the queue.",
                ParentObjectType = (int)WellKnownConstants.WellKnownObjectTypes.Reports,
                ParentObjectId = reportId,
                Status = WellKnownConstants.UserQueueJobStatus.Pending,
                Closed = false,
                Result = "{ \"name\": \"" + reportName + "\"}"
            };
            this._unitOfWork.UserJobQueue.Create(userQueue);
            this._unitOfWork.SaveChanges();
            // The job's Id is read after SaveChanges and returned as the queue id for later
            // progress updates.
            return userQueue.Id;
        }

        public void AddReportToQueue(long organisationId, long reportId, ReportExportCriteria reportExportCriteria)
        {
            Organisation organisationModel = this._unitOfWork.Organisations.GetById(organisationId);
            // The export is handed off by posting the criteria to the organisation's export
            // endpoint, addressed by slug. For example, slug "demo" and report 42 give
            // "/Api/v2/Organisation/demo/Reports/42/Export".
            this._apiTaskReportsRepository.Post(string.Format("/Api/v2/Organisation/{0}/Reports/{1}/Export", organisationModel.Slug, reportId), reportExportCriteria);
        }

        /// <summary>
        /// Update queued job record once completed successfully/failed
        /// </summary>
        public void UpdateUserQueueJob(
            long queueId,
            WellKnownConstants.UserQueueJobStatus status,
            int percentComplete,
            string message,
            string reportName,
            string reportUrl = null
            )
        {
            // A completion time is stamped for Error or when a report URL is given. Any other update clears CompletedAt.
            DateTime? completedDate = null;
            if (status == WellKnownConstants.UserQueueJobStatus.Error || reportUrl != null)
                completedDate = DateTime.UtcNow;

            this._unitOfWork.UserJobQueue.Update(queueId, jobRecordToUpdate =>
            {
                jobRecordToUpdate.Status = status;
                jobRecordToUpdate.PercentageComplete = percentComplete;
                jobRecordToUpdate.MessageText = message;
                jobRecordToUpdate.CompletedAt = completedDate;
                // Setting the status back to Pending reopens the job. Any other status keeps the
                // job's current Closed value.
                jobRecordToUpdate.Closed = status == WellKnownConstants.UserQueueJobStatus.Pending ? false : jobRecordToUpdate.Closed;
                // When a download URL is given, it is added to the Result JSON next to the name.
                // Otherwise Result holds only the name.
                if (reportUrl != null)
                    jobRecordToUpdate.Result = "{ \"name\": \"" + reportName + "\",\"downloadUrl\": \"" + reportUrl + "\"}";
                else
                    jobRecordToUpdate.Result = "{ \"name\": \"" + reportName + "\"}";
            });
            this._unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Send Notification
        /// </summary>
        public void SendExportCompletedNotification(
            long organisationId,
            long reportId,
            long staffId,
            string fileName,
            string reportUrl,
            bool sendEmail
            )
        {
            try
            {
                // All attribute values are formatted with the invariant culture. The expiry of 720
                // hours matches the 720 passed to GetDownloadUrl in UploadReport.
                this.notificationProcessorService.New(new NotificationMessage
                {
                    MessageType = "REPORT_EXPORT_COMPLETED",
                    SendEmail = sendEmail,
                    Attributes = new System.Collections.Generic.Dictionary<string, string> {
                                {"Report.Id", reportId.ToString(CultureInfo.InvariantCulture)},
                                {"Organisation.Id", organisationId.ToString(CultureInfo.InvariantCulture)},
                                {"BaseUrl", ConfigurationManager.AppSettings["BaseUrl"]},
                                {"Report.Url", reportUrl.ToString(CultureInfo.InvariantCulture)},
                                {"Report.FileName", fileName.ToString(CultureInfo.InvariantCulture)},
                                {"Staff.Id", staffId.ToString(CultureInfo.InvariantCulture)},
                                {"Report.ExpiryInHours", 720.ToString(CultureInfo.InvariantCulture)},
                            }
                });
            }
            catch (Exception ex)
            {
                // Notification failures are logged and swallowed, so a failed notification does
                // not fail the export that called this.
                TraceLogger.LogTrace("Error Sending Report export completed notification -> " + ex.Message);
                TraceLogger.LogException(ex);
            }
        }
        public string UploadReport(long organisationId, long staffId, string fileName, byte[] file)
        {
            var org = this._unitOfWork.Organisations.GetById(organisationId);
            var containerName = org.Slug;
            //check if the temp folder is already there ot not
            var folder = this._unitOfWork.Folders.GetStaffFolderByName(organisationId, staffId, Strings.TemporaryFiles);

            //if the temp folder is not there then create new
            if (folder == null)
            {
                // When the staff member has no temporary-files folder, one is created for them
                // with the first security level whose BaseAccessLevel is 1. It is saved straight
                // away so the folder has an Id for the document below.
                var securityLevel = this._unitOfWork.SecurityLevels.GetAccessLevelsOnly(organisationId).Where(level => level.BaseAccessLevel == 1).FirstOrDefault();
                folder = new Folder { Name = Strings.TemporaryFiles, StaffId = staffId, SecurityStaffId = staffId, SecurityLevelId = securityLevel.Id };
                folder = this._unitOfWork.Folders.Create(organisationId, folder);
                this._unitOfWork.SaveChanges();
            }
            var memoryStream = new MemoryStream(file);
            //download report and save in the temp file
            var repordDocument = this.documentsService.AddDocument(
                    organisationId,
                    null,
                    null,
                    staffId,
                    fileName,
                    folder.Name,
                    folder.Id,
                    null,
                    memoryStream,
                    null,
                    null,
                    null
                );
            // Of the document's versions that are not checked out, the one with the highest Id is
            // treated as the latest, and its unique name is used to build a download URL with the
            // same 720 expiry value as the notification.
            var lastVersion = repordDocument.DocumentVersions.Where(o => o.CheckOutDate == null).OrderByDescending(a => a.Id).Take(1).FirstOrDefault();
            return this.filesService.GetDownloadUrl(repordDocument.BlobContainerName, lastVersion.UniqueName, fileName, 720);
        }

        public string GetReportTitle(long organisationId, long reportId)
        {
            string result = null;
            // A negative id reads the title of library template -reportId. Both lookups throw when
            // the record is missing, so this never returns a title for an unknown id.
            if (reportId < 0)
            {
                result = this.GetTemplateById(organisationId, (-1 * reportId)).Title;
            }
            else
            {
                result = this.GetById(organisationId, reportId).Title;
            }
            return result;
        }
    }
}
