/*
 * Declares report template storage that, unlike most repositories here, takes no organisationId
 * except in IsUnique.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface IReportTemplatesRepository
    {
        IPagingList<ReportTemplate> GetPaged(ReportTemplateCriteria criteria);
        ReportTemplate GetById(long id);
        ReportTemplate GetByTitle(string title);
        /// <summary>
        /// The callback receives the ReportTemplate instance that the implementation supplies;
        /// Update works the same way for an existing id.
        /// </summary>
        ReportTemplate Create(Action<ReportTemplate> onCreated);
        ReportTemplate Update(long id, Action<ReportTemplate> onUpdate);
        ReportTemplate Delete(long id);
        void RemoveShares(ReportTemplate reportTemplate);
        /// <summary>
        /// organisationId is a nullable long here, so null is a valid argument.
        /// </summary>
        bool IsUnique(long id, string title, long? organisationId);
    }
}
