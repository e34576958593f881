/*
 * Declares staff lookup and maintenance for an organisation. Depending on the member, staff come
 * back as Contact or as Staff, so callers must pick the method whose return type they need. Four
 * members remove child records from a staff member (overtime, rates, calendars and offices), and
 * each takes the child entity itself rather than an id.
 */
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Abstract
{

    public interface IStaffRepository
    {
        /// <summary>
        /// Takes only StaffCriteria, as do GetPaged and GetAll, so any organisation scoping has to
        /// come from the criteria.
        /// </summary>
        IList<Staff> GetStaffForBudget(StaffCriteria criteria);
        Contact Current(long organisationId);
        Contact ByUserName(long organisationId, string userName);
        Contact CreateStaff(long organisationId, Action<Contact> onCreated);
        IPagingList<Contact> GetPaged(StaffCriteria criteria);
        /// <summary>
        /// GetByIdFast, GetById and GetByIdCached take the same arguments and return Contact.
        /// Callers using named arguments must spell the first one organistaionId in GetByIdFast and
        /// GetById, but organisationId in GetByIdCached.
        /// </summary>
        Contact GetByIdFast(long organistaionId, long id);
        Contact GetById(long organistaionId, long id);
        Contact GetByEmail(long organistaionId, string email);
        Contact GetByIdCached(long organisationId, long id);
        int CountDirectReportsByStaffId(long organisationId, long id);
        int CountAccountsManagedByStaffId(long organisationId, long id);
        IList<Contact> All(long organisationId);
        IList<Staff> GetAll(StaffCriteria criteria);
        /// <summary>
        /// total is a nullable int, so null is accepted.
        /// </summary>
        IList<Staff> GetRecentStaff(long organisationId, int? total);
        Staff GetStaffById(long organistaionId, long id);
        IList<Contact> GetStaffByOrganisationId(long organisationId);
        IList<Contact> GetActiveStaffByOrganisationIdNoIncludes(long organisationId);
        /// <summary>
        /// Returns only a bool for an email, whereas GetByEmail returns the matching Contact.
        /// </summary>
        bool HasDuplicatedStaff(long organisationId, string email);
        void Edit(Staff staff);
        IList<ListItem> GetStaffEmailItems(long organisationId);
        IList<ListItem> GetOrganisationStaffItems(long organisationId);
        long GetActiveTotal(long organisationId);
        IList<Contact> GetAllWithCalendars(long organisationId);
        Contact GetByIdWithCalendar(long organisationId, long id);
        IList<Contact> GetResourcesForTask(long organisationId, long rateId);
        /// <summary>
        /// staffId is a string here, separate from the numeric id used elsewhere; IsUniqueStaffId
        /// and IsUniqueNameAndStaffId take both kinds.
        /// </summary>
        Contact GetByNameAndStaffId(long organisationId, string name, string staffId);       
        void Delete(long organisationId, long id);
        void DeleteStaffOvertime(StaffOvertime staffOvertime);
        void DeleteStaffRate(StaffRate staffRate);
        void DeleteCalendar(ContactCalendar calendar);
        long GetUserLevelId(long organisationId);
        Contact FindByUserName(long organisationId, string userName);
        bool IsUniqueStaffId(long organisationId, long id, string staffId);
        bool IsUniqueNameAndStaffId(long organisationId, long id, string name, string staffId);
        IList<ListItem> GetActiveOrganisationStaffItems(long organisationId);
        /// <summary>
        /// Takes a subscriptionId instead of an organisationId, together with a range for the
        /// update date.
        /// </summary>
        IList<Contact> GetStaffByUpdateDate(long subscriptionId, DateTime updateFromDate, DateTime updateToDate);
        IList<StaffRate> GetAllStaffRatesForOrganisation(long organisationId);
        /// <summary>
        /// Takes both organisationId and subscriptionId and returns a Staff rather than a Contact.
        /// </summary>
        Staff GetSubscriptionOwner(long organisationId, long subscriptionId);
        void UpdateStatistics(long organisationId, long staffId);
        IList<Contact> GetStaffByOrganisationIdWithCalendars(long organisationId);
        void DeleteStaffOffice(StaffOffice staffOffice);
    }
}
