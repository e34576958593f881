/*
 * Declares per-contact starring of report templates within an organisation.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IReportTemplateStarRepository
    {     
        IList<ReportTemplateStar> All(long organisationId, long contactId);
        /// <summary>
        /// isStarred is passed explicitly, so one call shape serves both setting and clearing.
        /// </summary>
        void Update(long organisationId, long contactId, long reportTemplateId, bool isStarred);
    }
}
