/*
 * Declares project-contact import. CreateJob and Parse take a project import job id together with
 * a DataTable of contacts. The other members take a job id to page rows, select or deselect
 * contacts, import, extract error records from the result and write the audit log. No queued
 * import member is declared here.
 */
using System.Collections.Generic;
using System.Data;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImportProjectContactService
    {
        string CreateJob(long organisationId, long loggedInUserId, string importProjectJobId, DataTable tableWithProjectContacts);
        void Parse(long organisationId, long loggedInUserId, string importProjectJobId, DataTable tableWithProjectContacts);
        IPagingList<ImportProjectContactRow> GetPaged(long organisationId, long loggedInUserId, string jobId, Bralario.Models.ImportContactsCriteria criteria);
        ImportProjectContactsResult Import(long organisationId, long loggedInUserId, string jobId);
        ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId);
        DataTable GetTableWithErrorRecords(ImportProjectContactsResult result);
        void DeselectContacts(long organisationId, long loggedInUserId, string jobId, List<long> contactIds);
        void SelectContacts(long organisationId, long loggedInUserId, string jobId, List<long> contactIds);
        /// <summary>
        /// The audit member takes a slug as well as the organisation, user and job ids.
        /// </summary>
        void AuditLogImportResult(long organisationId, string slug, long loggedInUserId, string jobId, ImportProjectContactsResult result);
    }
}
