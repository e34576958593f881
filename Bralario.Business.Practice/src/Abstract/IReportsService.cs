/*
 * Declares the reporting contract: listing and fetching reports and templates, creating, copying,
 * updating, sharing, starring and deleting them, running a report from criteria, and turning the
 * resulting ReportResult into Excel or PDF bytes. A queued export path sits beside it, with
 * methods to create a user job, queue a report, update the job's status and percentage, upload the
 * file and send a completion notification. Most members take an organisationId first.
 * GetPagedTemplates, GetTemplateByTitle, RunReport, CacheReportResult and UpdateUserQueueJob are
 * the exceptions and carry no organisation parameter.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Abstract
{
    public interface IReportsService
    {
        /// <summary>
        /// Takes the same FilterCriteria as Get, but returns an IPagingList rather than the plain
        /// IList that Get returns.
        /// </summary>
        IPagingList<Report> GetPaged(long organisationId, FilterCriteria criteria);
        IPagingList<ReportTemplate> GetPagedTemplates(ReportTemplateCriteria criteria);
        IList<Report> Get(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// AddStar is keyed by reportId, while RemoveStar takes a starredReportId, so removal needs
        /// the StarredReport's own id, not the report's.
        /// </summary>
        StarredReport AddStar(long organisationId, long reportId);
        StarredReport RemoveStar(long organisationId, long starredReportId);
        /// <summary>
        /// Unlike AddStar and RemoveStar, this returns nothing, and one bool chooses whether the
        /// template ends up starred or unstarred.
        /// </summary>
        void UpdateTemplateStar(long organisationId, long reportId, bool isStarred);
        ReportDesign ProcessColumnHeaders(long organisationId, ReportDesign design);
        Report GetById(long organisationId, long id);
        ReportTemplate GetTemplateByTitle(string title);
        ReportTemplate GetTemplateById(long organisationId, long id);
        /// <summary>
        /// This overload takes only an id named copyFromId, while the overload below takes a full
        /// Report model.
        /// </summary>
        Report Create(long organisationId, long copyFromId);
        Report Create(long organisationId, Report report);
        Report Update(long organisationId, Report report, ReportDesign design);
        Report UpdateShares(long organisationId, long id, List<ReportShare> shares);
        Report Delete(long organisationId, long id);
        Report Upsert(long organisationId, Report report);
        void UpdateRunCount(long organisationId, long id);
        Report FindByLayoutId(long organisationId, string layoutId);
        /// <summary>
        /// Takes only an IReportCriteria, so any organisation scoping must travel inside the
        /// criteria; its ReportResult is the type that ExcelReport, PdfReport and CacheReportResult
        /// accept.
        /// </summary>
        ReportResult RunReport(IReportCriteria reportCriteria);
        byte[] ExcelReport(long organisationId, long reportId, ReportResult reportResult);
        ReportTable GetTableConfiguration(long organisationId, string table);
        List<ReportTable> GetTableConfigurations(long organisationId);
        /// <summary>
        /// Callers that omit pageSize get WellKnownConstants.ReportPaperSize.Landscape_Unscaled.
        /// </summary>
        byte[] PdfReport(long organisationId, long reportId, ReportResult reportResult, WellKnownConstants.ReportPaperSize pageSize = WellKnownConstants.ReportPaperSize.Landscape_Unscaled);
        List<ReportDesignFilterId> FilterValues(long organisationId, ReportDesignFilter filterColumn);
        List<ReportDesignFilterStringId> FilterStringValues(long organisationId, ReportDesignFilter filterColumn);
        List<ReportDesignFilterStringId> GetStringDropdownListValues(long organisationId, ReportDesignFilter filterColumn);
        List<string> GetAllCategories(long organisationId);
        void CacheReportResult(string key, ReportResult data);

        /// <summary>
        /// Returns a long id, and UpdateUserQueueJob takes a long queueId with no organisationId.
        /// </summary>
        long CreateUserJobQueue(long organisationId, string username, long reportId, string reportName);
        void AddReportToQueue(long organisationId, long reportId, ReportExportCriteria reportExportCriteria);
        /// <summary>
        /// reportUrl is optional and defaults to null, so progress updates can omit it.
        /// </summary>
        void UpdateUserQueueJob(long queueId, WellKnownConstants.UserQueueJobStatus status, int percentComplete, string message, string reportName, string reportUrl = null);

        void SendExportCompletedNotification(long organisationId, long reportId, long staffId, string fielName, string reportUrl, bool sendEmail);
        string UploadReport(long organisationId, long staffId, string fileName, byte[] file);
        string GetReportTitle(long organisationId, long reportId);
    }

}
