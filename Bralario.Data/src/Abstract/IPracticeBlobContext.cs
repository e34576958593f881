/*
 * Extends IBlobContext and IDisposable with named blob sets, so instances should be disposed after
 * use. Some sets are scoped by organisation id, TemplateFileSet by template id, and the rest take
 * no argument.
 */
using Bralario.Infrastructure.Abstract;
using System;

namespace Bralario.Data.Abstract
{
    public interface IPracticeBlobContext : IBlobContext, IDisposable
    {
        /// <summary>
        /// forShared defaults to false, so omitting it asks for the non-shared set.
        /// </summary>
        IBlobSet DocumentSet(long organisationId, bool forShared = false);
        IBlobSet ContactLogoSet();
        IBlobSet UserImageSet();
        IBlobSet ReportLogoSet();
        IBlobSet TemplateFileSet(long templateId);
        IBlobSet WordTemplates(long organisationId);
        IBlobSet WordTemplateMigrations(long organisationId);
        IBlobSet NoteAttachment(long organisationId);
        IBlobSet NotificationSet();
        IBlobSet ImportContactsSet(long organisationId);
        IBlobSet DataExportSet(long organisationId);
        IBlobSet ForecastReportSet(long organisationId);
        void ClearAllSets();
    }
}
