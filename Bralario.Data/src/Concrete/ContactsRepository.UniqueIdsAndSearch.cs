/*
 * Generates the next free card or staff number for an organisation, and builds filtered,
 * name-sorted contact lists for paging. Both generators load every card and staff id already used
 * in the organisation into one list. They then count up from a start value until the candidate
 * built is absent from that list. The two searches start from an organisation-scoped query, add
 * one Where clause for each criteria option that is set, sort by name and call ToPagingList; null
 * criteria skip all filtering.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
    {
        /// <summary>
        /// Candidates come from createUniqueID, given the padding, the width left after the prefix,
        /// the counter and the prefix. Example: prefix "C" and length 6 give width 5 and a ceiling
        /// of 10^5 = 100000, so counters from start through 100000 are tried before a
        /// ValidationException.
        /// </summary>
        public string GetUniqueCardId(long organisationId, string prefix, int start, string padding, int length)
        {
            // Card and staff ids share one pool: both columns are read with nulls dropped and
            // merged into one in-memory list, so a new card id never equals a staff id already in
            // it.
            var taken = _db.Contacts
                            .Where(c => c.OrganisationId == organisationId && c.CardId != null)
                            .Select(c => c.CardId)
                            .Union(
                                    _db.Contacts
                            .Where(c => c.OrganisationId == organisationId && c.StaffId != null)
                            .Select(c => c.StaffId)
                            )
                            .Distinct()
                            .ToList()
                            ;
            // An empty padding becomes a single space, so createUniqueID never receives an empty
            // string; a null padding is passed on unchanged.
            if (padding == "")
            {
                padding = " ";
            }
            var prefixLength = string.IsNullOrEmpty(prefix) ? 0 : prefix.Length;
            // The ceiling is 10 raised to the number of positions left after the prefix, and that
            // count is also the width passed to createUniqueID.
            var maxUniqueIds = (int)Math.Pow(10, length - prefixLength);
            var paddingLength = length - prefixLength;
            var tryNext = start;
            var cardId = createUniqueID(padding, paddingLength, tryNext, prefix);
            while (taken.Contains(cardId))
            {
                // The counter is checked before it is incremented, so the candidate for the
                // ceiling itself is still built and tested; only when it too is taken does the
                // method throw.
                if (tryNext == maxUniqueIds)
                {
                    throw new ValidationException("Unable to generate a new card id, check your configuration settings for maximum unique card ids.");
                }
                tryNext++;
                cardId = createUniqueID(padding, paddingLength, tryNext, prefix);
            }
            return cardId;
        }

        /// <summary>
        /// Same search over the same combined pool of card and staff ids as GetUniqueCardId; only
        /// the exception message differs.
        /// </summary>
        public string GetUniqueStaffId(long organisationId, string prefix, int start, string padding, int length)
        {
            var taken = _db.Contacts
                            .Where(c => c.OrganisationId == organisationId && c.CardId != null)
                            .Select(c => c.CardId)
                            .Union(
                                   _db.Contacts
                            .Where(c => c.OrganisationId == organisationId && c.StaffId != null)
                            .Select(c => c.StaffId)
                            )
                            .Distinct()
                            .ToList()
                            ;
            if (padding == "")
            {
                padding = " ";
            }
            var prefixLength = string.IsNullOrEmpty(prefix) ? 0 : prefix.Length;
            var maxUniqueIds = (int)Math.Pow(10, length - prefixLength);
            var paddingLength = length - prefixLength;
            var tryNext = start;
            var staffId = createUniqueID(padding, paddingLength, tryNext, prefix);
            while (taken.Contains(staffId))
            {
                if (tryNext == maxUniqueIds)
                {
                    throw new ValidationException("Unable to generate a new staff id, check your configuration settings for maximum unique staff ids.");
                }
                tryNext++;
                staffId = createUniqueID(padding, paddingLength, tryNext, prefix);
            }
            return staffId;
        }

        /// <summary>
        /// Every set option narrows one composed query over contactsAndStaffQuery. A positive
        /// ProjectId replaces the contact's own active check with the active state of its project
        /// links, and a custom field filter adds a sub-query on stored values.
        /// </summary>
        public IPagingList<Contact> GetContactsAndStaffWithSearch(long organisationId, ContactListCriteria criteria)
        {
            var results = contactsAndStaffQuery(organisationId);
            if (criteria != null)
            {
                if (!string.IsNullOrWhiteSpace(criteria.Search))
                {
                    results = results.Where(x => x.Name.Contains(criteria.Search));
                }
                // ContactTypeIds is read without a null check, so non-null criteria must carry a
                // list; an empty list allows any contact type.
                if (criteria.ContactTypeIds.Count > 0)
                {
                    results = results.Where(x => criteria.ContactTypeIds.Contains(x.ContactTypeId));
                }
                // The user can select to filter by contacts within a specific company.
                if (criteria.ParentContactId > 0 && criteria.ProjectId == 0)
                {
                    // Runs only when ProjectId is 0. IncludeParent keeps the parent contact
                    // alongside its children; otherwise only contacts whose ParentContactId
                    // matches are kept.
                    if (criteria.IncludeParent)
                    {
                        results = results.Where(x => x.ParentContactId == criteria.ParentContactId || x.Id == criteria.ParentContactId);
                    }
                    else
                    {
                        results = results.Where(x => x.ParentContactId == criteria.ParentContactId);
                    }
                }
                // The project's contact links are loaded and filtered in memory, then reduced to
                // contact ids that the database query matches with Contains; an empty id list
                // leaves no results.
                if (criteria.ProjectId > 0)
                {
                    // Contacts associated with a specific project, inc. active/invoice/departments
                    var projectContactIds = new List<long>();
                    // All contacts for the supplied project. Some may be company departments.
                    var projectContacts = _parentUnitOfWork.ProjectContacts.GetByProjectId(organisationId, criteria.ProjectId).ToList();
                    // Active state, which includes departments
                    if (criteria.ProjectContactActiveState != true && criteria.ProjectContactActiveState != null)
                    {
                        // Only an explicit false selects inactive links; null and true both fall
                        // to the else branch and keep active links.
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsActive == (bool)criteria.ProjectContactActiveState).ToList();
                    }
                    else
                    {
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsActive == true).ToList();
                    }
                    // Only invoicing contacts, which includes departments
                    if (criteria.InvoiceContactsOnly)
                    {
                        projectContacts = projectContacts.Where(eachProjectContact => eachProjectContact.IsInvoice == true).ToList();
                    }
                    // Get a list of ids of contacts associated with the project
                    projectContactIds = projectContacts.Where(eachProjectContact => eachProjectContact.PersonnelContactId != null).Select(eachProjectContact => (long)eachProjectContact.PersonnelContactId).ToList();
                    // Links without a PersonnelContactId were dropped above, so they never match
                    // here; the organisation is checked again on the contact itself.
                    results = results.Where(c => c.OrganisationId == organisationId && projectContactIds.Contains(c.Id));
                }
                // The user can filter by staff members with the same or lower system access level ("seniority").
                if (criteria.MinSecurityLevel > 0)
                {
                    // Keeps contacts whose BaseAccessLevel is at least MinSecurityLevel: with 3,
                    // levels 3 and above stay while 1 and 2 go.
                    results = results.Where(x => x.SecurityLevel.BaseAccessLevel >= criteria.MinSecurityLevel);
                }
                // Staff may be active or inactive. The default is active.
                if (criteria.ProjectId <= 0)
                {
                    // Skipped when a project is selected, because the project branch already
                    // filtered on the links' active state. A null ActiveId keeps active contacts,
                    // and 0 (InActive) keeps inactive ones.
                    if (criteria.ActiveId == null)
                    {
                        results = results.Where(x => x.IsActive == true);
                    }
                    else if (criteria.ActiveId == (int)ActiveFilter.InActive)
                    {
                        results = results.Where(x => x.IsActive == false);
                    }
                }
                // CUSTOM FIELD FILTERING
                if (criteria.CustomFieldCriteria.CustomFieldFilterId > 0) // There is a chance that the custom field isn't being filtered upon - assume exclusive from project filter options for now.
                {
                    // Each case builds a deferred query of owner ids (ParentId); a data type with
                    // no case leaves it null and adds no filter. CustomFieldCriteria itself is
                    // read without a null check.
                    IQueryable<long> customFieldContactIds = null;
                    // Filter based on the selected custom field type
                    switch (criteria.CustomFieldCriteria.CustomFieldDataTypeId)
                    {
                        // 2 : Text
                        // Where CF = CF being filtered upon, and text contains text
                        case ((int)CustomFieldDataTypes.SingleLineText):
                            // Both sides are upper-cased, so the substring match ignores case: a
                            // stored "Blue Door" matches "door".
                            customFieldContactIds = _db.CustomFieldValues
                                .Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                              cfv.Value.ToUpper().Contains(criteria.CustomFieldCriteria.CustomFieldTextValue.ToUpper()))
                                .Select(cfv => cfv.ParentId);
                            break;
                        // 4 : Number, 6 : Currency
                        // Where CF = CF being filtered upon, and number is equal to supplied number
                        case ((int)CustomFieldDataTypes.Number):
                        case ((int)CustomFieldDataTypes.Currency):
                            // Number and currency share one exact equality test on NumericValue.
                            customFieldContactIds = _db.CustomFieldValues
                                .Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                              cfv.NumericValue == criteria.CustomFieldCriteria.CustomFieldNumberValue)
                                .Select(cfv => cfv.ParentId);
                            break;
                        // 3 : Date
                        // Where CF = CF being filtered upon, and date is equal to supplied date (times are not currently included in filtering)
                        case ((int)CustomFieldDataTypes.Date):
                            // TruncateTime drops the stored time, so a value saved at 14:30
                            // matches that day at midnight. A supplied value that carries its own
                            // time matches nothing.
                            customFieldContactIds = _db.CustomFieldValues
                                .Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                              DbFunctions.TruncateTime((DateTime?)cfv.DateValue) == criteria.CustomFieldCriteria.CustomFieldDateValue)
                                .Select(cfv => cfv.ParentId);
                            break;
                        // 5 : Select
                        // Where CF = CF being filtered upon, and Selection value is true
                        case ((int)CustomFieldDataTypes.Select):
                            // Matches when this field's stored value holds the single chosen
                            // option, read through the selection rows.
                            customFieldContactIds = _db.CustomFieldValueSelections
                                .Where(cfs => cfs.CustomFieldOptionId == criteria.CustomFieldCriteria.CustomFieldOptionId &&
                                              cfs.CustomFieldValue.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId)
                                .Select(cfs => cfs.CustomFieldValue.ParentId);
                            break;
                        // 1 : Multi-Select
                        // Where CF = CF being filtered upon, and Selection IDs in store = IDs of options supplied to criteria
                        case ((int)CustomFieldDataTypes.MultiLineSelect):
                            // long.Parse throws FormatException on an empty or non-numeric entry,
                            // such as the empty entry after a trailing comma.
                            var customFieldSelectionIds = criteria.CustomFieldCriteria.CustomFieldMultiSelections
                                .Split(',').ToList().Select(sel => long.Parse(sel)).ToList();
                            // Exact set match: every stored selection must be in the list and the
                            // counts must be equal. With "3,7", stored {3,7} matches, {3} fails
                            // the count and {3,7,9} fails All.
                            customFieldContactIds = _db.CustomFieldValues
                                .Where(cfv => cfv.CustomFieldId == criteria.CustomFieldCriteria.CustomFieldFilterId &&
                                              cfv.CustomFieldValueSelections.All(cfs => customFieldSelectionIds.Contains(cfs.CustomFieldOptionId)) &&
                                              cfv.CustomFieldValueSelections.Count() == customFieldSelectionIds.Count())
                                .Select(cfv => cfv.ParentId);
                            break;
                    }
                    if (customFieldContactIds != null)
                    {
                        // Contains on the IQueryable composes the ids into the main query as a
                        // sub-query instead of loading them separately.
                        results = results.Where(a => customFieldContactIds.Contains(a.Id));
                    }
                }

                // Both dates are lower bounds: a record created, or updated, at or after the
                // supplied instant is kept.
                if (criteria.CreatedDate.HasValue)
                {
                    results = results.Where(x => x.CreatedDate >= criteria.CreatedDate.Value);
                }
                if (criteria.UpdatedDate.HasValue)
                {
                    results = results.Where(x => x.UpdatedDate >= criteria.UpdatedDate.Value);
                }
            }

            // Sorting comes after every filter, and the ordered query goes to ToPagingList with
            // the criteria, which may be null here.
            results = results.OrderBy(c => c.Name);

            return results.ToPagingList(criteria, true);
        }

        /// <summary>
        /// Staff-only search over contacts with IsStaff set, with search, access-level,
        /// reporting-line and active filters, returning ContactSummary rows.
        /// </summary>
        public IPagingList<ContactSummary> GetStaffSummaryWithSearch(long organisationId, StaffSelectionCriteria criteria)
        {
            var results = Context.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == true);

            if (criteria != null)
            {
                if (!string.IsNullOrWhiteSpace(criteria.Search))
                {
                    results = results.Where(x => x.Name.Contains(criteria.Search));
                }
                // The user can filter by staff members with the same or lower system access level ("seniority").
                if (criteria.MinSecurityLevel > 0)
                {
                    results = results.Where(x => x.SecurityLevel.BaseAccessLevel >= criteria.MinSecurityLevel);
                }
                // A user with permissions can limit the list of staff, based on reporting hierarchy.
                // options.showAllStaff is the checkbox the user clicks to determine if the list is filtered to "Related" actively or not.
                if (!criteria.ShowAllStaff)
                {
                    // Keeps only direct reports of ReportsToId, one level deep;
                    // IncludeReportsToContact also keeps that contact. With ShowAllStaff true, or
                    // a ReportsToId of 0 or less, no reporting filter applies.
                    if (criteria.ReportsToId > 0)
                    {
                        if (criteria.IncludeReportsToContact) // Additionally return the reportsTo to the filter's result set
                        {
                            results = results.Where(x => x.ReportsToId == criteria.ReportsToId || x.Id == criteria.ReportsToId);
                        }
                        else
                        {
                            results = results.Where(x => x.ReportsToId == criteria.ReportsToId);
                        }
                    }
                }
                // Staff may be active or inactive. The default is active.
                if (criteria.ActiveId == null)
                {
                    // No project option bypasses this step: a null ActiveId keeps active staff and
                    // 0 keeps inactive staff.
                    results = results.Where(x => x.IsActive == true);
                }
                else if (criteria.ActiveId == (int)ActiveFilter.InActive)
                {
                    results = results.Where(x => x.IsActive == false);
                }
            }

            results = results.OrderBy(c => c.Name);

            // The projection is part of the query, so only these five columns are selected.
            var summaryResults = results.Select(c => new ContactSummary()
            {
                Id = c.Id,
                OrganisationId = c.OrganisationId,
                ContactTypeId = c.ContactTypeId,
                Email = c.Email,
                Name = c.Name,
            });

            // ToList runs the query and loads every matching summary, so the full result set is in
            // memory before ToPagingList receives it.
            var convertedResults = summaryResults.ToList();

            return convertedResults.ToPagingList(criteria);
        }
    }
}
