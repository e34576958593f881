/*
 * Declares the main data access surface for contacts, staff and personnel. It covers lookups,
 * paged and searched listings, creation and update through callbacks, uniqueness and in-use
 * checks, statistics upkeep, forecast recalculation, and maintenance of user-name links. Most
 * members take an organisation id first. Several others are keyed instead by a criteria object, an
 * email, a user name, an organisation slug or a bare contact id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactsRepository
    {
        void RebuildStatisticsDefaultRate(long organisationId, long rateId);
        bool BelongsToChats(long organisationId, long id);
        void ResetStatistics(long organisationId, long id);
        /// <summary>
        /// When source is omitted, it defaults to ResourcingRecalculationSource.ContactRelated from
        /// WellKnownConstants.
        /// </summary>
        void RecalculateForecastsAndResourcing(long organisationId, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.ContactRelated);
        void UpdateStatistics(long organisationId, long contactId);
        ContactStatistics GetContactStatisitcs(long OrganisationId, long ContactId);
        ContactStatistics GetPersonnelStatistics(long OrganisationId, long ContactId);
        IPagingList<Contact> GetPagedContacts(ContactListCriteria criteria);
        IList<Contact> GetAllContacts(long organisationId);
        IList<Contact> GetActiveStaff(long organisationId);
        IPagingList<Contact> GetPagedStaff(StaffCriteria criteria);
        void MergeContacts(long SourceContactId, long TargetContactId);
        void UpdateUserNameLinksForEmail(string email);
        Rate GetDefaultStaffRate(long organisationId, long staffId);
        /// <summary>
        /// The date is passed as a long named dateAsInt, not as a DateTime.
        /// </summary>
        StaffCost GetStaffCost(long organisationId, long staffId, long dateAsInt);

        void UpdateUserNameLinksForOrganisation(long organisationId);
        void UpdateUserNameLinksForUsername(string username);
        
        /// <summary>
        /// GetById is overloaded: this overload is scoped by organisation id, while the overload
        /// that takes only a contactId is not.
        /// </summary>
        Contact GetById(long organisationId, long id);
        List<Contact> MultipleById(long organistationId, List<long> ids);
        Contact GetByOrganisationSlugAndCardId(string organisationSlug, string cardId);
        Contact GetByNameAndCardId(long organisationId, string name, string cardId);

        /// <summary>
        /// Create receives no Contact from the caller, only an Action&lt;Contact&gt; named
        /// onCreated, so that callback is the only way the caller can set values on the new
        /// contact. The Contact is then returned.
        /// </summary>
        Contact Create(long organisationId, Action<Contact> onCreated);

        long GetActiveTotal(long organisationId);
        long GetSubContactsActiveTotal(long organisationId, long id);
        long GetSubOfficesActiveTotal(long organisationId, long id);

        long GetPersonnelActiveTotal(long organisationId, long id);
        /// <summary>
        /// The contact is found by organisation and id; the caller can change its fields only
        /// inside the onUpdating callback, and the resulting Contact is returned.
        /// </summary>
        Contact Update(long organisationId, long id, Action<Contact> onUpdating);
        List<EmailOrganisation> FindOrganisationsForEmail(string email);

        bool IsUniqueUniqueId(long organisationId, long id, string uniqueId);

        bool IsUniqueNameAndUniqueId(long organisationId, long id, string name, string uniqueId);

        /// <summary>
        /// Card ids are shaped by a prefix, a start number, a padding string and a length.
        /// GetMultipleUniqueCardIds takes the same inputs, plus how many ids are wanted and a
        /// skipList of strings.
        /// </summary>
        string GetUniqueCardId(long organisationId, string prefix, int start, string padding, int length);

        List<string> GetMultipleUniqueCardIds(long organisationId, string prefix, int start, string padding, int length, int numberOfRequiredIds, List<string> skipList);

        /// <summary>
        /// Staff ids take the same four shaping inputs as card ids, under staff-specific parameter
        /// names.
        /// </summary>
        string GetUniqueStaffId(long organisationId, string staffIdPrefix, int staffIdStart, string staffIdPadding, int staffIdPaddingLength);

        /// <summary>
        /// DeleteContact takes only a contactRelationId, while Delete takes an organisation id and
        /// a contact id, so the two are keyed differently.
        /// </summary>
        void DeleteContact(long contactRelationId);

        void Delete(long organisationId, long id);
        IList<ContactItem> GetActiveItemsWithoutSubContacts(long organisationId);
        IList<ContactHeader> GetAll(long organisationId);
        IList<Contact> GetAllStaff(long organisationId);

        IPagingList<Contact> GetContactsAndStaffWithSearch(long organisationId, ContactListCriteria criteria);
        IPagingList<ContactSummary> GetContactsAndStaffSummaryWithSearch(long organisationId, ContactListCriteria criteria);
        IPagingList<Contact> GetContactsAndStaffWithSearchExcludingNoEmails(long organisationId, FilterCriteria criteria);
        ContactHeader GetParentDetailsByContact(long organisationId, long contactId);

        IPagingList<ContactHeader> GetAllWithSearch(long organisationId, FilterCriteria criteria);
        IPagingList<ContactHeader> GetPagedAll(ContactListCriteria criteria);

        IList<ContactHeader> GetRecentSubContacts(long parentContactId, int? total);
        List<ContactSearchResult> SearchAllForCurrentUser(string search);

        Contact GetById(long contactId);
        ListItem GetItemById(long organisationId, long contactId);
        Contact GetContactByUserName(long organisationId, string userName);
        IPagingList<ContactView> GetPagedContactsForSearch(string userName, string search, long page, long pageSize);

        /// <summary>
        /// Each IsUsedFor method checks one kind of use (project, parent contact, invoice, bill or
        /// rate variation), so a full in-use check needs all of them.
        /// </summary>
        bool IsUsedForProject(long organisationId, long id);
        bool IsUsedForParentContact(long organisationId, long id);
        bool IsUsedForInvoice(long organisationId, long id);
        bool IsUsedForBill(long organisationId, long id);

        bool IsUsedForRateVariation(long organisationId, long id);

        /// <summary>
        /// Takes the contact id and a role id, and returns the Contact.
        /// </summary>
        Contact AddRoleIfNotExist(long organisationId, long id, long roleId);
        Contact GetByEmail(long OrganisationId, string email);

        Contact FindCompanyTypeContactByName(long organisationId, string name);
        IPagingList<ContactItemForImport> GetForImport(long organisationId, PagingCriteria pagingCriteria);
        Contact GetPersonnelByParentCompanyAndEmailAddress(long organisationId, long parentContactId, string emailAddress);
        List<Contact> GetAllByPrimaryEmail(long OrganisationId, string email);

        Contact GetByCardIdAndContactType(long organisationId, string cardId, long contactTypeId);

        /// <summary>
        /// Takes the contact's own id along with the email, so the check is made for that contact
        /// and not for the email alone.
        /// </summary>
        bool IsPrimaryEmailTaken(long organisationId, string primaryEmail, long id);

        Contact GetContactByUserNameForPortal(long organisationId, string userName, long projectId);
        List<Contact> GetByParentContactId(long organisationId, long parentContactId);
        Contact GetContactByIdWithCalAndCost(long organisationId, long contactId);

        IList<StaffDashboard> GetStaffForDashboard(long organisationId);

        /// <summary>
        /// Returns an IQueryable, so callers can add more LINQ operators before it is enumerated.
        /// includeStaff defaults to false.
        /// </summary>
        IQueryable<Contact> OrganisationContactsQueryable(long organisationId, bool includeStaff = false);

        IList<ListItem> GetParentContactList(long organisationId);
        long GetCountOfContactsReportToMe(long contactId);
        IPagingList<ContactSummary> GetStaffSummaryWithSearch(long organisationId, StaffSelectionCriteria criteria);
        /// <summary>
        /// Both contact ids are optional and default to null.
        /// </summary>
        IList<ListItem> GetAvailableParentContacts(long organisationId, long? currentContactId = null, long? parentContactId = null);

        /// <summary>
        /// Filters personnel by a DateTime lower bound named updateFromDate.
        /// </summary>
        IList<Contact> GetOrganisationPersonnelByUpdateDate(long organisationId, DateTime updateFromDate);
    }
}
