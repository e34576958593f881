/*
 * Creates, updates and looks up an organisation's contacts and staff, queues their statistics
 * rebuilds, checks name and card-id uniqueness and generates new card ids. Create and Update both
 * let a caller-supplied callback fill in the contact. They then turn zero foreign keys into null,
 * call Clean, clear the organisation's cached timesheet summary and reset statistics for the
 * organisation, the parent contact and, on update, the contact itself. Resetting only clears the
 * contact's StatisticsUpdatedDate and queues a rebuild API task to run after the save. That task
 * ends up in UpdateStatistics, which writes the computed counts back through Update. Nothing here
 * calls SaveChanges, so new and changed entities are only tracked until the unit of work saves
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

using WellKnownConstants = Bralario.Infrastructure.WellKnownConstants;
using ContactTypes = Bralario.Infrastructure.Models.ContactTypeEnum;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
  public partial class ContactsRepository : EfRepository<IPracticeDbContext, Contact>, IContactsRepository
  {
    /// <summary>
    /// Staff of one organisation, with security level and salutation eager-loaded.
    /// </summary>
    private IQueryable<Contact> staffQuery(long organisationId)
    {
      return Context.Contacts
        .Where(x => x.OrganisationId == organisationId && x.IsStaff == true)
        .Include(s => s.SecurityLevel).Include(s => s.Salutation);
    }
    /// <summary>
    /// Every contact of the organisation, staff or not, with sub-contacts and project contacts also
    /// eager-loaded.
    /// </summary>
    private IQueryable<Contact> contactsAndStaffQuery(long organisationId)
    {
      return Context.Contacts
        .Where(x => x.OrganisationId == organisationId)
        .Include(s => s.SecurityLevel)
        .Include(s => s.Salutation)
        .Include(s => s.SubContacts)
        .Include(s => s.ProjectContacts);
    }

    /// <summary>
    /// Prefers the staff member's rate flagged IsDefault from the cached staff rates.
    /// </summary>
    public Rate GetDefaultStaffRate(long organisationId, long staffId)
    {
      Rate defaultRateForStaff = CacheStaffRates(organisationId)
        .Where(r => r.ContactId == staffId && r.IsDefault)
        .Select(s => s.Rate)
        .FirstOrDefault();

      // With no default rate, falls back to whichever rate for that staff member the cached
      // sequence yields first; the result is still null if the staff member has no rates.
      if (defaultRateForStaff == null)
      {
        defaultRateForStaff = CacheStaffRates(organisationId)
          .Where(r => r.ContactId == staffId)
          .Select(s => s.Rate)
          .FirstOrDefault();
      }

      return defaultRateForStaff;
    }

    /// <summary>
    /// Picks the most recent cost that has already started. With costs starting at 100 and 200, a
    /// dateAsInt of 150 gives the 100 row and 250 gives the 200 row. Anything below 100 gives null.
    /// </summary>
    public StaffCost GetStaffCost(long organisationId, long staffId, long dateAsInt)
    {
      return CacheStaffCosts(organisationId)
        .Where(r => r.ContactId == staffId && r.Start <= dateAsInt)
        .OrderByDescending(r => r.Start)
        .FirstOrDefault();
    }

    public Contact Create(long organisationId, Action<Contact> onCreated)
    {

      var organisation = _db.Organisations
        .Where(o => o.Id == organisationId)
        .AsQueryable()
        .FirstOrDefault();

      // Defaults for a new contact; the callback below runs afterwards and may override any of
      // them.
      var newContact = new Contact()
      {
        Organisation = organisation,
        ContactTypeId = (long)ContactTypes.ContactCompany,
        IsPublic = true,
        IsActive = true,
        IsStaff = false,
        SecurityLevelId = 0,
      };

      // Four empty addresses, one per contact address type (10, 40, 30, 20, labelled below). Each
      // takes the organisation's country and uses AddressTypeId 10.
      newContact.ContactAddress = new List<ContactAddress>
      {
        new ContactAddress
        {
          //Physical
          ContactAddressTypeId = 10,
          Address = new Address { AddressTypeId = 10, Country = organisation.Address.Country },
        },
        new ContactAddress
        {
          //Postal
          ContactAddressTypeId = 40,
          Address = new Address { AddressTypeId = 10, Country = organisation.Address.Country },
        },
        new ContactAddress
        {
          //Contact
          ContactAddressTypeId = 30,
          Address = new Address { AddressTypeId = 10, Country = organisation.Address.Country },
        },
        new ContactAddress
        {
          //Remit To
          ContactAddressTypeId = 20,
          Address = new Address { AddressTypeId = 10, Country = organisation.Address.Country },
        }
      };

      // The callback fills in the caller's fields before the normalisation below, so its zero ids
      // are still converted.
      onCreated(newContact);

      // Falls back to the organisation's active default status only when the callback set neither
      // the navigation property nor a non-zero id.
      if (newContact.ContactStatus == null && newContact.ContactStatusId.GetValueOrDefault(0) == 0)
        newContact.ContactStatus = _db.ContactStatus.Where(c => c.OrganisationId == organisationId && c.IsDefault == true && c.IsActive == true).FirstOrDefault();


      // A zero key from the callback is stored as no reference rather than as a key of 0; the same
      // applies to the next two keys.
      if (newContact.SalutationId == 0)
        newContact.SalutationId = null;


      if (newContact.AccountManagerId == 0)
        newContact.AccountManagerId = null;

      if (newContact.DefaultProjectNumberId == 0)
        newContact.DefaultProjectNumberId = null;

      // Clean runs after all fields are set so that it sees the final values before the entity is
      // tracked.
      newContact.Clean();
      _db.Contacts.Add(newContact);


      // Dropping this cache entry makes the next read rebuild the timesheet summary with the new
      // contact included.
      ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");

      // When API tasks are suppressed, the organisation and parent statistics are not reset.
      if (!_db.SuppressAPITasks)
      {
        _parentUnitOfWork.Organisations.ResetStatistics(organisationId);
        if (newContact.ParentContact != null)
        {
          ResetStatistics(newContact.ParentContact.OrganisationId, newContact.ParentContact.Id);
        }
      }
      return newContact;
    }


    /// <summary>
    /// Goes through Update, so the zero-key normalisation, role reconciliation and cache clearing
    /// also apply to this write.
    /// </summary>
    public void UpdateStatistics(long organisationId, long contactId)
    {
      _parentUnitOfWork.Contacts.Update(organisationId, contactId, contact =>
      {

        var statistics = new ContactStatistics();
        // Personnel contacts take their counts from a different statistics query than companies
        // and other contacts.
        if (contact.ContactTypeId == (long)ContactTypes.Personnel)
        {
          statistics = _parentUnitOfWork.Contacts.GetPersonnelStatistics(organisationId, contactId);
        }
        else
        {
          statistics = _parentUnitOfWork.Contacts.GetContactStatisitcs(organisationId, contactId);
        }

        contact.PersonnelCount = statistics.PersonnelCount;
        contact.SubOfficeCount = statistics.SubOfficeCount;
        contact.ActiveProjectCount = statistics.ActiveProjectCount;
        contact.CompletedProjectCount = statistics.CompletedProjectCount;
        contact.TotalInvoicesCount = statistics.InvoiceTotalCount;
        contact.InvoiceTotalIncTax = statistics.InvoiceTotal;
        contact.UnpaidInvoicesCount = statistics.UnpaidInvoiceTotalCount;
        contact.InvoiceOwingIncTax = statistics.UnpaidInvoiceTotal;
        contact.BillsCount = statistics.BillCount;
        contact.NotesCount = statistics.NoteCount;
        contact.DocumentsCount = statistics.DocCount;
        contact.ImagesCount = statistics.ImagesCount;
        contact.RateVariationsCount = statistics.RateVariationCount;

        //--------  get the dates ---------
        var invoicesOwing = _parentUnitOfWork.Invoices.GetOwing(organisationId, 0, contactId);
        // Without owing invoices both dates are cleared; otherwise each field gets the earliest
        // Date and DueDate among the owing invoices.
        if (invoicesOwing.Count == 0)
        {
          contact.MaxUnpaidInvoiceDate = null;
          contact.MaxUnpaidInvoiceDueDate = null;
        }
        else
        {
          contact.MaxUnpaidInvoiceDate = invoicesOwing.Min(x => x.Date);
          contact.MaxUnpaidInvoiceDueDate = invoicesOwing.Min(x => x.DueDate);
        }

        contact.StatisticsUpdatedDate = DateTime.UtcNow;
      });
    }


    /// <summary>
    /// Loads the contact with its roles, applies the caller's changes, normalises zero keys and
    /// reconciles roles against the stored rows.
    /// </summary>
    public Contact Update(long organisationId, long id, Action<Contact> onUpdating)
    {
      var contact = GetById(organisationId, id);
      // When the contact is not found, the callback is never invoked and the caller receives null.
      if (contact == null)
      {
        // the contact is null then we are not going to save any Changes.
        return null;
      }

      onUpdating(contact);

      if (contact.SalutationId == 0)
        contact.SalutationId = null;

      if (contact.AccountManagerId == 0)
        contact.AccountManagerId = null;

      if (contact.DefaultProjectNumberId == 0)
        contact.DefaultProjectNumberId = null;

      // Must run after the callback, because the callback may have replaced or added entries in
      // contact.Roles.
      contact = UpdateContactRoles(organisationId, contact);

      contact.Clean();

      ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");

      // Unlike Create, these resets are not gated by SuppressAPITasks; ResetStatistics itself
      // returns early when SuppressTimestampUpdate is set.
      _parentUnitOfWork.Organisations.ResetStatistics(organisationId);

      if (contact.ParentContact != null)
      {
        ResetStatistics(contact.ParentContact.OrganisationId, contact.ParentContact.Id);
      }

      ResetStatistics(contact.OrganisationId, contact.Id);

      return contact;
    }

    /// <summary>
    /// Clears the contact's StatisticsUpdatedDate and queues a staff or contact rebuild through the
    /// statistics job queue.
    /// </summary>
    public void ResetStatistics(long organisationId, long id)
    {
      if (_db.SuppressTimestampUpdate) return;

      // The delegate is the value factory for a one-minute in-memory entry keyed by organisation
      // and contact. While that entry exists, further resets of the same contact do not run it
      // again. The empty string is only the cached marker.
      ApplicationDataCache.InMemoryGetOrAddMinutes("reset_contact_statistics_org" + organisationId.ToString() + "_contact_" + id.ToString(), 1, () =>
       {
         var contact = GetByIdIncludeOrganisation(organisationId, id);
         if (contact != null)
         {
           contact.StatisticsUpdatedDate = null;

           // Staff and non-staff contacts are rebuilt by different API endpoints.
           if (contact.IsStaff)
           {
             _parentUnitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{contact.Organisation.Slug}/Statistics/{contact.Id}/RebuildStaff", new { id = id }, WellKnownConstants.JobQueueType.StatisticsApi);
           }
           else
           {
             _parentUnitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{contact.Organisation.Slug}/Statistics/{contact.Id}/RebuildContact", new { id = id }, WellKnownConstants.JobQueueType.StatisticsApi);
           }
         }

         return String.Empty;
       });
    }


    /// <summary>
    /// Queues one resourcing recalculation for the organisation, passing the source enum as an
    /// integer in the query string.
    /// </summary>
    public void RecalculateForecastsAndResourcing(long organisationId,
      WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.AutomaticStaffChange)
    {
      var organisation = _db.Organisations.Where(o => o.Id == organisationId).AsQueryable().FirstOrDefault();
      _parentUnitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{organisation.Slug}/Forecast/CalculateResourceConfig?recalcSource={((int)source)}", null, WellKnownConstants.JobQueueType.RecalculateResourcing);
    }



    /// <summary>
    /// Queues a staff statistics rebuild for every staff rate in the organisation that uses this
    /// rate as its default. The URL carries the contact id and the payload carries the staff-rate
    /// id.
    /// </summary>
    public void RebuildStatisticsDefaultRate(long organisationId, long rateId)
    {
      if (_db.SuppressTimestampUpdate) return;

      _db.StaffRates
        .Where(sr => sr.OrganisationId == organisationId && sr.RateId == rateId && sr.IsDefault)
        .ToList()
        .ForEach(sr =>
        {
          _parentUnitOfWork.PostApiTaskAfterSave($"/Api/v2/Organisation/{sr.Contact.Organisation.Slug}/Statistics/{sr.ContactId}/RebuildStaff", new { id = sr.Id }, WellKnownConstants.JobQueueType.StatisticsApi);
        });
    }

    public Contact AddRoleIfNotExist(long organisationId, long id, long roleId)
    {
      var contact = GetById(organisationId, id);
      // SingleOrDefault throws if the contact already holds the role more than once. The new role
      // is only added to the tracked collection.
      var existRole = contact.Roles.Where(r => r.RoleId == roleId).SingleOrDefault();
      if (existRole == null)
      {
        contact.Roles.Add(new ContactRole() { OrganisationId = contact.OrganisationId, RoleId = roleId, ContactId = contact.Id });
      }
      return contact;
    }

    /// <summary>
    /// Reconciles the roles the caller left on the contact with the stored ContactRole rows. For
    /// repeated RoleIds only the first entry is indexed.
    /// </summary>
    private Contact UpdateContactRoles(long OrganisationId, Contact contact)
    {
      Dictionary<long, ContactRole> roleIdAndRoleObj = new Dictionary<long, ContactRole>();

      if (contact.Roles != null)
        contact.Roles.ToList().ForEach(r =>
        {
          if (!roleIdAndRoleObj.ContainsKey(r.RoleId))
            roleIdAndRoleObj.Add(r.RoleId, r);
        });

      // Stored rows whose RoleId the caller no longer lists are marked Deleted.
      _db.ContactRoles.Where(a => a.ContactId == contact.Id).ToList()
        .ForEach(existingRole =>
        {
          if (!roleIdAndRoleObj.ContainsKey(existingRole.RoleId))
          {
            _db.Entry(existingRole).State = EntityState.Deleted;
            return;
          }

          var newRole = roleIdAndRoleObj[existingRole.RoleId];
          // An unsaved entry (Id 0) with the same RoleId as a stored row is replaced by that
          // stored entity, so no duplicate row is inserted. For example, with stored roles 5 and 7
          // and caller roles new 7 and new 9, role 5 is deleted, the stored 7 is kept and 9 is
          // inserted.
          if (newRole.Id == 0)
          {
            contact.Roles.Remove(newRole);
            contact.Roles.Add(existingRole);
          }
        });

      return contact;
    }


    /// <summary>
    /// Matches a non-staff person under one parent company by exact email; if several match, the
    /// first row returned wins.
    /// </summary>
    public Contact GetPersonnelByParentCompanyAndEmailAddress(long organisationId, long parentContactId, string emailAddress)
    {
      return Context.Contacts
        .Include(c => c.Roles)
        .Include(c => c.Salutation)
        .Include(c => c.ParentContact)
        .Where(x => x.OrganisationId == organisationId
                    && x.IsStaff == false
                    && x.ParentContactId == parentContactId
                    && x.Email == emailAddress).FirstOrDefault();
    }


    /// <summary>
    /// Roles are included because Update and AddRoleIfNotExist read and change contact.Roles.
    /// </summary>
    public Contact GetById(long organisationId, long id)
    {
      return Context.Contacts.Include("Roles").Where(c => c.OrganisationId == organisationId && c.Id == id).FirstOrDefault();
    }

    public Contact GetByIdIncludeOrganisation(long organisationId, long id)
    {
      return Context.Contacts.Include(c => c.Organisation).Where(c => c.OrganisationId == organisationId && c.Id == id).FirstOrDefault();
    }

    /// <summary>
    /// The id list becomes an IN filter; ids not found in the organisation are simply absent from
    /// the result.
    /// </summary>
    public List<Contact> MultipleById(long organistationId, List<long> ids)
    {
      return Context.Contacts.Include("Roles").Where(c => c.OrganisationId == organistationId && ids.Contains(c.Id) == true).ToList();
    }
    public List<Contact> GetByParentContactId(long organisationId, long parentContactId)
    {
      return Context.Contacts.Where(c => c.OrganisationId == organisationId && c.ParentContactId == parentContactId).ToList();
    }
    public Contact GetByOrganisationSlugAndCardId(string organisationSlug, string cardId)
    {
      return _db.Contacts.Where(c => c.Organisation.Slug == organisationSlug && c.CardId == cardId).FirstOrDefault();
    }

    /// <summary>
    /// A non-empty card id takes precedence, and the name is then ignored.
    /// </summary>
    public Contact GetByNameAndCardId(long organisationId, string name, string cardId)
    {
      if (!String.IsNullOrEmpty(cardId))
      {
        return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.CardId == cardId).FirstOrDefault();
      }
      else
      {
        return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.Name == name).FirstOrDefault();
      }
    }

    public Contact GetByCardIdAndContactType(long organisationId, string cardId, long contactTypeId)
    {
      // An empty or null card id returns null without querying.
      return !String.IsNullOrEmpty(cardId)
        ? _db.Contacts.Where(c => c.OrganisationId == organisationId && c.CardId == cardId && c.ContactTypeId == contactTypeId).FirstOrDefault()
        : null;
    }

    /// <summary>
    /// A value counts as taken if any other contact of the organisation uses it as either its
    /// CardId or its StaffId; the contact with the given id is excluded so that it can keep its own
    /// value.
    /// </summary>
    public bool IsUniqueUniqueId(long organisationId, long id, string uniqueId)
    {
      return !_db.Contacts.Where(c => c.OrganisationId == organisationId && (c.CardId == uniqueId || c.StaffId == uniqueId) && c.Id != id).Any();
    }

    /// <summary>
    /// Only non-staff contacts are compared. With no uniqueId, the name clashes only with contacts
    /// that also have no card id.
    /// </summary>
    public bool IsUniqueNameAndUniqueId(long organisationId, long id, string name, string uniqueId)
    {
      if (String.IsNullOrEmpty(uniqueId))
      {
        return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == false &&
              c.Name == name && String.IsNullOrEmpty(c.CardId) && c.Id != id).FirstOrDefault() == null;
      }
      return _db.Contacts.Where(c => c.OrganisationId == organisationId && c.IsStaff == false &&
            c.Name == name && c.CardId == uniqueId && c.Id != id).FirstOrDefault() == null;
    }

    /// <summary>
    /// Builds prefix + padding + number. With padding "0", paddingLength 5, position 42 and prefix
    /// "C", it repeats "0" three times to give "C00042". If the number has more digits than
    /// paddingLength, the repeat count is negative and Enumerable.Repeat throws.
    /// </summary>
    private string createUniqueID(string padding, int paddingLength, int position, string prefix)
    {
      var paddingVal = String.Concat(Enumerable.Repeat(padding, paddingLength - position.ToString().Length));
      return prefix + paddingVal + position.ToString();
    }

    public List<string> GetMultipleUniqueCardIds(long organisationId, string prefix, int start, string padding, int length, int numberOfRequiredIds, List<string> skipList)
    {
      var cardIdList = new List<string>();
      // Existing card ids plus the caller's skip list form the set of values that cannot be
      // returned.
      cardIdList = _db.Contacts.Where(c => c.OrganisationId == organisationId && c.CardId != null).Select(c => c.CardId).Distinct().ToList();

      if (skipList != null)
        cardIdList.AddRange(skipList);

      if (prefix == null) {

        prefix = "";
      }

      var reqPrefixLength = prefix.Length;
      // The numeric part has length minus the prefix length digits. For example, length 6 with
      // prefix "AB" allows 10^4 = 10000 values and padding to 4.
      int maxPossibleCombinations = (int)Math.Pow(10, length - reqPrefixLength);
      var paddingLength = length - reqPrefixLength;

      var position = start;
      var generatedCardIdList = new List<string>();
      // Position is incremented before use, so the first candidate is start + 1. Because positions
      // only increase, the ids returned in one call never repeat.
      while (generatedCardIdList.Count() < numberOfRequiredIds)
      {
        // Once position reaches the combination limit, generation stops with a ValidationException
        // instead of looping.
        if (position == maxPossibleCombinations)
        {
          throw new ValidationException("Unable to generate a new card id, check your configuration settings for maximum unique card ids.");
        }
        position = position + 1;
        var generatedCardId = createUniqueID(padding, paddingLength, position, prefix);
        if (!cardIdList.Contains(generatedCardId))
        {
          generatedCardIdList.Add(generatedCardId);
        }
      }
      return generatedCardIdList;
    }


  }



}
