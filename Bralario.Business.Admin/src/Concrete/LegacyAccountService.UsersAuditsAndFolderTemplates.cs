/*
 * Migrates a legacy account's staff users, personnel history, project audits and contact folder
 * templates into an organisation's current records, and queues transmittal PDF jobs. Each migrate
 * method first loads the legacy rows and the lookups it needs: salutations, security levels, and
 * key translation lists that map legacy IDs to new IDs. It then passes them to migrateMissingRows
 * with a per-row callback that creates the new entity, saves it, writes the new ID onto the row's
 * KeyTranslation and returns that key. Personnel history and project audits look up rows from
 * earlier tables through those translations and throw when a translation is missing. Default
 * folder templates are onboarded when no contact or staff template exists.
 */
using Microsoft.ApplicationInsights;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Business.Common.Models;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Data.Concrete.Legacy;
using Bralario.Infrastructure;
using Bralario.Business.Admin.Concrete.Legacy;
using Bralario.Logging;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using static Bralario.Infrastructure.WellKnownConstants;
using Item = Bralario.Models.Admin.Legacy.Item;
using Folder = Bralario.Models.Admin.Legacy.Folder;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : Abstract.ILegacyAccountService
    {
        /// <summary>
        /// Builds a queue message for the first transmittal on the feed item and hands it to the
        /// transmittal queue repository. First() throws if createdFeedItem.Transmittal is empty, so
        /// the feed item must already carry a transmittal.
        /// </summary>
        private void QueueTranmittalPDFCreation(long organisationId, FeedItem createdFeedItem, bool isMigrationTransmittal = false)
    {
            TransmittalQueueMessage queueMessage = new TransmittalQueueMessage()
            {
                OrganisationId = organisationId,
                TransmittalId = createdFeedItem.Transmittal.First().Id,
                IsMigrationTransmittal = isMigrationTransmittal
            };

            var queue = JobQueueType.createTransmittalPDF.ToString();
            
            _txQueueRepository.AddMessageToQueue(queueMessage);
        }

        /// <summary>
        /// Turns each legacy employee into a staff contact. Every contact gets a status, security
        /// level, offices, a calendar, costs, rates and addresses. The new contact ID is stored on
        /// the "users" key translation.
        /// </summary>
        private void migrateUsers(Models.Legacy.AccountConnection connection, long organisationId)
        {
            // Salutations and security levels are loaded once and shared by every row; the second
            // callback reloads them.
            var users = _legacyUnitOfWork.Users(); 
            var salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
            var accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
            // Each user needs a security level, so the migration stops before any row when the
            // organisation has none.
            if (accessLevels.Count == 0)
                throw new Exception("Access levels have not been imported into the database");

            // Office translations map a legacy office ID to the new office ID, which is held in
            // KeylongValue.
            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();
            // The default office is the fallback for users none of whose legacy offices translate.
            var defaultOffice = _unitOfWork.Offices.GetDefaultOffice(organisationId);
            if (defaultOffice == null)
                throw new Exception("Unable to locate default office");

            // The callback sets SuppressTimestampUpdate itself around its own saves, while
            // migrateMissingRows is given supressTimestampUpdate false and disableForeignKeys
            // true.
            migrateMissingRows(
                users,
                connection,
                "users",
                (Models.Legacy.Employee item, Models.Models.Legacy.KeyTranslation key) => {
                    var newUser = _unitOfWork.Contacts.Create(organisationId, c => {
                        // Salutations are matched by case-sensitive string equality on the name.
                        salutations.Where(s => s.Name == item.Salutation).IfFirstExistsThen(salutation => {
                            c.Salutation = salutation;
                            c.SalutationId = salutation.Id;
                        });

                        c.IsStaff = true;
                        // Every migrated user gets this fixed Windows time zone ID, whatever their
                        // legacy settings.
                        c.TimezoneId = "AUS Eastern Standard Time";

                        c.ContactTypeId = 10; // individual
                        c.FirstName = item.Firstname;
                        c.LastName = item.Lastname;
                        // Trim drops the joining space when one part is empty. For example, "Ann"
                        // and "" give "Ann " and then "Ann".
                        c.Name = string.Format("{0} {1}", item.Firstname, item.Lastname).Trim();
                        c.DateEmployment = item.CreatedUTC;
                        // Inactive employees get a termination date equal to their legacy
                        // last-update time.
                        if (!item.Active)
                            c.DateTermination = item.UpdatedUTC;

                        if (c.Phones == null)
                            c.Phones = new Infrastructure.Models.Phones();

                        // The organisation is loaded again for every user. When it exists, its
                        // Address must be non-null, because its Country is copied into all four
                        // address types.
                        var orgainsation = _unitOfWork.Organisations.GetById(organisationId);
                        if (orgainsation != null)
                        {
                            c.ContactAddress = new List<ContactAddress>()
                            {
                                new ContactAddress() { ContactAddressTypeId = (int)ContactAddressType.Residential, Address = new Address() { AddressTypeId = (int)AddressType.DomesticAddress, Country = orgainsation.Address.Country } },
                                new ContactAddress() { ContactAddressTypeId = (int)ContactAddressType.Postal, Address = new Address() { AddressTypeId = (int)AddressType.DomesticAddress, Country = orgainsation.Address.Country } },
                                new ContactAddress() { ContactAddressTypeId = (int)ContactAddressType.Legal, Address = new Address() { AddressTypeId = (int)AddressType.DomesticAddress, Country = orgainsation.Address.Country } },
                                new ContactAddress() { ContactAddressTypeId = (int)ContactAddressType.Service, Address = new Address() { AddressTypeId = (int)AddressType.DomesticAddress, Country = orgainsation.Address.Country } }
                            };
                        }

                        // Ensure the default security level matches the legacy mapping
                        var userLevel = accessLevels.FindByBaseOrNoAccess(item.AccessLevel);
                        // If no level is found, this user's row fails with an exception naming the
                        // legacy access level.
                        if (userLevel == null)
                            throw new Exception($"Cannot find security level {item.AccessLevel}");

                        c.SecurityLevelId = userLevel.Id;
                        // SecurityLevelId was assigned just above, so the "?? 0" fallback is not
                        // reached here.
                        c.SecurityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, c.SecurityLevelId ?? 0);

                        // Inactive users take the organisation's default inactive status, and
                        // IsActive copies that status's ContactIsActive flag.
                        if (item.Active == false)
                        {
                            c.ContactStatus = _unitOfWork.ContactStatus.GetDefaultInActive(organisationId);
                            if (c.ContactStatus == null)
                                throw new Exception("Cannot find default inactive contact status to use for an staff");

                            c.ContactStatusId = c.ContactStatus.Id;
                            c.IsActive = c.ContactStatus.ContactIsActive;
                        }
                        else
                        {
                            // Active users take the default status. Unlike the inactive branch, a
                            // null default is not checked, so reading .Id would throw.
                            c.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
                            c.ContactStatusId = c.ContactStatus.Id;
                        }

                        // This picks the first rate with TypeId 1; when none exists, the default
                        // StaffRate is added with a null Rate.
                        var staffRate = _unitOfWork.Rates.All(organisationId).Where(r => r.TypeId == 1).FirstOrDefault();
                        c.StaffCosts = new List<StaffCost>();
                        // A single all-zero cost row covers the same Start and End span as the
                        // calendar below.
                        c.StaffCosts.Add(new StaffCost() { Start = 19010101, End = 99999999, StaffTypeId = 1, OrganisationId = organisationId, ActualCost = decimal.Zero, TargetProfit = decimal.Zero, CostPerHour = decimal.Zero, OverheadRate = decimal.Zero });
                        c.StaffRates = new List<StaffRate>();
                        c.StaffRates.Add(new StaffRate() { IsDefault = true, Rate = staffRate, OrganisationId = organisationId });
                        c.ContactCalendars = new List<ContactCalendar>();
                        // Weekdays get 8 hours each. Saturday and Sunday are copied from times,
                        // where they were never set, so they keep ContactCalendar's defaults.
                        var weekday = (decimal)8.00;
                        var times = new ContactCalendar()
                        {
                            Monday = weekday,
                            Tuesday = weekday,
                            Wednesday = weekday,
                            Thursday = weekday,
                            Friday = weekday,
                        };
                        c.ContactCalendars.Add(new ContactCalendar()
                        {
                            OrganisationId = organisationId,
                            Start = 19010101,
                            End = 99999999,
                            Monday = times.Monday,
                            Tuesday = times.Tuesday,
                            Wednesday = times.Wednesday,
                            Thursday = times.Thursday,
                            Friday = times.Friday,
                            Saturday = times.Saturday,
                            Sunday = times.Sunday
                        });

                        // Only the number of legacy overtime entries matters. Each one adds a row
                        // pointing at the organisation's default overtime, so two legacy entries
                        // give two such rows, and none are added if no default exists.
                        item.Overtimes.ForEach(o => {
                            if (c.StaffOvertimes == null)
                                c.StaffOvertimes = new List<StaffOvertime>();

                            var overtime = _unitOfWork.Overtimes.Default(organisationId);
                            if (overtime != null)
                            {
                                c.StaffOvertimes.Add(new StaffOvertime
                                {
                                    OrganisationId = organisationId,
                                    IsDefault = true,
                                    OvertimeId = overtime.Id,
                                    Selected = true
                                });
                            }
                        });

                        c.StaffOffices = new List<StaffOffice>();
                        item.Offices.ForEach(office =>
                        {
                            // A legacy office with no translation is skipped, not treated as an
                            // error.
                            var key = officeKeys.Where(k => k.LegacyId == office.OfficeId).FirstOrDefault();
                            if(key != null)
                            {
                                c.StaffOffices.Add(new StaffOffice()
                                {
                                    OrganisationId = organisationId,
                                    OfficeId = key.KeylongValue,
                                    IsDefault = office.IsPrimary
                                });
                            }
                        });

                        // Default to the default Office
                        if (c.StaffOffices.Count == 0)
                        {
                            // Users left with no translated office get the default office as their
                            // only, default office.
                            c.StaffOffices.Add(new StaffOffice() {
                                OrganisationId = organisationId,
                                OfficeId = defaultOffice.Id,
                                IsDefault = true
                            });
                        }

                        // Ensure any staff has a default office
                        if (!c.StaffOffices.Any(o => o.IsDefault))
                            c.StaffOffices.FirstOrDefault().IsDefault = true;
                    }
                );

                    // Fix for the original creation
                    newUser.CreatedDate = item.CreatedUTC;
                    // The audit fields are copied from the legacy row onto the created contact
                    // before it is saved.
                    newUser.CreatedBy = item.CreatedBy;
                    newUser.UpdatedDate = item.UpdatedUTC;
                    newUser.UpdatedBy = item.UpdatedBy;

                    // Flag to keep original dates
                    _unitOfWork.SuppressTimestampUpdate = true;
                    // The key is updated from newUser.Id only after this save.
                    _unitOfWork.SaveChanges();

                    key.KeylongValue = (int)newUser.Id;

                    // Need to set the reportsTo after creation
                    if (!newUser.ReportsToId.HasValue)
                    {
                        // A user with no manager reports to themself. This needs the ID from the
                        // first save, which is why a second save follows.
                        newUser.ReportsToId = newUser.Id;
                        _unitOfWork.SaveChanges();
                    }
                    // The flag is cleared before returning, so later saves in the shared unit of
                    // work update timestamps again.
                    _unitOfWork.SuppressTimestampUpdate = false;
                    return key;
                },
                (() => {
                    // Refresh after a failed try
                    salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
                    // Only salutations and security levels are reloaded; officeKeys and
                    // defaultOffice keep their first values.
                    accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
                }),
                supressTimestampUpdate: false,
                disableForeignKeys: true
                );
        }

        /// <summary>
        /// Copies personnel history rows, tying each one to a contact already migrated under the
        /// "personnel" or "contacts" translation.
        /// </summary>
        private void migratePersonnelHistory(Models.Legacy.AccountConnection connection, long organisationId)
        {
            // The unit of work is reset before this table's lookups are loaded.
            _unitOfWork.Reset();
            var personnelHistory = _legacyUnitOfWork.PersonnelHistory();
            var personnelKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("personnel", organisationId).ToList();
            var contactKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contacts", organisationId).ToList();
            migrateMissingRows(
                personnelHistory,
                connection,
                "personnelhistory",
                (Models.Admin.Legacy.PersonnelHistory item, Models.Models.Legacy.KeyTranslation key) => {
                    long contactId = 0;
                    // The personnel translation is tried first, then the contact translation on
                    // ContactId. For example, if PersonnelId 12 has no personnel key but its
                    // ContactId has a contacts key, that key's KeylongValue is used; if neither
                    // exists, the row throws.
                    var keys = personnelKeys.Where(c => c.LegacyId == item.PersonnelId).FirstOrDefault();
                    if (keys == null)
                    {
                        var contactKeyId = contactKeys.Where(c => c.LegacyId == item.ContactId).FirstOrDefault();
                        if (contactKeyId == null)
                            throw new Exception($"Failed to find the personnel or contact for {item.PersonnelId}");
                        contactId = contactKeyId.KeylongValue;
                    }
                    else
                        contactId = keys.KeylongValue;

                    var newHistory = _unitOfWork.PersonnelHistory.Create(organisationId, createdHistory => {
                        // The contact ID is resolved above, so the create callback only copies
                        // fields.
                        createdHistory.ContactId = contactId;
                        createdHistory.IsActive = item.IsActive;
                        createdHistory.Note = item.Note;
                        createdHistory.LeftDate = item.LeftDate;
                        createdHistory.OriginalContactName = item.ContactName;
                        // This will keep the original created by and date but this is after the save
                        createdHistory.CreatedDate = item.CreatedUTC;
                        createdHistory.CreatedBy = item.CreatedBy;
                        // UpdatedDate always comes from the legacy row, while UpdatedBy falls back
                        // to CreatedBy when empty.
                        createdHistory.UpdatedDate = item.UpdatedUTC;
                        // fix for the created with empty user
                        createdHistory.UpdatedBy = string.IsNullOrEmpty(item.UpdatedBy) ? item.CreatedBy : item.UpdatedBy;
                    }
                );

                    // The new history ID is read only after this save and then stored on the key.
                    _unitOfWork.SaveChanges();
                    key.KeylongValue = (int)newHistory.Id;
                    return key;
                },
                (() => { }),
                supressTimestampUpdate: false,
                disableForeignKeys: true
                );
        }

        /// <summary>
        /// Copies project audit entries through _tableUnitOfWork rather than _unitOfWork, and maps
        /// each legacy project to its new ID through the "projects" translation.
        /// </summary>
        private void migrateProjectAudits(Models.Legacy.AccountConnection connection, long organisationId)
        {
            var audits = _legacyUnitOfWork.ProjectAudits();
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();

            migrateMissingRows(
                audits,
                connection,
                "projectaudits",
                (Item item, Models.Models.Legacy.KeyTranslation key_) =>
                {
                    // An audit whose project has no translation throws, so projects must be
                    // migrated first.
                    var projectKey = projectKeys.Where(b => b.LegacyId == item.ProjectId).FirstOrDefault();
                    if(projectKey == null)
                        throw new Exception($"Project Audit: Project not found -> {item.ProjectId}");

                    // CreatedBy is passed for both user arguments, and the legacy CreatedUTC is
                    // kept as the audit's time.
                    var audit = _tableUnitOfWork.ProjectAudits.AddForMigration(organisationId,
                        projectKey.KeylongValue, item.CreatedBy, item.CreatedBy,
                        item.Description, item.CreatedUTC);
                    // The audit ID goes into KeyStringValue, not KeylongValue as in the other
                    // migrations.
                    key_.KeyStringValue = audit.Id;

                    return key_;
                }, 
                (() => 
                { 
                }), 
                supressTimestampUpdate: true, 
                disableForeignKeys: true
                );
        }

        /// <summary>
        /// Migrates legacy contact folders as contact folder templates, keeping the parent links
        /// that already translate. When there are no legacy folders, it onboards a default set
        /// instead.
        /// </summary>
        private void migrateContactFolderTemplates(AccountConnection connection, long organisationId)
        {
            // look for anything in the ContactTemplateFolder list
            var contactFolders = _legacyUnitOfWork.ContactFolders();
            // Security levels are loaded before the empty check, so an organisation without them
            // throws even when there is nothing to migrate.
            var accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
            if (accessLevels.Count == 0)
                throw new Exception("Access levels have not been imported into the database");

            // With no legacy folders, defaults are onboarded only if no contact template exists
            // yet and GetUserSecurityLevel returns a level. The method then returns without
            // calling migrateMissingRows.
            if (contactFolders.Count == 0)
            {
                var examplesFolderTemplate = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, (int)FolderTemplateType.Contact).FirstOrDefault();
                if (examplesFolderTemplate == null)
                {
                    var owner = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
                    if (owner != null)
                    {
                        // Compared with the staff onboarding below, the call differs only in which
                        // of the last two flags is true.
                        _unitOfWork.FolderTemplate.onBoard(organisationId, owner.Id, false, true, false);
                    }
                }

                return;
            }

            // Insert them in the migrated table
            migrateMissingRows(
                contactFolders,
                connection,
                "contactfoldertemplate",
                (Folder item, Models.Models.Legacy.KeyTranslation key) =>
                {
                    // The folder entity is built here and added with Create, unlike the
                    // lambda-based creates above.
                    FolderTemplate folder = new FolderTemplate() {
                        OrganisationId = organisationId,
                        Name = item.Name,
                        IsDefaultEmailFolder = item.IsEmailDefaultIn,
                        FolderTermplateType = (int)FolderTemplateType.Contact,
                    };

                    // Ensure the default security level matches the legacy mapping
                    var legacyAccessLevel = accessLevels.FindByBaseOrNoAccess(item.AccessLevelId);
                    // A null result fails this folder with the legacy access level ID in the
                    // message.
                    if (legacyAccessLevel == null)
                        throw new Exception($"Cannot find security level {item.AccessLevelId}");

                    folder.SecurityLevelId = legacyAccessLevel.Id;

                    // A ParentId of 0 means a top-level folder. Otherwise the translation table is
                    // re-read for each row to find the parent's new ID.
                    if (item.ParentId != 0)
                    {
                        var translation = _legacyUnitOfWork.KeyTransations.GetAllForTable("contactfoldertemplate", organisationId).Where(b => b.LegacyId == item.ParentId).FirstOrDefault();
                        // If no translation carries the parent's legacy ID yet, the folder is
                        // created without a parent.
                        if (translation != null)
                            folder.ParentFolderId = translation.KeylongValue;
                    }

                    // This will keep the original created by and date but this is after the save
                    folder.CreatedDate = item.CreatedUTC;
                    folder.CreatedBy = item.CreatedBy;
                    folder.UpdatedDate = item.UpdatedUTC;
                    // fix for the created with empty user
                    folder.UpdatedBy = string.IsNullOrEmpty(item.UpdatedBy) ? item.CreatedBy : item.UpdatedBy;
                    var createdFolder = _unitOfWork.FolderTemplate.Create(folder);
                    _unitOfWork.SaveChanges(); // needed to keep created by and created date
                    // The saved folder's ID is stored on the key for later parent lookups.
                    key.KeylongValue = (int)createdFolder.Id;
                    return key;
                },
                (() =>
                {
                    // Refresh after a failed try
                    accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
                }),
                supressTimestampUpdate: false,
                disableForeignKeys: true
                );
        }

        /// <summary>
        /// Onboards default staff folder templates for the owner security level only when the
        /// organisation has no staff template; no legacy rows are read.
        /// </summary>
        private void migrateStaffFolderTemplates(AccountConnection connection, long organisationId)
        {
            // look for anything in the StaffTemplateFolder list
            var examplesFolderTemplate = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, (int)FolderTemplateType.Staff).FirstOrDefault();
            if (examplesFolderTemplate == null)
            {
                var owner = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
                if (owner != null)
                    _unitOfWork.FolderTemplate.onBoard(organisationId, owner.Id, false, false, true);
            }
        }
    }
}
