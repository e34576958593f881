/*
 * Declares report storage: paged and filtered reads, callback-based Create and Update, lookup by
 * layout id, a title uniqueness check and table configuration.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Reports scoped by organisation.
    /// </summary>
    public interface IReportsRepository
    {
        IPagingList<Report> GetPaged(long organisationId, FilterCriteria criteria);
        Report GetById(long organisationId, long id);
        IList<Report> All(long organisationId);
        Report GetByLayoutId(long organisationId, string layoutId);
        IList<Report> Get(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// The callback receives the Report instance being created, and Update hands over the
        /// existing one in the same way.
        /// </summary>
        Report Create(long organisationId, Action<Report> onCreated);
        Report Update(long organisationId, long id, Action<Report> onUpdate);
        Report Delete(long organisationId, long id);
        /// <summary>
        /// Returns the same ReportTable type as IReportsConfigurationRepository.Find, with the same
        /// organisationId and table-name arguments.
        /// </summary>
        ReportTable GetTableConfiguration(long organisationId, string table);
        List<ReportTable> GetTableConfigurations(long organisationId);
        /// <summary>
        /// reportId is passed with the title so that the check is tied to one specific report.
        /// </summary>
        bool IsTitleUnique(long organisationId, long reportId, string title);
    }
}
