/*
 * Declares staff management for an organisation. It covers listing and paging staff and managers,
 * lookups by id, email or name, creating, updating and deleting employees along with their rates,
 * costs, calendars, offices and overtimes, and audits, invitations, emails and documents.
 * IsDataImportMode is a settable property, so it is state held on the service instance rather than
 * passed per call.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Abstract
{
    public interface IStaffService
    {
        Staff GetSubscriptionOwner(long OrganisationId, long SubscriptionId);
        IList<Staff> GetStaffForBGudget(long organisationId);
        IList<Contact> GetAll(long organisationId);

        IList<Contact> GetAllManagersIncludingContact(long organisationId, long includingContactId);

        IList<Contact> GetAllActiveStaffReportingTo(long organisationId, long reportsToId);

        IList<Contact> GetAllProjectManagers(long organisationId);

        IList<Contact> GetAllActiveStaffForPrimaryOffice(long organisationId, long primaryOfficeId);
        
        IPagingList<Contact> GetPaged(long organisationId, StaffCriteria criteria);

        Contact CreateNewEmployee(long organisationId, bool userAccess);

        Contact GetByIdFast(long organistaionId, long id);

        Contact GetById(long organisationId, long id);

        Contact GetContactByEmail(long organisationId, string email);

        List<Contact> GetByIds(long organisationId, List<long> ids);

        /// <summary>
        /// A read/write property, so whatever value one caller sets stays on the same service
        /// instance for later calls.
        /// </summary>
        bool IsDataImportMode { get; set; }

        /// <summary>
        /// rates, staffCost, calendar and tags are required, while staffOffices is optional and
        /// defaults to null.
        /// </summary>
        Contact Create(long organisationId, Contact contact, bool sendEmail, List<StaffRate> rates, StaffCost staffCost, ContactCalendar calendar, string tags, List<StaffOffice> staffOffices = null);

        /// <summary>
        /// This overload adds tags and staffOfficeUpdates; its bool is named sendMail, and both
        /// overloads default it to false.
        /// </summary>
        Contact Update(Contact contact, string tags, bool sendMail = false, List<StaffOffice> staffOfficeUpdates = null);

        Contact Update(Contact contact, bool sendEmail = false);

        Contact UpdateRates(long organisationId, Contact contact, List<StaffRate> rates);

        void SetStaffToInactive();

        void CreateStaffDefaultFoldersAndDocuments(long organisationId, long contactId);
        
        List<StaffRow> UpdateBulkStaffId(long OrganisationId, List<StaffRow> StaffRows);

        Contact UpdateOvertimes(long organisationId, Contact contact, List<StaffOvertime> overtimes);

        StaffCost UpdateCost(long organisationId, StaffCost staffCost);

        void RollbackStaffCost(long organisationId, long id);

        Contact Delete(long organisationId, long id);

        IPagingList<StaffAudit> GetPagedAudits(long organisationId, long staffId, FilterCriteria criteria);

        long Total(long organisationId);

        /// <summary>
        /// The parameters are ordered id then organisationId, the reverse of most members here.
        /// </summary>
        void ResendInvitationEmail(long id, long organisationId);

        IList<Contact> GetResourcesForTask(long organisationId, long rateId);

        /// <summary>
        /// total is a nullable int and defaults to null.
        /// </summary>
        IList<Staff> GetRecentStaff(long organisationId, int? total = null);

        IList<ListItem> GetSecurityLevelItems(long organisationId);

        long GetUserLevelId(long organisationId);

        IList<ListItem> GetAllowItems();

        /// <summary>
        /// excludeStaffRelationId is optional and defaults to null.
        /// </summary>
        IList<Staff> GetAllStaff(long organisationId, long? excludeStaffRelationId = null);

        IList<Staff> GetAllStaffNoAdditionalTables(long organisationId);

        IList<StaffItem> GetAllStaffItems(long organisationId);

        /// <summary>
        /// Get paged projects for a given staff criteria
        /// </summary>
        IPagingList<ProjectHeader> GetPagedActiveProjects(long staffId, ProjectCriteria criteria);

        long GetTotalProjects(long organisationId, long staffId);

        void SendEmail(long organisationId, long id, string templateId);

        Document CreateStaffDocument(long organisationId, WordTemplate template, long staffId, string folderName, string filename);

        string ReplaceTokensInFileName(Contact contact, string fileName);

        StaffCost GetStaffCostById(long organisationId, long staffId, long costId);

        /// <summary>
        /// staffId is a string here, unlike the long staff ids elsewhere.
        /// </summary>
        Contact GetByNameAndStaffId(long organisationId, string name, string staffId);

        byte[] ExportStaffToExcel(long organisationId, long staffId);

        IList<StaffDashboard> GetStaffForDashboards(long organisationId);

        /// <summary>
        /// Takes a Contact rather than an organisationId and id.
        /// </summary>
        IList<Contact> GetDirectReportsRecursive(Contact contact);

        
        IList<Contact> GetAllActive(long organisationId);
    }
}
