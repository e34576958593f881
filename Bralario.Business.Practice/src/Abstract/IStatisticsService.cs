/*
 * Declares statistics that are rebuilt and then read. The Rebuild methods return nothing for an
 * organisation, contact, staff member, timesheets or project. The readers return statistic
 * objects, and all but Organisation also take a slug before the organisation and entity ids.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStatisticsService
    {
        void RebuildOrganisation(long organisationId);

        void RebuildContact(long organisationId, long contactId);

        void RebuildStaff(long organisationId, long staffId);

        void RebuildTimesheets(long organisationId);

        void RebuildProject(long organisationId, long projectId);

        OrganisationStatistic Organisation(long organisationId);

        ProjectStatistics Project(string slug, long organisationId, long projectId);

        ContactStatistics Contact(string slug, long organisationId, long contactId);

        StaffStatistics Staff(string slug, long organisationId, long staffId);
    }
}
