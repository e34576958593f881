/*
 * Copies contact statuses, contacts, personnel and project statuses from a legacy account database
 * into an organisation's current data. For each legacy row it migrates, it records a key
 * translation that links the legacy id to the new id. Later steps look up translations that
 * earlier steps wrote. Contacts need the category, invoice-term, employee and contact-status
 * translations, and personnel need the contact translations, so the methods must run in that
 * order. A missing translation leaves a contact field unset, but a missing parent contact stops
 * personnel migration with an exception.
 */
namespace Bralario.Business.Admin.Concrete
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Abstract;
    using Data.Abstract;
    using Data.Abstract.Legacy;
    using L10n;
    using Logging;
    using Models;
    using Models.Admin.Legacy;
    using Models.Common;
    using Models.Legacy;
    using Models.Models.Legacy;

    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Maps each legacy contact status that has no translation yet, either to an existing
        /// status with the same name or to a newly created one, and writes a "contactstatus"
        /// translation. Legacy statuses that already have a translation are left untouched, so
        /// running it again adds nothing for them.
        /// </summary>
        private void migrateContactStatus(AccountConnection connection, long organisationId)
        {
            var statuses = _legacyUnitOfWork.ContactStatus.FindAll(connection);
            var contactStatuses = _unitOfWork.ContactStatus.GetAll(organisationId).ToList();
            // Loaded once before the loop and never reloaded, so only translations that existed
            // before this call count as already migrated.
            var keys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contactstatus", organisationId).ToList();


            // With no legacy statuses, the organisation gets the default onboarded set and no
            // translations are written. Contacts then fall back to the default-status lookup in
            // migrateContacts.
            if (statuses.Count == 0)
            {
                _unitOfWork.ContactStatus.Onboard(organisationId);
                _unitOfWork.SaveChanges();
                return;
            }

            statuses.ForEach(c =>
            {
                var key = keys.Where(k => k.LegacyId == c.Id).FirstOrDefault();

                if (key == null)
                {
                    key = new KeyTranslation()
                    {
                        LegacyId = c.Id,
                        Table = "contactstatus",
                        OrganisationId = organisationId
                    };

                    // Names are compared with ==, which is ordinal and case-sensitive. The list is
                    // not refreshed after a create, so two legacy statuses with the same new name
                    // each produce their own status.
                    var match = contactStatuses.Where(r => r.Name == c.Name).FirstOrDefault();

                    if (match != null)
                    {

                        key.KeylongValue = (int)match.Id;
                        _legacyUnitOfWork.KeyTransations.Create(key);
                        // The return only leaves this item's lambda, so ForEach moves on to the
                        // next legacy status.
                        return;
                    }

                    // IsDefault is true only when the legacy name is exactly "Active". The legacy
                    // Transactions flag becomes AllowNewTimesheets.
                    var newContactStatus = new Models.ContactStatus()
                    {
                        IsActive = c.Active,
                        Name = c.Name,
                        OrganisationId = organisationId,
                        IsDefault = c.Name == "Active",
                        AllowNewBills = c.Bills,
                        AllowNewInvoices = c.Invoices,
                        AllowNewProjects = c.Projects,
                        AllowNewTimesheets = c.Transactions,
                        ContactIsActive = c.ContactIsActive
                    };

                    match = _unitOfWork.ContactStatus.Create(newContactStatus);

                    // Changes are saved before match.Id is read, because that id is what the
                    // translation stores.
                    _unitOfWork.SaveChanges();

                    key.KeylongValue = (int)match.Id;

                    // The translation is added through the legacy unit of work, and this method
                    // does not save that unit of work itself.
                    _legacyUnitOfWork.KeyTransations.Create(key);
                }
            });
        }

        /// <summary>
        /// Creates one new contact per legacy contact that migrateMissingRows hands to the
        /// callback, then returns the key with the new contact id. Name, type, address, phone,
        /// invoice term, roles, account manager and status are all filled from the legacy row and
        /// the translation lists.
        /// </summary>
        private void migrateContacts(AccountConnection connection, long organisationId)
        {
            // Reset runs before any lists are read, so this migration starts from a fresh
            // unit-of-work state.
            _unitOfWork.Reset();
            var contacts = _legacyUnitOfWork.Contacts.FindAll(connection);
            var salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
            var contactCategories = _legacyUnitOfWork.ContactCategories.FindAll(connection);
            var contactStatuses = _unitOfWork.ContactStatus.GetAll(organisationId).ToList();

            // All translation lists are loaded once up front. A lookup that finds no translation
            // silently leaves the matching field unset instead of failing.
            var categoryKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("categories", organisationId).ToList();
            var invoiceTermKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("invoiceterms", organisationId).ToList();
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var accountKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contactstatus", organisationId).ToList();
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();

            migrateMissingRows(contacts, connection, "contacts", (item, key) =>
            {
                // The salutation is looked up per row by the legacy salutation value rather than
                // taken from the cached list.
                var sal = _unitOfWork.Salutations.Find(organisationId, item.Salutation);

                var contact = _unitOfWork.Contacts.Create(organisationId, createdContact =>
                {
                    // Companies keep the legacy Name. Individuals get "First Last" trimmed, so
                    // FirstName "Ann" with an empty LastName gives "Ann".
                    var fullName = item.IsCompany
                        ? item.Name
                        : $"{item.FirstName} {item.LastName}".Trim();

                    createdContact.Name = fullName;
                    createdContact.CardId = item.CardID;
                    createdContact.LastName = item.LastName;
                    createdContact.FirstName = item.FirstName;

                    if (item.IsCompany)
                    {
                        createdContact.ContactTypeId = ContactType.Company;
                    }
                    else
                    {
                        createdContact.ContactTypeId = ContactType.Individual;
                    }

                    // The email passes through prepareEmail before it is stored.
                    createdContact.Email = prepareEmail(item.Email);
                    createdContact.Website = item.Web;
                    createdContact.AccountCode = item.AccountName;
                    createdContact.ABN = item.ABN;
                    createdContact.ACN = item.ACN;
                    createdContact.Salutation = sal;
                    createdContact.SecurityLevelId = null;

                    createdContact.CreatedDate = item.CreatedUTC;
                    createdContact.CreatedBy = item.CreatedBy;
                    createdContact.UpdatedDate = item.UpdatedUTC;
                    createdContact.UpdatedBy = item.UpdatedBy;

                    createdContact.AddressHome.Address1 = item.Address1;
                    createdContact.AddressHome.Address2 = item.Address2;
                    createdContact.AddressHome.Town = item.Town;
                    createdContact.AddressHome.State = item.State;
                    createdContact.AddressHome.ZipCode = item.PostCode;
                    createdContact.AddressHome.Country = item.Country;

                    createdContact.AddressPostal.Address1 = item.PostalAddress1;
                    createdContact.AddressPostal.Address2 = item.PostalAddress2;
                    createdContact.AddressPostal.Town = item.PostalTown;
                    createdContact.AddressPostal.State = item.PostalState;
                    createdContact.AddressPostal.ZipCode = item.PostalPostCode;
                    createdContact.AddressPostal.Country = item.PostalCountry;

                    createdContact.Phones.Mobile = item.Mobile;
                    createdContact.Phones.Phone = item.Phone;
                    // The legacy fax and "other" numbers have no fields of their own, so they go
                    // into Phone2 and Phone3.
                    createdContact.Phones.Phone2 = item.Fax;
                    createdContact.Phones.Phone3 = item.Other;

                    // An InvoiceTermID of 0 means the contact has no invoice term, and a nonzero
                    // id with no translation is also skipped.
                    if (item.InvoiceTermID != 0)
                    {
                        var invoiceTermKeyValue = invoiceTermKeys.Where(x => x.LegacyId == item.InvoiceTermID).FirstOrDefault();

                        if (invoiceTermKeyValue != null)
                        {
                            createdContact.InvoiceTermId = invoiceTermKeyValue.KeylongValue;
                        }
                    }

                    createdContact.CreatedDate = item.CreatedUTC;
                    createdContact.CreatedBy = item.CreatedBy;
                    createdContact.UpdatedDate = item.UpdatedUTC;
                    createdContact.UpdatedBy = item.UpdatedBy;

                    // Roles may come back null from Create, so an empty list is set up before
                    // category roles are added.
                    if (createdContact.Roles == null)
                    {
                        createdContact.Roles = new List<ContactRole>();
                    }

                    // Each legacy category link for this contact becomes a role, but only when the
                    // category has a "categories" translation. Untranslated categories are
                    // dropped.
                    var categories = contactCategories
                        .Where(i => i.ContactID == item.Id)
                        .ToList();

                    categories.ForEach(category =>
                    {
                        var keyValue = categoryKeys.Where(x => x.LegacyId == category.CategoryID).FirstOrDefault();

                        if (keyValue != null)
                        {
                            createdContact.Roles.Add(new ContactRole()
                            {
                                RoleId = keyValue.KeylongValue,
                                OrganisationId = organisationId,
                                Contact = createdContact,
                            });
                        }
                    });

                    // An AccountManagerID of 0 means no manager. Otherwise the legacy employee id
                    // is translated through the "employees" keys.
                    if (item.AccountManagerID != 0)
                    {
                        var keyValue = staffKeys.Where(x => x.LegacyId == item.AccountManagerID).FirstOrDefault();

                        if (keyValue != null)
                        {
                            createdContact.AccountManagerId = keyValue.KeylongValue;
                        }
                    }

                    // The status is chosen in three tiers. First the translated legacy status,
                    // then a default status whose ContactIsActive equals the legacy Active flag,
                    // then any status with that flag. For example, legacy status 7 translated to
                    // 12 picks status 12. With no translation and Active false, the first default
                    // inactive status is used. If nothing matches, ContactStatusId stays unset.
                    Models.ContactStatus defaultStatus = null;

                    var statusKeyValue = accountKeys.Where(c => item.ContactStatusID == c.LegacyId).FirstOrDefault();

                    if (statusKeyValue != null)
                    {
                        defaultStatus = contactStatuses.Where(c => c.Id == statusKeyValue.KeylongValue).FirstOrDefault();
                    }

                    if (defaultStatus == null)
                    {
                        defaultStatus = contactStatuses.Where(c => c.IsDefault && (c.ContactIsActive == item.Active)).FirstOrDefault();
                    }

                    if (defaultStatus == null)
                    {
                        defaultStatus = contactStatuses.Where(c => c.ContactIsActive == item.Active).FirstOrDefault();
                    }

                    if (defaultStatus != null)
                    {
                        createdContact.ContactStatusId = defaultStatus.Id;
                    }
                });

                // The flag is on only for this save and is reset right after, so later saves on
                // the same unit of work run with it off.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The new id is narrowed to int to fit KeylongValue.
                key.KeylongValue = (int)contact.Id;

                return key;
            }, () =>
            {
                // Reloads the cached salutation and status lists. migrateMissingRows decides when
                // this callback runs.
                salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
                contactStatuses = _unitOfWork.ContactStatus.GetAll(organisationId).ToList();
            }, suppressLogAttempt: true);
        }

        /// <summary>
        /// Creates a Personnel contact under its translated parent contact for each legacy
        /// personnel row, recording the new id under "personnel". Roles, invoice terms and account
        /// managers are not set here. Status uses only the default/active fallback, with no legacy
        /// status translation.
        /// </summary>
        private void migratePersonnel(AccountConnection connection, long organisationId)
        {
            _unitOfWork.Reset();
            var personnel = _legacyUnitOfWork.Contacts.FindAllPersonnel(connection);
            var contactStatuses = _unitOfWork.ContactStatus.GetAll(organisationId).ToList();
            // Contact translations are loaded once and not refreshed by the reload callback, so
            // migrateContacts must already have run.
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();

            migrateMissingRows(personnel, connection, "personnel", (item, key) =>
            {
                var sal = _unitOfWork.Salutations.Find(organisationId, item.Salutation);
                var parentContactKey = contactKeys.Where(c => c.LegacyId == item.ContactID).FirstOrDefault();

                // A personnel row whose parent contact has no translation aborts with an exception
                // instead of creating an orphan.
                if (parentContactKey == null)
                {
                    throw new Exception($"Failed to find the parent contact for personnel {item.ContactID}");
                }

                var contact = _unitOfWork.Contacts.Create(organisationId, createdContact =>
                {
                    var fullName = item.IsCompany
                        ? item.Name
                        : $"{item.FirstName} {item.LastName}".Trim();

                    createdContact.Name = fullName;
                    createdContact.CardId = item.CardID;
                    createdContact.LastName = item.LastName;
                    createdContact.FirstName = item.FirstName;
                    createdContact.ContactTypeId = ContactType.Personnel;
                    createdContact.Email = prepareEmail(item.Email);
                    // The legacy private email becomes the second email, through the same
                    // prepareEmail step.
                    createdContact.Email2 = prepareEmail(item.PrivateEmail);
                    createdContact.Website = item.Web;
                    createdContact.AccountCode = item.AccountName;
                    createdContact.ABN = item.ABN;
                    createdContact.ACN = item.ACN;
                    createdContact.Salutation = sal;
                    createdContact.ParentContactId = parentContactKey.KeylongValue;
                    createdContact.SecurityLevelId = null;
                    createdContact.Position = item.Position;

                    createdContact.CreatedDate = item.CreatedUTC;
                    createdContact.CreatedBy = item.CreatedBy;
                    createdContact.UpdatedDate = item.UpdatedUTC;
                    createdContact.UpdatedBy = item.UpdatedBy;

                    createdContact.AddressHome.Address1 = item.Address1;
                    createdContact.AddressHome.Address2 = item.Address2;
                    createdContact.AddressHome.Town = item.Town;
                    createdContact.AddressHome.State = item.State;
                    createdContact.AddressHome.ZipCode = item.PostCode;
                    createdContact.AddressHome.Country = item.Country;

                    // The postal address is copied, and UseAddress2 set, only when at least one of
                    // the six postal fields differs from the home address. Identical addresses
                    // leave AddressPostal empty.
                    if (!(item.Address1 == item.PostalAddress1
                        && item.Address2 == item.PostalAddress2
                        && item.Town == item.PostalTown
                        && item.State == item.PostalState
                        && item.PostCode == item.PostalPostCode
                        && item.Country == item.PostalCountry))
                    {
                        createdContact.UseAddress2 = true;
                        createdContact.AddressPostal.Address1 = item.PostalAddress1;
                        createdContact.AddressPostal.Address2 = item.PostalAddress2;
                        createdContact.AddressPostal.Town = item.PostalTown;
                        createdContact.AddressPostal.State = item.PostalState;
                        createdContact.AddressPostal.ZipCode = item.PostalPostCode;
                        createdContact.AddressPostal.Country = item.PostalCountry;
                    }

                    createdContact.Phones.Mobile = item.Mobile;
                    createdContact.Phones.Phone = item.Phone;
                    createdContact.Phones.Phone2 = item.Fax;
                    createdContact.Phones.Phone3 = item.Other;
                    // The private telephone, mobile and fax fill Phone4 to Phone6 after the
                    // business numbers.
                    createdContact.Phones.Phone4 = item.PrivateTel;
                    createdContact.Phones.Phone5 = item.PrivateMobile;
                    createdContact.Phones.Phone6 = item.PrivateFax;
                    // The legacy EndDate is carried over as the termination date.
                    createdContact.DateTermination = item.EndDate;

                    // A default status with a matching ContactIsActive is preferred, then any
                    // status with that flag. With no match, ContactStatusId stays unset.
                    var defaultStatus = contactStatuses.Where(c => c.IsDefault && (c.ContactIsActive == item.Active)).FirstOrDefault();

                    if (defaultStatus == null)
                    {
                        defaultStatus = contactStatuses.Where(c => c.ContactIsActive == item.Active).FirstOrDefault();
                    }

                    if (defaultStatus != null)
                    {
                        createdContact.ContactStatusId = defaultStatus.Id;
                    }
                });

                // Unlike the contact save, this save does not turn on SuppressTimestampUpdate.
                _unitOfWork.SaveChanges();

                key.KeylongValue = (int)contact.Id;

                return key;
            }, () =>
            {
                // Only the status list is reloaded, since salutations are looked up per row.
                contactStatuses = _unitOfWork.ContactStatus.GetAll(organisationId).ToList();
            });
        }

        /// <summary>
        /// Creates a new project status for each legacy project status passed to the callback,
        /// translating the legacy status type and recording the new id under "projectstatus".
        /// </summary>
        private void migrateProjectStatus(AccountConnection connection, long organisationId)
        {
            // The legacy rows are read through _legacyUnitOfWork.GetConnection(), while the
            // connection parameter is what gets passed on to migrateMissingRows.
            var projectStatuses = _legacyUnitOfWork.ProjectStatus.FindAll(_legacyUnitOfWork.GetConnection());
            var keys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectstatus", organisationId).ToList();

            migrateMissingRows(projectStatuses, connection, "projectstatus", (item, key) =>
            {
                var statusTypeId = (long)0;

                // Types 10, 20, 30 and 50 keep their value, legacy 40 becomes 60 and legacy 60
                // becomes 40. For example, a legacy type 40 row is created with StatusTypeId 60.
                switch (item.StatusTypeID)
                {
                    case 10:
                        statusTypeId = 10;
                        break;
                    case 20:
                        statusTypeId = 20;
                        break;
                    case 30:
                        // For one fixed legacy row id per case, the legacy description is replaced
                        // with a localized string before it becomes the new status name. This
                        // changes the legacy item object itself.
                        if (item.Id == 1000000002)
                        {
                            item.Description = Strings.PendingInvoice;
                        }
                        statusTypeId = 30;
                        break;
                    case 40:
                        if (item.Id == 1000000003)
                        {
                            item.Description = Strings.Complete;
                        }
                        statusTypeId = 60;
                        break;
                    case 50:
                        if (item.Id == 1000000004)
                        {
                            item.Description = Strings.Unsuccessful;
                        }
                        statusTypeId = 50;
                        break;
                    case 60:
                        if (item.Id == 1000000005)
                        {
                            item.Description = Strings.Hold;
                        }
                        statusTypeId = 40;
                        break;
                    default:
                        // Any other legacy type stops the migration with an exception naming the
                        // unknown type.
                        throw new Exception($"Custom status type not found: {item.StatusTypeID}");
                }

                var projectStatus = _unitOfWork.ProjectStatus.Create(organisationId, onCreate =>
                {
                    onCreate.Name = item.Description;
                    onCreate.IsActive = item.Active;
                    onCreate.StatusTypeId = statusTypeId;
                });

                // Changes are saved before projectStatus.Id is read into the key.
                _unitOfWork.SaveChanges();

                key.KeylongValue = (int)projectStatus.Id;

                return key;
            });
        }

        /// <summary>
        /// Uses the same type table as the switch in migrateProjectStatus. Any unknown legacy type
        /// returns 60 instead of throwing.
        /// </summary>
        private int mapStatusType(long legacyStatusType)
        {
            switch (legacyStatusType)
            {
                case 10:
                    return 10;
                case 20:
                    return 20;
                case 30:
                    return 30;
                case 40:
                    return 60;
                case 50:
                    return 50;
                case 60:
                    return 40;
                default:
                    return 60;
            }
        }
    }
}
