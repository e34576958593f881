/*
 * Declares contact and staff operations: statistics, paged and searched listings, creation,
 * update, import, merging, conversion between contact types, activation, lookups by id, user name,
 * email or card id, and Word and Excel outputs. Most members take an organisation id first;
 * others, such as Search, IsStaffReportToMe, the single-argument Update and
 * GetByOrganisationSlugAndCardId, work from the entity, an id or a slug instead. IsDataImportMode
 * is a settable property, so it is state held on the service instance between calls.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IContactsService
    {
        ContactStatistics GetContactStatisitcs(long OrganisationId, long ContactId);
        ContactStatistics GetPersonnelStatistics(long OrganisationId, long ContactId);

        bool IsDataImportMode { get; set; }
        
        IPagingList<Contact> GetPaged(ContactListCriteria criteria, bool IncludeTags = false);
        
        IPagingList<ContactAudit> GetPagedAudits(long organisationId, long ContactId, FilterCriteria criteria);

        IList<Contact> All(long organisationId);

        IList<Contact> AllById(long organisationId, List<long> ContactIds);

        Contact CreateNew(long organisationId);

        /// <summary>
        /// Role ids and a tags string go alongside the contact; contactStatusId defaults to null so
        /// it can be left out.
        /// </summary>
        Contact Create(long organisationId, Contact contact, List<long> roleIds, string tags, long? contactStatusId = null);

        //Create for data Import only
        Contact CreateForImport(long organisationId, Contact contact, List<long> roleIds);

        Contact Update(Contact contact, List<long> roleIds, string tags);

        //Update with no tags or roles
        Contact Update(Contact contact);

        /// <summary>
        /// Takes and returns lists of ContactRow, so callers get rows back from the bulk card id
        /// change rather than a count.
        /// </summary>
        List<ContactRow> UpdateBulkCardId(long OrganisationId, List<ContactRow> ContactRows);

        Contact GetById(long organisationId, long id);
        Contact GetByOrganisationSlugAndCardId(string organisationSlug, string cardId);

        Contact GetByNameAndCardId(long organisationId, string name, string cardId);

        bool IsStaffReportToMe(long id);
        
        long Total(long organisationId);
        
        long TotalSubContacts(long organisationId, long id);

        long TotalSubOffices(long organisationId, long id);

        long TotalPersonnel(long organisationId, long id);

        IPagingList<Contact> GetContactsAndStaffWithSearch(long organisationId, ContactListCriteria criteria);

        IPagingList<ContactSummary> GetContactsAndStaffSummaryWithSearch(long organisationId, ContactListCriteria criteria);
        
        IPagingList<Contact> GetContactsAndStaffWithSearchExcludingNoEmails(long organisationId, FilterCriteria criteria);

        Contact SetActiveById(long organisatoinId, long id);

        Contact SetNotActiveById(long organisatoinId, long id);

        void UpdateUserNameLinksByOrganisationId(long organisationId);


        void ProvisionContactAfterImport(long organisationId, List<long> contactIds);

        bool IsPrimaryEmailTaken(long organisationId, string primaryEmail, long id);

        IPagingList<ContactHeader> GetPagedAll(ContactListCriteria criteria);

        IList<ContactHeader> GetAll(long organisationId);

        IPagingList<ContactHeader> GetAllWithSearch(long organisationId, FilterCriteria criteria);

        IList<ContactItem> GetActiveItemsWithoutSubContacts(long organisationId);

        /// <summary>
        /// total is nullable and defaults to 5, so a caller that omits it passes 5.
        /// </summary>
        IList<ContactHeader> GetRecentSubContacts(long parentContactId, int? total = 5);

        List<ContactSearchResult> Search(string search);
        void Delete(long organisationId, long id);

        /// <summary>
        /// Source and target contact ids share the same type, so the compiler will not catch them
        /// being swapped.
        /// </summary>
        void MergeContacts(long OrganisationId, long SourceContactId, long TargetContactId);

        /// <summary>
        /// ParentContactId and SalutationId are nullable, so a conversion can leave them unset; the
        /// name parts are passed as separate strings.
        /// </summary>
        Contact ConvertContact(long OrganisationId, long CurrentContactId, long NewContactTypeId, long? ParentContactId, long? SalutationId, String FirstName, String LastName, String Name);

        Contact GetByUserName(long OrganisationId, String userName);

        Contact GetByEmail(long OrganisationId, String email);

        Contact CreateContactFromInvite(long organisationId, long inviteId);

        /// <summary>
        /// The letter variant below adds a sender contact id; both take a WordTemplate, a folder
        /// name and a file name and return a Document.
        /// </summary>
        Document CreateContactDocument(long organisationId, WordTemplate template, long contactId, String folderName, String filename);

        Document CreateContactLetterDocument(long organisationId, WordTemplate template, long contactId, String folderName, String filename, long senderContactId);

        /// <summary>
        /// Works from a Contact object and a file name string rather than ids, so it takes no
        /// organisation id.
        /// </summary>
        String ReplaceTokensInFileName(Contact contact, String fileName);
        /// <summary>
        /// Returns the export as a byte array rather than a Document or a stream.
        /// </summary>
        byte[] ExportContactToExcel(long organisationId, long contactId);

        int GetCompanyContactCountByOrganisationId(long organisationId);

        IList<ListItem> GetParentContactList(long organisationId);

        IPagingList<ContactSummary> GetStaffSummaryWithSearch(long organisationId, StaffSelectionCriteria criteria);

        /// <summary>
        /// currentContactId and parentContactId both default to null, so the list can be requested
        /// with neither.
        /// </summary>
        IList<ListItem> GetAvailableParentContacts(long organisationId, long? currentContactId = null, long? parentContactId = null);
    }
}
