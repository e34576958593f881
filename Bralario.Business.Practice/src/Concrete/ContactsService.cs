/*
 * Manages an organisation's contact records on top of a database unit of work and a separate table
 * store that holds contact audits. Around the repository calls it adds validation, name
 * derivation, active-state rules, card id allocation, tags, folder and template-document
 * provisioning, audit entries and ProcessContactLinks API tasks. Create and Update share a fixed
 * order: fill derived fields, validate, write through the repository's create or update callback,
 * save, then run the follow-up steps. Those follow-up steps key on the saved contact.
 * IsDataImportMode switches Create to a lighter path, and ProvisionContactAfterImport finishes
 * imported contacts later.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using Bralario.Data.Excel.Abstract;
using Address = Bralario.Models.Address;
using ContactType = Bralario.Infrastructure.Models.ContactTypeEnum;

namespace Bralario.Business.Practice.Concrete
{
    public class ContactsService : IContactsService
    {
        /// <summary>
        /// Shared by every method. Repositories are written through callbacks and committed by
        /// SaveChanges, and its SuppressAPITasks flag gates each ProcessContactLinks post.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Used only for contact audit entries. Create, both Update overloads, ConvertContact and
        /// MergeContacts add to it, and GetPagedAudits reads it.
        /// </summary>
        private ITableUnitOfWork _table;
        private IUserHistoryService _userHistoryService;

        private readonly ITagService _tagService;

        private IDocumentsAndFoldersService _documentsAndFoldersService;


        private IContactStatusService _ContactStatusService;

        private IDocumentsService _documentsService;

        /// <summary>
        /// Each Post is preceded by SetCurrentUser with the unit of work's current user.
        /// </summary>
        private Data.Abstract.IApiTaskRepository apiTasksRepository;
        private IWordTemplateService _wordTemplateService { get; set; }
        private Bralario.Infrastructure.Abstract.ICurrentUser _currentUser { get; set; }

        private ISecurityService _securityService;

        private IExcelWorkbookProxy _excelProxy;

        private OrganisationContactsExportDataBuilderService _organisationContactsExportDataBuilderService;
        /// <summary>
        /// When true, Create skips the email-verification check, template document copying, the
        /// creation audit and the links task. It also turns on SuppressAPITasks on the shared unit
        /// of work.
        /// </summary>
        public bool IsDataImportMode { get; set; } = false;

        /// <summary>
        /// Only stores the dependencies; nothing is called or checked here.
        /// </summary>
        public ContactsService(IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork table, ITagService tagService,
            IUserHistoryService userHistoryService, IDocumentsAndFoldersService documentsAndFoldersService,
            IContactStatusService contactStatusService, IDocumentsService documentsService,
            IApiTaskRepository apiTasksRepository, IWordTemplateService wordTemplateService, ICurrentUser currentUser,
            ISecurityService securityService, IExcelWorkbookProxy excelProxy,
            OrganisationContactsExportDataBuilderService organisationContactsExportDataBuilderService)
        {
            _unitOfWork = unitOfWork;
            _table = table;
            _userHistoryService = userHistoryService;

            _tagService = tagService;

            _documentsAndFoldersService = documentsAndFoldersService;

            _ContactStatusService = contactStatusService;

            _documentsService = documentsService;
            this.apiTasksRepository = apiTasksRepository;
            _wordTemplateService = wordTemplateService;
            _currentUser = currentUser;

            _securityService = securityService;

            _excelProxy = excelProxy;

            _organisationContactsExportDataBuilderService = organisationContactsExportDataBuilderService;
        }

        /// <summary>
        /// When the current user's security record for the organisation has RestrictContactResults
        /// set, the caller's criteria are overwritten in place to page 1 with size 3, so such users
        /// get at most three contacts whatever page they asked for. Tags for the whole
        /// organisation's contacts are fetched once. When IncludeTags is true, each returned item
        /// gets the texts of the tags whose ParentId equals its Id, joined by ToCVSList.
        /// </summary>
        public IPagingList<Contact> GetPaged(ContactListCriteria criteria, bool IncludeTags = false)
        {
            var Sm = _securityService.FindForOrganisationByIdForCurrentUser(criteria.OrganisationId);

            // A null result means no security record applies, and the caller's paging stands
            // unchanged.
            if (Sm != null && Sm.RestrictContactResults == true)
            {
                criteria.Page = 1;
                criteria.PageSize = 3;
            }

            IPagingList<Contact> lRetVal = _unitOfWork.Contacts.GetPagedContacts(criteria);

            var lTags = _tagService.AllForOrganisationAndParentType(criteria.OrganisationId, (int)WellKnownConstants.TagParentType.Contact);

            if (IncludeTags == true)
                lRetVal.Items.ToList().ForEach(x => x.Tags = lTags.Where(a => a.ParentId == x.Id).Select(b => b.Text).ToCVSList());



            return lRetVal;
        }

        public IList<Contact> All(long organisationId)
        {
            return _unitOfWork.Contacts.GetAllContacts(organisationId);
        }

        /// <summary>
        /// A null id list is replaced by an empty one, so the repository always receives a list.
        /// </summary>
        public IList<Contact> AllById(long organisationId, List<long> ContactIds)
        {
            ContactIds = ContactIds ?? new List<long>();
            return _unitOfWork.Contacts.MultipleById(organisationId, ContactIds);
        }

        /// <summary>
        /// Builds an unsaved contact for a new-contact form and adds nothing to the unit of work.
        /// It has four address slots (Home, Work, Postal, Other), each defaulted to the
        /// organisation's country, plus the organisation's default status and time zone. It relies
        /// on the organisation and its Address being found.
        /// </summary>
        public Contact CreateNew(long organisationId)
        {
            var lOrg = _unitOfWork.Organisations.GetById(organisationId);
            var lCont = new Contact();
            lCont.OrganisationId = organisationId;
            lCont.ContactAddress = new List<ContactAddress>
            {
                new ContactAddress {
                    ContactAddressTypeId= (long)ContactAddressTypes.Home,
                    Address = new Address { AddressTypeId = (long)AddressTypes.Common, Country= lOrg.Address.Country }

                },
                new ContactAddress {
                    ContactAddressTypeId= (long)ContactAddressTypes.Work,
                    Address = new Address { AddressTypeId = (long)AddressTypes.Common, Country= lOrg.Address.Country }

                },
                new ContactAddress {
                    ContactAddressTypeId= (long)ContactAddressTypes.Postal,
                    Address = new Address { AddressTypeId = (long)AddressTypes.Common, Country= lOrg.Address.Country }

                },
                new ContactAddress {
                    ContactAddressTypeId= (long)ContactAddressTypes.Other,
                    Address = new Address { AddressTypeId = (long)AddressTypes.Common, Country= lOrg.Address.Country }

                },

            };
            lCont.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
            // When the organisation has no default status, ContactStatusId is set to 0.
            lCont.ContactStatusId = lCont.ContactStatus?.Id ?? 0;
            lCont.TimezoneId = lOrg.TimeZoneId;

            return lCont;
        }

        /// <summary>
        /// Lighter create path for bulk import. It derives the name and active flag, but skips
        /// ValidateContact, card id allocation, saving, tags, folders, documents, audits and API
        /// tasks. SaveChanges is left to the caller, and ProvisionContactAfterImport later supplies
        /// folders and documents.
        /// </summary>
        public Contact CreateForImport(long organisationId, Contact contact, List<long> roleIds)
        {

            contact.OrganisationId = organisationId;
            SetContactName(contact);
            SetIsActiveFlag(organisationId, contact);

            Contact lCont = _unitOfWork.Contacts.Create(organisationId, c =>
            {
                // These four properties are excluded, so the new entity keeps whatever the
                // repository set for its key and organisation and never takes IsStaff from the
                // input.
                contact.CopyPropertiesToExcept(c, "Id", "Organisation", "OrganisationId", "IsStaff");
                // Roles always start empty. Each id in roleIds becomes a ContactRole bound to this
                // organisation and the new entity, and a repeated id produces a repeated role.
                c.Roles = new List<ContactRole>();
                if (roleIds != null)
                    foreach (var roleId in roleIds)
                        c.Roles.Add(new ContactRole { RoleId = roleId, OrganisationId = organisationId, Contact = c });

            });
            //because the parent contact id may have been added with a zero value
            if (lCont.ParentContactId == 0)
            {
                // Turning 0 into null leaves the contact with no parent rather than a link to id
                // 0.
                lCont.ParentContactId = null;
            }

            return lCont;
        }

        /// <summary>
        /// Full create path. Outside import mode the current user needs a verified email, and the
        /// method throws before any change otherwise. It fills OrganisationId and a card id when
        /// blank, derives Name, validates, sets the active flag, creates the entity with roles and
        /// the parent link, and saves. An explicit contactStatusId then overrides the status and
        /// recomputes IsActive. Tags, the folder structure, template documents and a creation audit
        /// follow. The contact is reloaded for the return value.
        /// </summary>
        public Contact Create(long organisationId, Contact contact, List<long> roleIds, string tags, long? contactStatusId = null)
        {
            // The Progress calls on t mark the stage boundaries of this method, and Stop runs just
            // before the return, so an exception thrown mid-way never reaches Stop.
            MeasureDuration t = new MeasureDuration("ConstactsService.Create", false);

            if (IsDataImportMode == false)
            {

                // A new user manager over a fresh SynergyDbContext is built on every call,
                // independent of _unitOfWork.
                SynergyUserManager lUm = new SynergyUserManager(new SynergyDbContext());
                bool isUserVerified = lUm.HasAnyEmailVerified(_currentUser.UserName);
                t.Progress("Verified");
                if (isUserVerified == false)
                {
                    throw new Exception(Strings.ConfirmEmailFirstBeforeAddingProjectsContactsStaff);
                }
            }
            else
            {
                // This service never sets SuppressAPITasks back to false. Later Update, Delete and
                // MergeContacts calls on the same unit of work also skip their links tasks.
                _unitOfWork.SuppressAPITasks = true;
            }

            // The fallback matters for the configuration and card id lookups just below. A few
            // steps later OrganisationId is overwritten with organisationId regardless, so a
            // different nonzero input value only steers which configuration and card id sequence
            // are used.
            if (contact.OrganisationId == 0)
            {
                contact.OrganisationId = organisationId;
            }

            // Get the org configurations
            Configuration lConfiguration = _unitOfWork.Organisations.GetConfigurationById(contact.OrganisationId);
            t.Progress("Config");
            // The card ids are valid when the contact has an empty card id (we'll allocate one) or the card id is unique
            if (String.IsNullOrWhiteSpace(contact.CardId))
            {
                // No UniqueId specified so we will create one
                contact.CardId = _unitOfWork.Contacts.GetUniqueCardId(contact.OrganisationId, lConfiguration.CardIdPrefix, lConfiguration.CardIdStart, lConfiguration.CardIdPadding, lConfiguration.CardIdPaddingLength);
            }

            contact.OrganisationId = organisationId;
            // SetContactName runs before ValidateContact, so the name-and-card-id uniqueness check
            // sees the derived name. For example, FirstName "Ann", LastName "Lee" and an empty
            // Name become "Ann Lee" before the check.
            SetContactName(contact);
            ValidateContact(contact);
            // For a new contact Id is still 0, so the child-deactivation part of SetIsActiveFlag
            // never runs here.
            SetIsActiveFlag(organisationId, contact);
            t.Progress("Validated");
            Contact lCont = _unitOfWork.Contacts.Create(organisationId, c =>
            {
                contact.CopyPropertiesToExcept(c, "Id", "Organisation", "OrganisationId", "IsStaff");
                // The ParentContact navigation is loaded only for a nonzero id. A zero id arrives
                // through the copied ParentContactId and is nulled after creation.
                if (contact.ParentContactId.GetValueOrDefault() != 0)
                {
                    c.ParentContact = _unitOfWork.Contacts.GetById(contact.OrganisationId, contact.ParentContactId.GetValueOrDefault());
                }
                c.Roles = new List<ContactRole>();
                if (roleIds != null)
                    foreach (var roleId in roleIds)
                        c.Roles.Add(new ContactRole { RoleId = roleId, OrganisationId = organisationId, Contact = c });
            });
            t.Progress("Created");
            //because the parent contact id may have been added with a zero value
            if (lCont.ParentContactId == 0)
            {
                lCont.ParentContactId = null;
            }
            // The status, tag, folder, document and audit steps below all key on lCont.Id, so they
            // come after this save.
            _unitOfWork.SaveChanges();

            // An explicit status replaces whatever status the contact came with. Only the
            // ContactStatus navigation is assigned here, and SetIsActiveFlag then takes IsActive
            // from it through its first branch.
            if (contactStatusId != null)
            {
                lCont.ContactStatus = _unitOfWork.ContactStatus.GetById(organisationId, contactStatusId.Value);

                SetIsActiveFlag(organisationId, lCont);
                _unitOfWork.SaveChanges();
            }
            t.Progress("Saved");

            // Tags are stored against the contact's Id under the Contact parent type, so this
            // needs the saved Id.
            _tagService.UpdatetagsforParent(organisationId, (int)WellKnownConstants.TagParentType.Contact, lCont.Id, tags, true);
            _unitOfWork.SaveChanges();
            t.Progress("Tags");

            _documentsAndFoldersService.CreateContactFolderStructure(lCont.OrganisationId, lCont.Id);
            _unitOfWork.SaveChanges();
            t.Progress("Folders");

            if (IsDataImportMode == false)
            {
                // Imported contacts get their template documents later from
                // ProvisionContactAfterImport instead.
                _documentsService.CopyDocumentsFromTemplates(lCont.OrganisationId, null, lCont.Id);
            }

            t.Progress("Documents");

            if (IsDataImportMode == false)
            {
                // The creation audit uses the current user's name for both user arguments, and its
                // text embeds the contact's final Name.
                _table.ContactAudits.Add(organisationId, lCont.Id, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, Strings.XYZWasCreated.FormatString(lCont.Name));
            }
            t.Progress("Audit");

            // The return value and the slug in the task URL come from the contact as read back
            // through the repository after all the saves.
            Contact newContact = _unitOfWork.Contacts.GetById(organisationId, lCont.Id);
            // The task is posted only when neither the unit of work suppresses API tasks nor
            // import mode is on. Its body names the new contact as OwnerContactId.
            if (!_unitOfWork.SuppressAPITasks && IsDataImportMode == false)
            {
                apiTasksRepository.SetCurrentUser(_unitOfWork.CurrentUser);
                apiTasksRepository.Post($"/Api/v2/Organisation/{newContact.Organisation.Slug}/Contacts/ProcessContactLinks", new
                {
                    OwnerContactId = lCont.Id
                });
            }
            t.Stop();
            return newContact;


        }

        /// <summary>
        /// Second half of an import. For each id it builds the folder structure, saving after each
        /// one, and copies template documents; ids that no longer resolve are skipped. After the
        /// loop it relinks user names for the whole organisation once. A null contactIds list
        /// throws at ForEach.
        /// </summary>
        public void ProvisionContactAfterImport(long organisationId, List<long> contactIds)
        {
            contactIds.ForEach(eachContactId =>
            {
                var lCont = GetById(organisationId, eachContactId);
                if (lCont == null)
                {
                    // Returning from the lambda skips only this id, and the loop moves on to the
                    // next one.
                    return;
                }
                _documentsAndFoldersService.CreateContactFolderStructure(lCont.OrganisationId, lCont.Id);
                _unitOfWork.SaveChanges();

                _documentsService.CopyDocumentsFromTemplates(lCont.OrganisationId, null, lCont.Id);
            });

            //Update the roles to be linked to users
            UpdateUserNameLinksByOrganisationId(organisationId);

        }

        /// <summary>
        /// Returns null unchanged when not found. Otherwise it attaches the contact's tags and
        /// turns a null Name into an empty string. The tag lookup takes int ids, so the long ids
        /// are cast down for it.
        /// </summary>
        public Contact GetById(long organisationId, long id)
        {
            var contact = _unitOfWork.Contacts.GetById(organisationId, id);

            if (contact != null)
            {
                contact.Tags = _tagService.GetTagsForParent((int)contact.OrganisationId, (int)WellKnownConstants.TagParentType.Contact, (int)contact.Id);
                if (contact.Name == null)
                    contact.Name = "";
            }

            return contact;
        }
        public Contact GetByOrganisationSlugAndCardId(string organisationSlug, string cardId)
        {
            return _unitOfWork.Contacts.GetByOrganisationSlugAndCardId(organisationSlug, cardId);
        }

        public Contact GetByNameAndCardId(long organisationId, string name, string cardId)
        {
            return _unitOfWork.Contacts.GetByNameAndCardId(organisationId, name, cardId);
        }

        public long Total(long organisationId)
        {
            return _unitOfWork.Contacts.GetActiveTotal(organisationId);
        }


        public long TotalSubContacts(long organisationId, long id)
        {
            return _unitOfWork.Contacts.GetSubContactsActiveTotal(organisationId, id);
        }

        public long TotalSubOffices(long organisationId, long id)
        {
            return _unitOfWork.Contacts.GetSubOfficesActiveTotal(organisationId, id);
        }
        public long TotalPersonnel(long organisationId, long id)
        {
            return _unitOfWork.Contacts.GetPersonnelActiveTotal(organisationId, id);
        }

        public ContactStatistics GetContactStatisitcs(long OrganisationId, long ContactId)
        {
            return _unitOfWork.Contacts.GetContactStatisitcs(OrganisationId, ContactId);
        }

        public ContactStatistics GetPersonnelStatistics(long OrganisationId, long ContactId)
        {
            return _unitOfWork.Contacts.GetPersonnelStatistics(OrganisationId, ContactId);
        }
        /// <summary>
        /// Full update from an edit form. It allocates a card id when blank, then runs
        /// updateContact, which validates, copies fields, collects the audit diff, saves and posts
        /// a links task. After that it saves again, replaces the tags, writes one audit entry if
        /// anything audited changed, and posts its own links task unless suppressed.
        /// </summary>
        public Contact Update(Contact contact, List<long> roleIds, string tags)
        {
            // Collects field-level differences during updateContact. Its ToString is the audit
            // text, and an empty string means no audited field changed.
            var objectAuditer = new ObjectAuditer();
            // Get the org configurations
            Configuration lConfiguration = _unitOfWork.Organisations.GetConfigurationById(contact.OrganisationId);

            // The card ids are valid when the contact has an empty card id (we'll allocate one) or the card id is unqiue
            if (String.IsNullOrWhiteSpace(contact.CardId))
            {
                // No UniqueId specified so we will create one
                contact.CardId = _unitOfWork.Contacts.GetUniqueCardId(contact.OrganisationId, lConfiguration.CardIdPrefix, lConfiguration.CardIdStart, lConfiguration.CardIdPadding, lConfiguration.CardIdPaddingLength);
            }

            var targetContact = updateContact(contact, roleIds, objectAuditer);
            _unitOfWork.SaveChanges();

            // Tags are applied with the incoming contact's Id and organisation after the update
            // has been saved.
            _tagService.UpdatetagsforParent(contact.OrganisationId, (int)WellKnownConstants.TagParentType.Contact, contact.Id, tags, true);

            if (!String.IsNullOrEmpty(objectAuditer.ToString()))
            {
                _table.ContactAudits.Add(targetContact.OrganisationId, targetContact.Id, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, objectAuditer.ToString());
            }
            if (!_unitOfWork.SuppressAPITasks)
            {
                apiTasksRepository.SetCurrentUser(_unitOfWork.CurrentUser);
                apiTasksRepository.Post($"/Api/v2/Organisation/{targetContact.Organisation.Slug}/Contacts/ProcessContactLinks", new
                {
                    OwnerContactId = targetContact.Id
                });
            }

            return targetContact;
        }
        /// <summary>
        /// Lighter update, used by SetActiveById and SetNotActiveById. There is no card id
        /// allocation, roles stay as stored because roleIds is null, and tags are untouched. The
        /// only links task comes from updateContact.
        /// </summary>
        public Contact Update(Contact contact)
        {
            var objectAuditer = new ObjectAuditer();
            var targetContact = updateContact(contact, null, objectAuditer);

            if (!String.IsNullOrEmpty(objectAuditer.ToString()))
            {
                _table.ContactAudits.Add(targetContact.OrganisationId, targetContact.Id, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, objectAuditer.ToString());
            }

            return targetContact;
        }

        /// <summary>
        /// Shared core of both Update overloads. Inside the repository's update callback, c is the
        /// stored entity and contact the incoming one. The diff is recorded first, including
        /// display names for changed ReportsTo, SecurityLevel and ContactStatus. Then a fixed
        /// property list, the phones and the four addresses are copied onto c. After the callback,
        /// a zero parent id is nulled, the change is saved and a links task is posted unless
        /// suppressed.
        /// </summary>
        private Contact updateContact(Contact contact, List<long> roleIds, ObjectAuditer objectAuditer)
        {
            ValidateContact(contact);
            SetContactName(contact);
            SetIsActiveFlag(contact.OrganisationId, contact);

            Contact targetContact = _unitOfWork.Contacts.Update(contact.OrganisationId, contact.Id, c =>
            {
                // The blanking is applied to the incoming contact before the copy below, so a
                // company's Position is stored as an empty string.
                if (c.IsCompany)
                {
                    // A company doesn't need to store Position - helps with data import
                    contact.Position = "";
                }

                // This list only decides what is diffed for the audit log. What is written to the
                // stored entity is decided by the CopyPropertiesTo list further down.
                objectAuditer.Audit(contact, c, new List<string> {
                            "SalutationDisplay", "FirstName", "LastName", "Name", "ParentContactNameDisplay", "FormalTitle"
                            , "StaffId", "DateEmployment", "DateTermination", "TimezoneId", "EmailDomain","Iscompany"
                            , "Email", "Email2", "Email3", "Email4", "Web", "Address1", "Address2", "Address3", "Address4"
                });

                objectAuditer.Audit(contact.Phones, c.Phones, new List<string> {
                            "Mobile", "Phone", "Phone2", "Phone3", "SkypeName","Twitter", "LinkedIn"
                });

                // For reference ids the audit logs names, not ids. A missing id counts as 0. When
                // the ids differ, each side's ReportsTo is loaded from Staff if absent, and the
                // old (stored) and new (incoming) names are logged, or empty strings when none is
                // found. For example, stored 12 and incoming 0 logs staff 12's name against the
                // name found for id 0.
                if (contact.ReportsToId.GetValueOrDefault(0) != c.ReportsToId.GetValueOrDefault(0))
                {

                    contact.ReportsTo = contact.ReportsTo ?? _unitOfWork.Staff.GetById(contact.OrganisationId, contact.ReportsToId.GetValueOrDefault(0));
                    c.ReportsTo = c.ReportsTo ?? _unitOfWork.Staff.GetById(c.OrganisationId, c.ReportsToId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "ReportsToId", c.ReportsTo == null ? "" : c.ReportsTo.Name, contact.ReportsTo == null ? "" : contact.ReportsTo.Name);
                }


                // Same pattern as ReportsTo, logging security level names.
                if (contact.SecurityLevelId.GetValueOrDefault(0) != c.SecurityLevelId.GetValueOrDefault(0))
                {

                    contact.SecurityLevel = contact.SecurityLevel ?? _unitOfWork.SecurityLevels.GetById(contact.OrganisationId, contact.SecurityLevelId.GetValueOrDefault(0));
                    c.SecurityLevel = c.SecurityLevel ?? _unitOfWork.SecurityLevels.GetById(c.OrganisationId, c.SecurityLevelId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "SecurityLevelId", c.SecurityLevel == null ? "" : c.SecurityLevel.Name, contact.SecurityLevel == null ? "" : contact.SecurityLevel.Name);
                }

                // Same pattern again for status names. The status id itself reaches the stored
                // entity through the ContactStatusId entry in the copy list below.
                if (contact.ContactStatusId.GetValueOrDefault(0) != c.ContactStatusId.GetValueOrDefault(0))
                {

                    contact.ContactStatus = contact.ContactStatus ?? _unitOfWork.ContactStatus.GetById(contact.OrganisationId, contact.ContactStatusId.GetValueOrDefault(0));
                    c.ContactStatus = c.ContactStatus ?? _unitOfWork.ContactStatus.GetById(c.OrganisationId, c.ContactStatusId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "ContactStatusId", c.ContactStatus == null ? "" : c.ContactStatus.Name, contact.ContactStatus == null ? "" : contact.ContactStatus.Name);
                }

                // Only the listed property names are passed to the copy onto the stored entity.
                contact.CopyPropertiesTo(c, new List<string> { "ContactTypeId", "Name", "Description", "ABN", "ACN", "CardId", "SupplierId", "StaffId", "AccountCode", "AccountManagerId", "TimezoneId",
                            "EmailDomain", "Email", "Email2", "Email3",  "Email4", "Website", "UseAddress2", "UseAddress3", "UseAddress4", "SalutationId", "StatusId", "Position", "FirstName", "LastName", "FormalTitle"
                            , "IsActive", "ContactStatusId", "ParentContactId"
                        });

                contact.Phones.CopyPropertiesTo(c.Phones);

                // Each address is copied except its key, type and lookup members, so the stored
                // address rows keep their Id and AddressTypeId.
                contact.AddressHome.CopyPropertiesToExcept(c.AddressHome, "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry");
                contact.AddressWork.CopyPropertiesToExcept(c.AddressWork, "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry");
                contact.AddressPostal.CopyPropertiesToExcept(c.AddressPostal, "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry");
                contact.AddressOther.CopyPropertiesToExcept(c.AddressOther, "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry");
                // A null roleIds leaves the stored roles alone, while an empty list clears them
                // all. Otherwise the roles are rebuilt from the ids.
                if (roleIds != null)
                {
                    c.Roles.Clear();
                    foreach (var roleId in roleIds)
                        c.Roles.Add(new ContactRole { RoleId = roleId, OrganisationId = c.OrganisationId, Contact = c });
                }
            });
            //because the parent contact id may have been set with a zero value
            if (targetContact.ParentContactId == 0)
            {
                targetContact.ParentContactId = null;
            }
            _unitOfWork.SaveChanges();

            if (!_unitOfWork.SuppressAPITasks)
            {
                apiTasksRepository.SetCurrentUser(_unitOfWork.CurrentUser);
                apiTasksRepository.Post($"/Api/v2/Organisation/{targetContact.Organisation.Slug}/Contacts/ProcessContactLinks", new
                {
                    OwnerContactId = targetContact.Id
                });
            }
            return targetContact;
        }



        /// <summary>
        /// Loads every audit row for the contact into memory and drops rows carrying any
        /// SecurityMatrix value. It then keeps rows whose Text contains the search text, compared
        /// in lower case, and pages the result in memory. For example, the search "merged" keeps
        /// "Ann was Merged into Bob".
        /// </summary>
        public IPagingList<ContactAudit> GetPagedAudits(long organisationId, long ContactId, FilterCriteria criteria)
        {
            List<ContactAudit> lContactAudits = _table.ContactAudits.All(organisationId, ContactId).ToList();
            var filteredResults = new List<ContactAudit>();

            lContactAudits.ForEach(x =>
            {
                var lInclude = true;
                // A non-empty SecurityMatrix excludes the row outright, before the search is
                // considered.
                if (!String.IsNullOrEmpty(x.SecurityMatrix)) { lInclude = false; }
                else
                    lInclude = true;

                if (lInclude && !String.IsNullOrEmpty(criteria.Search))
                    lInclude = x.Text.ToLower().Contains(criteria.Search.ToLower());

                if (lInclude)
                    filteredResults.Add(x);
            });

            return filteredResults.ToPagingList(criteria);
        }



        /// <summary>
        /// Applies card ids from submitted rows to existing active contacts and returns only the
        /// rows it did not apply. Rows with a blank card id come back with no Error, and rows whose
        /// card id collides come back with Error "Duplicate". Accepted rows are saved one at a time
        /// through the full Update.
        /// </summary>
        public List<ContactRow> UpdateBulkCardId(long OrganisationId, List<ContactRow> ContactRows)
        {
            var lRetVal = new List<ContactRow>();
            var lAllcontacts = All(OrganisationId).Where(a => a.IsActive == true).ToList();

            Contact oContact = null;
            // Null card ids on both sides become "", so the Trim and ToLower comparisons below
            // never meet a null card id.
            lAllcontacts.ForEach(x =>
            {
                if (String.IsNullOrEmpty(x.CardId))
                {
                    x.CardId = "";
                }
            });
            ContactRows.ForEach(x =>
            {
                if (String.IsNullOrEmpty(x.CardId))
                {
                    x.CardId = "";
                }
            });


            ContactRows.ForEach(x =>
            {
                if (x.CardId == "")
                {
                    lRetVal.Add(x);
                    return;
                }
                else if (lAllcontacts.Any(a => a.Name.Trim().ToLower() + a.CardId.Trim().ToLower() == x.Name.Trim().ToLower() + x.CardId.Trim().ToLower()))
                {
                    x.Error = "Duplicate";
                    lRetVal.Add(x);
                    return;

                }
                else if (lAllcontacts.Any(a => a.CardId.Trim().ToLower() == x.CardId.Trim().ToLower()))
                {
                    x.Error = "Duplicate";
                    lRetVal.Add(x);
                    return;
                }

                // Each accepted row is saved on its own through Update, passing back the
                // contact's current tags.
                oContact = GetById(OrganisationId, x.Id);
                oContact.CardId = x.CardId;
                Update(oContact, null, oContact.Tags);
                // The in-memory list is updated, so later rows in this batch are checked against
                // card ids applied earlier in it.
                lAllcontacts.Where(a => a.Id == x.Id).ToList().FirstOrDefault().CardId = x.CardId;
            });
            return lRetVal;
        }

        #region Validation Rules Code   

        /// <summary>
        /// Throws on the first broken rule, checked in this order. The organisation id must be
        /// positive. Companies need a Name, others a LastName. Sub offices and personnel need a
        /// nonzero parent. A non-empty CardId must be unique. Name with CardId must be unique. A
        /// nonzero parent id must resolve to a contact. contact.Id is passed to both uniqueness
        /// queries with the values.
        /// </summary>
        private void ValidateContact(Contact contact)
        {
            if (contact.OrganisationId <= 0)
            {
                // This is the only rule that throws ArgumentOutOfRangeException. All the others
                // throw ValidationException with localised text, so a catch for
                // ValidationException does not catch this one.
                throw new ArgumentOutOfRangeException("contactEntry.OrganisationId");
            }
            else if (contact.IsCompany == true)
            {
                if (String.IsNullOrWhiteSpace(contact.Name))
                {
                    throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.Name));
                }
            }
            else if (String.IsNullOrWhiteSpace(contact.LastName))
            {
                throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.LastName));
            }


            if ((contact.ContactTypeId == (long)ContactType.SubOffice || contact.ContactTypeId == (long)ContactType.Personnel) && contact.ParentContactId.GetValueOrDefault(0) == 0)
            {
                throw new ValidationException(Strings.XYZIsRequired.FormatString(Strings.ParentContact));
            }
            //check the card id if required
            if (!String.IsNullOrEmpty(contact.CardId) && !_unitOfWork.Contacts.IsUniqueUniqueId(contact.OrganisationId, contact.Id, contact.CardId))
            {
                throw new ValidationException(Strings.ABCMustBeUniqueAccrossUniqueIdAndStaffId.FormatString(Strings.CardId));
            }
            // Unlike the card id check above, this one runs even when CardId is empty.
            if (!_unitOfWork.Contacts.IsUniqueNameAndUniqueId(contact.OrganisationId, contact.Id, contact.Name, contact.CardId))
            {
                throw new ValidationException(Strings.CombinationOfNameAndCardIdMustBeUnique);
            }
            if (contact.ParentContactId.HasValue && contact.ParentContactId != 0)
            {
                // Someone has submitted a parent contact id, validate it
                if (_unitOfWork.Contacts.GetById(contact.OrganisationId, contact.ParentContactId.Value) == null)
                {
                    throw new ValidationException("Invalid Parent Contact ID");
                }
            }
        }

        #endregion Validation Rules Code

        /// <summary>
        /// Takes IsActive from the contact's status, picking the source in this order. First the
        /// loaded ContactStatus navigation. If there is none and no id, the organisation's default
        /// status, which also fills ContactStatus and ContactStatusId. Otherwise the status fetched
        /// by id through the status service. When the result is inactive and the contact already
        /// exists (Id &gt; 0), every child found by ParentContactId gets the same status id and
        /// IsActive false. Activating a contact never reactivates its children.
        /// </summary>
        private void SetIsActiveFlag(long organisationId, Contact contact)
        {
            if (contact.ContactStatus != null)
            {
                contact.IsActive = contact.ContactStatus.ContactIsActive;
            }
            else if (contact.ContactStatusId == null)
            {
                contact.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
                contact.ContactStatusId = contact.ContactStatus.Id;
                contact.IsActive = contact.ContactStatus.ContactIsActive;
            }
            else
            {
                contact.IsActive = _ContactStatusService.Get(organisationId, contact.ContactStatusId.Value).ContactIsActive;
            }

            if (!contact.IsActive)
            {
                if (contact.Id > 0)
                {
                    //then ALL it's child contacts should be not active too
                    foreach (var aChild in _unitOfWork.Contacts.GetContactsAndStaffWithSearch(organisationId,
                        new ContactListCriteria { PageSize = -1, ParentContactId = contact.Id }).Items)
                    {
                        aChild.ContactStatusId = contact.ContactStatusId;
                        aChild.IsActive = contact.IsActive;
                    }
                }
            }
        }

        /// <summary>
        /// Fills Name only for non-companies whose Name is blank, so an existing Name is kept even
        /// after first or last name changes. FirstName "Ann" with LastName "Lee" gives "Ann Lee",
        /// and a blank FirstName gives just "Lee".
        /// </summary>
        private void SetContactName(Contact contact)
        {
            if (contact.IsCompany == false && String.IsNullOrWhiteSpace(contact.Name))
            {
                // No name set so lets set it
                if (String.IsNullOrWhiteSpace(contact.FirstName))
                {
                    contact.Name = contact.LastName;
                }
                else
                {
                    contact.Name = String.Format("{0} {1}", contact.FirstName, contact.LastName);
                }
            }
        }

        public List<ContactSearchResult> Search(string search)
        {
            return _unitOfWork.Contacts.SearchAllForCurrentUser(search);

        }

        public IList<ContactItem> GetActiveItemsWithoutSubContacts(long organisationId)
        {
            return _unitOfWork.Contacts.GetActiveItemsWithoutSubContacts(organisationId);
        }

        public IPagingList<ContactHeader> GetPagedAll(ContactListCriteria criteria)
        {
            return _unitOfWork.Contacts.GetPagedAll(criteria);
        }
        public IList<ContactHeader> GetAll(long organisationId)
        {
            return _unitOfWork.Contacts.GetAll(organisationId);
        }
        public IPagingList<ContactHeader> GetAllWithSearch(long organisationId, FilterCriteria criteria)
        {
            return _unitOfWork.Contacts.GetAllWithSearch(organisationId, criteria);
        }
        public IPagingList<Contact> GetContactsAndStaffWithSearch(long organisationId, ContactListCriteria criteria)
        {
            return _unitOfWork.Contacts.GetContactsAndStaffWithSearch(organisationId, criteria);
        }
        public IPagingList<ContactSummary> GetStaffSummaryWithSearch(long organisationId, StaffSelectionCriteria criteria)
        {
            return _unitOfWork.Contacts.GetStaffSummaryWithSearch(organisationId, criteria);
        }
        public IPagingList<ContactSummary> GetContactsAndStaffSummaryWithSearch(long organisationId, ContactListCriteria criteria)
        {
            return _unitOfWork.Contacts.GetContactsAndStaffSummaryWithSearch(organisationId, criteria);
        }
        public IPagingList<Contact> GetContactsAndStaffWithSearchExcludingNoEmails(long organisationId, FilterCriteria criteria)
        {
            return _unitOfWork.Contacts.GetContactsAndStaffWithSearchExcludingNoEmails(organisationId, criteria);
        }



        /// <summary>
        /// total defaults to 5, and an explicit null is forwarded as is.
        /// </summary>
        public IList<ContactHeader> GetRecentSubContacts(long parentContactId, int? total = 5)
        {
            return _unitOfWork.Contacts.GetRecentSubContacts(parentContactId, total);
        }

        /// <summary>
        /// Changes a contact's type. Converting to Personnel detaches all sub contacts. Moving
        /// between company-like and person-like types switches which name fields are filled.
        /// Organisation and Individual lose the parent, while SubOffice and Personnel take
        /// ParentContactId. Name is then re-derived and the change saved. The audit text uses the
        /// old and new type labels.
        /// </summary>
        public Contact ConvertContact(long OrganisationId, long CurrentContactId,
            long NewContactTypeId, long? ParentContactId,
            long? SalutationId, string FirstName, string LastName, string Name)
        {
            Contact lContact = GetById(OrganisationId, CurrentContactId);

            string currentContactType = "";
            // A type id outside the four handled cases leaves its label empty in the audit text.
            switch ((ContactType)lContact.ContactTypeId)
            {
                case ContactType.Organisation:
                    currentContactType = Strings.Company;
                    break;
                case ContactType.Individual:
                    currentContactType = Strings.Individual;
                    break;
                case ContactType.SubOffice:
                    currentContactType = Strings.SubOffice;
                    break;
                case ContactType.Personnel:
                    currentContactType = Strings.Personnel;
                    break;
            }

            string newContactType = "";
            switch ((ContactType)NewContactTypeId)
            {
                case ContactType.Organisation:
                    newContactType = Strings.Company;
                    break;
                case ContactType.Individual:
                    newContactType = Strings.Individual;
                    break;
                case ContactType.SubOffice:
                    newContactType = Strings.SubOffice;
                    break;
                case ContactType.Personnel:
                    newContactType = Strings.Personnel;
                    break;

            }


            if ((ContactType)NewContactTypeId == ContactType.Personnel)
            {
                // personnel cannot have sub contacts, so detach them and turn them into companies or individuals

                lContact.SubContacts.ToList().ForEach(x =>
                {
                    x.ParentContactId = null;

                    // A SubOffice child becomes an Organisation, and any other child becomes an
                    // Individual.
                    x.ContactTypeId = (long)(x.ContactTypeId == (long)ContactType.SubOffice ? ContactType.Organisation : ContactType.Individual);
                });

            }

            if (lContact.ContactTypeId == (long)ContactType.Organisation || lContact.ContactTypeId == (long)ContactType.SubOffice)
            {
                // currently a company or sub office

                if ((ContactType)NewContactTypeId == ContactType.Personnel ||
                    (ContactType)NewContactTypeId == ContactType.Individual)
                {
                    //then set the current persons name
                    lContact.SalutationId = SalutationId;
                    lContact.FirstName = FirstName;
                    lContact.LastName = LastName;
                    // Name is blanked so that SetContactName, which runs after the new type is
                    // set, can rebuild it from the first and last names given here.
                    lContact.Name = "";
                }

            }
            else if (lContact.ContactTypeId == (long)ContactType.Personnel || lContact.ContactTypeId == (long)ContactType.Individual)
            {
                // currently a personnel or individual

                if ((ContactType)NewContactTypeId == ContactType.Organisation ||
                    (ContactType)NewContactTypeId == ContactType.SubOffice)
                {
                    //then set the company name
                    lContact.Name = Name;
                }
            }

            if ((ContactType)NewContactTypeId == ContactType.Organisation ||
                (ContactType)NewContactTypeId == ContactType.Individual)
            {
                //then delete any parent id
                lContact.ParentContactId = null;
            }

            if ((ContactType)NewContactTypeId == ContactType.Personnel ||
                (ContactType)NewContactTypeId == ContactType.SubOffice)
            {
                //then set the parent id
                lContact.ParentContactId = ParentContactId;
            }

            lContact.ContactTypeId = NewContactTypeId;
            SetContactName(lContact);

            // This runs after the branches above, so a SalutationId of 0 passed for a person is
            // stored as null instead.
            if (SalutationId == 0) { lContact.SalutationId = null; }

            _unitOfWork.SaveChanges();

            // The audit reads lContact.Name after the conversion, so it shows the contact's new
            // name.
            _table.ContactAudits.Add(OrganisationId, lContact.Id, _unitOfWork.CurrentUser.UserName,
                _unitOfWork.CurrentUser.UserName,
                string.Format(Strings.ABCWasConvertedFromDEFToHIJ, lContact.Name, currentContactType, newContactType));

            return lContact;
        }



        /// <summary>
        /// Refuses deletion with a ValidationException for the first link found, checked in this
        /// order: child contacts, rate variations, invoices, projects, bills, documents, document
        /// shares and portal chats. Only when none is found does it clear user history, delete,
        /// save and post a links task with OwnerContactId 0.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var contact = _unitOfWork.Contacts.GetById(organisationId, id);
            if (contact == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            // The slug is captured before the delete and used for the task URL after it.
            string orgSlug = contact.Organisation.Slug;

            if (_unitOfWork.Contacts.IsUsedForParentContact(organisationId, id))
            {
                // A company with children gets the linked-personnel message, and any other contact
                // gets the attached-to-contacts message.
                if (contact.IsCompany)
                {
                    throw new ValidationException(string.Format(Strings.UnableToDeleteXYZAsItHasLinkedPersonnel, contact.Name));

                }
                else
                {
                    throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contact.Name, Strings.Contacts.ToLower()));
                }
            }
            if (_unitOfWork.Contacts.IsUsedForRateVariation(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contact.Name, Strings.RateVariations.ToLower()));
            }
            if (_unitOfWork.Contacts.IsUsedForInvoice(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contact.Name, Strings.Invoices.ToLower()));
            }
            if (_unitOfWork.Contacts.IsUsedForProject(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contact.Name, Strings.Projects.ToLower()));
            }
            if (_unitOfWork.Contacts.IsUsedForBill(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC, contact.Name, Strings.Bills.ToLower()));
            }
            if (_unitOfWork.Documents.GetContactTotalDocuments(organisationId, id) != 0)
            {
                throw new ValidationException(Strings.UnableToDeleteABCAsThereAreLinkedDocuments.FormatString(contact.Name));
            }
            if (_unitOfWork.DocumentShares.CountByContactId(organisationId, id) != 0)
            {
                throw new ValidationException(Strings.XYZCannotBeDeletedDocumentsHaveBeenSharedWithThem.FormatString(contact.Name));
            }

            if (_unitOfWork.Contacts.BelongsToChats(organisationId, id))
            {
                throw new ValidationException(string.Format(Strings.ABCCannotBeDeletedAsTheyAreAMemberOfAPortalChat, contact.Name));

            }

            // User history is cleared under the "Contact" type key before the contact row is
            // deleted.
            _userHistoryService.DeleteHistoryByIdAndType(organisationId, id, "Contact");

            _unitOfWork.Contacts.Delete(organisationId, id);
            _unitOfWork.SaveChanges();
            if (!_unitOfWork.SuppressAPITasks)
            {
                apiTasksRepository.SetCurrentUser(_unitOfWork.CurrentUser);
                apiTasksRepository.Post($"/Api/v2/Organisation/{orgSlug}/Contacts/ProcessContactLinks", new
                {
                    OwnerContactId = 0
                });
            }
        }


        /// <summary>
        /// Both contacts are loaded before the repository merge, so the source's slug and both
        /// names are available for the task and the audit afterwards. No SaveChanges is called
        /// here. The links task names the source contact, while the audit entry is filed under the
        /// target contact.
        /// </summary>
        public void MergeContacts(long OrganisationId, long SourceContactId, long TargetContactId)
        {
            var lSourcecontact = GetById(OrganisationId, SourceContactId);

            var lTargetContact = GetById(OrganisationId, TargetContactId);

            _unitOfWork.Contacts.MergeContacts(SourceContactId, TargetContactId);

            if (!_unitOfWork.SuppressAPITasks)
            {
                apiTasksRepository.SetCurrentUser(_unitOfWork.CurrentUser);
                apiTasksRepository.Post($"/Api/v2/Organisation/{lSourcecontact.Organisation.Slug}/Contacts/ProcessContactLinks", new
                {
                    OwnerContactId = lSourcecontact.Id
                });
            }
            _table.ContactAudits.Add(OrganisationId, TargetContactId, _unitOfWork.CurrentUser.UserName,
                _unitOfWork.CurrentUser.UserName,
                string.Format(Strings.ABCWasMergedIntoXYZ, lSourcecontact.Name, lTargetContact.Name));
        }


        /// <summary>
        /// lCont is detached from the unit of work before it is changed, and Update then diffs it
        /// against the entity the repository loads. The new status must be enabled and must mark
        /// contacts active. One named with the localised Active text is preferred, then the
        /// default, then any. Update also sets IsActive from the chosen status through
        /// SetIsActiveFlag.
        /// </summary>
        public Contact SetActiveById(long organisatoinId, long id)
        {
            var lCont = _unitOfWork.Contacts.GetById(organisatoinId, id);
            _unitOfWork.DetachEntity(lCont);
            // Make sure we can find it, otherwise the attempt to set it active failed
            if (lCont == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }

            List<ContactStatus> lStatuses = _unitOfWork.ContactStatus.GetAll(organisatoinId)
                                                                        .Where(c => c.IsActive == true && c.ContactIsActive == true)
                                                                        .ToList();
            // For example, with enabled active statuses "Current" (default) and "Active", "Active"
            // is chosen.
            ContactStatus newStatus = lStatuses.Where(c => c.Name == Strings.Active).FirstOrDefault() ??
                                           lStatuses.Where(c => c.IsDefault == true).FirstOrDefault() ??
                                           lStatuses.FirstOrDefault();
            // Make sure we can find a valid status to set it TO we dont want to set it inactive to non exist status
            if (newStatus == null)
            {
                throw new ValidationException(Strings.UnableToLocateAContactStatusToSelect);
            }

            lCont.ContactStatusId = newStatus.Id;
            lCont.ContactStatus = newStatus;
            return Update(lCont);
        }

        /// <summary>
        /// Mirror of SetActiveById for enabled statuses that mark contacts inactive. The one named
        /// with the localised NotActive text is preferred, otherwise the first; there is no default
        /// preference. Through SetIsActiveFlag, every child contact is given the chosen status and
        /// marked inactive as well.
        /// </summary>
        public Contact SetNotActiveById(long organisatoinId, long id)
        {
            var lCont = _unitOfWork.Contacts.GetById(organisatoinId, id);
            _unitOfWork.DetachEntity(lCont);
            // Make sure we can find it, otherwise the attempt to set it not active failed
            if (lCont == null)
            {
                throw new ValidationException(Strings.RecordNotFound);
            }


            List<ContactStatus> lStatuses = _unitOfWork.ContactStatus.GetAll(organisatoinId)
                                                                        .Where(c => c.IsActive == true && c.ContactIsActive == false)
                                                                        .ToList();
            ContactStatus newStatus = lStatuses.Where(c => c.Name == Strings.NotActive).FirstOrDefault() ??
                                           lStatuses.FirstOrDefault();
            // Make sure we can find a valid status to set it TO we dont want to set it inactive to non exist status
            if (newStatus == null)
            {
                throw new ValidationException(Strings.UnableToLocateAContactStatusToSelect);
            }

            lCont.ContactStatusId = newStatus.Id;
            lCont.ContactStatus = newStatus;
            return Update(lCont);
        }

        /// <summary>
        /// Goes through the short in-memory cache. For organisation 3 and user "ann" the key is
        /// organisation_3_contact_username_ann, so repeat calls with that pair can be answered from
        /// the cache instead of the repository.
        /// </summary>
        public Contact GetByUserName(long OrganisationId, string username)
        {
            return Infrastructure.ApplicationDataCache.InMemoryGetOrAddShort($"organisation_{OrganisationId}_contact_username_{username}",
                () => _unitOfWork.Contacts.GetContactByUserName(OrganisationId, username));
        }

        public void UpdateUserNameLinksByOrganisationId(long organisationId)
        {
            _unitOfWork.Contacts.UpdateUserNameLinksForOrganisation(organisationId);
        }

        public Contact GetByEmail(long OrganisationId, string email)
        {
            return _unitOfWork.Contacts.GetByEmail(OrganisationId, email);
        }

        /// <summary>
        /// Turns a project invitation into a contact. A contact already holding the invite's email
        /// is returned as is. Without a company name, an Individual is created. With one, a
        /// Personnel contact is created under a company matched by name, and the company is created
        /// first when none matches. Each Create runs the full create path, including the
        /// email-verification check for the current user.
        /// </summary>
        public Contact CreateContactFromInvite(long organisationId, long inviteId)
        {
            //use the invite to create the contact or personnel
            //only use this method when user has been invited

            var currentInvite = _unitOfWork.ProjectContactInvitations.GetById(organisationId, inviteId);

           

            //check for an existing contact
            var existingContact = _unitOfWork.Contacts.GetByEmail(currentInvite.OrganisationId, currentInvite.Email);
            if (existingContact != null)
            {
                //just provide it
                return GetById(organisationId, existingContact.Id);
            }

            if (String.IsNullOrWhiteSpace(currentInvite.CompanyName))
            {
                // Status is set on both the navigation and the id, so SetIsActiveFlag takes its
                // first branch during Create.
                var personnelContact = new Contact
                {
                    OrganisationId = currentInvite.OrganisationId,
                    FirstName = currentInvite.FirstName,
                    LastName = currentInvite.LastName,
                    Email = currentInvite.Email,
                    ContactTypeId = (long)ContactType.Individual,
                    ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId),
                };
                personnelContact.ContactStatusId = personnelContact.ContactStatus?.Id ?? 0;
                var newContaact = Create(organisationId, personnelContact, null, string.Empty);
                return GetById(organisationId, newContaact.Id);
            }
            else
            {
                // In this branch personnelContact holds the company record (Organisation type,
                // named from the invite) and companyContact holds the person (Personnel type).
                var personnelContact = new Contact
                {
                    OrganisationId = currentInvite.OrganisationId,
                    ContactTypeId = (long)ContactType.Organisation,
                    Name = currentInvite.CompanyName,
                    ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId)
                };
                personnelContact.ContactStatusId = personnelContact.ContactStatus?.Id ?? 0;
                var companyContact = new Contact
                {
                    OrganisationId = currentInvite.OrganisationId,
                    FirstName = currentInvite.FirstName,
                    LastName = currentInvite.LastName,
                    Email = currentInvite.Email,
                    ContactTypeId = (long)ContactType.Personnel,
                    ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId)
                };
                companyContact.ContactStatusId = companyContact.ContactStatus?.Id ?? 0;

                //it's a person from a company, does this company exist
                var existingCompanyContact = _unitOfWork.Contacts.FindCompanyTypeContactByName(organisationId, currentInvite.CompanyName);
                if (existingCompanyContact == null)
                {
                    //create a new company
                    var createdCompany = Create(organisationId, personnelContact, null, string.Empty);

                    // Parenting the person to the new company satisfies ValidateContact's rule
                    // that Personnel need a nonzero parent.
                    companyContact.ParentContactId = createdCompany.Id;
                    var newContaact = Create(organisationId, companyContact, null, string.Empty);
                    _unitOfWork.ProjectContactInvitations.Update(organisationId, inviteId, i =>
                     {
                         // CreatedContactId gets the new company's id and CreatedPersonnelId the
                         // new person's id.
                         i.CreatedContactId = companyContact.ParentContactId.Value;
                         i.CreatedPersonnelId = newContaact.Id;
                     });
                    _unitOfWork.SaveChanges();

                    return GetById(organisationId, newContaact.Id);
                }
                //use the company and create the person contact
                companyContact.ParentContactId = existingCompanyContact.Id;

                // The matched company is reused, and only the person is created.
                var anotherNewContaact = Create(organisationId, companyContact, null, string.Empty);
                _unitOfWork.ProjectContactInvitations.Update(organisationId, inviteId, i =>
                {
                    i.CreatedContactId = anotherNewContaact.Id;
                    i.CreatedPersonnelId = anotherNewContaact.Id;
                });
                _unitOfWork.SaveChanges();

                return GetById(organisationId, anotherNewContaact.Id);

            }






        }

        /// <summary>
        /// Create a contact document from a word template
        /// </summary>
        /// <param name="organisationId">Organisation requesting the document creation</param>
        /// <param name="template">The Word template to generate the document from</param>
        /// <param name="contactId">Id of the contact</param>
        /// <param name="folderName">Folder within the contact's folders in which the document will be located</param>
        /// <param name="filename">Filename to save in library</param>
        public Document CreateContactDocument(long organisationId, WordTemplate template, long contactId, string folderName, string filename)
        {
            var document = _wordTemplateService.GetContactDocument(organisationId, contactId, template.Id);

            // The contact is looked up by id alone here, and its Name starts the folder path
            // matched below.
            var contact = _unitOfWork.Contacts.GetById(contactId);

            // Double backslashes in folderName collapse to single ones before the contact name is
            // prefixed. Contact "Acme" with folderName "\\Letters" gives "Acme\Letters", which
            // must equal a folder's DisplayPath.
            var contactFolderName = contact.Name +  folderName.Replace(@"\\", @"\");

            var folder = _documentsAndFoldersService.GetFolderTreeForContact(organisationId, contactId).
                Where(f => f.DisplayPath == contactFolderName).FirstOrDefault();

            //Ensure DocX extension on filename
            if (filename.ToLower().IndexOf(".docx") == -1)
            {
                filename += ".docx";
            }

            Document newDocument = new Document();
            // When no folder matches, nothing is stored, and a new unsaved Document is returned
            // instead of null.
            if (folder != null)
            {
                newDocument = _documentsService.AddDocument(organisationId, null, contactId, null, filename, folder.Name, folder.Id, template.SecurityLevelId, new MemoryStream(document));
            }
            return newDocument;
        }

        /// <summary>
        /// Same flow as CreateContactDocument, except the letter generator also receives the sender
        /// contact. Tokens in the file name are replaced after the extension is ensured, so the
        /// extension check sees the untokenised name.
        /// </summary>
        public Document CreateContactLetterDocument(long organisationId, WordTemplate template, long contactId, string folderName, string filename, long senderContactId)
        {
            var document = _wordTemplateService.GetContactLetterDocument(organisationId, contactId, template.Id, senderContactId);

            var contact = _unitOfWork.Contacts.GetById(contactId);

            string contactFolderName = contact.Name + folderName.Replace(@"\\", @"\");

            var folder = _documentsAndFoldersService.GetFolderTreeForContact(organisationId, contactId).
                Where(f => f.DisplayPath == contactFolderName).FirstOrDefault();

            //Ensure DocX extension on filename
            if (filename.ToLower().IndexOf(".docx") == -1)
            {
                filename += ".docx";
            }

            filename = ReplaceTokensInFileName(contact, filename);

            Document newDocument = new Document();
            if (folder != null)
            {
                newDocument = _documentsService.AddDocument(organisationId, null, contactId, null, filename, folder.Name, folder.Id, template.SecurityLevelId, new MemoryStream(document));
            }
            return newDocument;
        }

        /// <summary>
        /// FormatDocumentName calls back with each token it finds. Only CONTACT.NAME, in any case,
        /// maps to the contact's name, and every other token is returned unchanged: "contact.Name"
        /// yields "Acme" for contact Acme, while "DATE" yields "DATE".
        /// </summary>
        public string ReplaceTokensInFileName(Contact contact, string fileName)
        {
            return _documentsService.FormatDocumentName(fileName, (token) =>
            {
                switch (token.ToUpperInvariant())
                {
                    case "CONTACT.NAME":
                        return contact.Name;
                    default:
                        return token;
                }
            });
        }


        public bool IsPrimaryEmailTaken(long organisationId, string primaryEmail, long id)
        {
            return _unitOfWork.Contacts.IsPrimaryEmailTaken(organisationId, primaryEmail, id);
        }

        /// <summary>
        /// Gathers the tables built for this one contact under the "contacts" export name and
        /// returns the workbook bytes produced by the Excel proxy.
        /// </summary>
        public byte[] ExportContactToExcel(long organisationId, long contactId)
        {
            var lTables = new List<System.Data.DataTable>();

            var exportTables = _organisationContactsExportDataBuilderService.GenerateDataSpecific(organisationId, "contacts", contactId);

            foreach (var t in exportTables)

            {
                lTables.Add(t);
            }

            return _excelProxy.ExportDataTables(lTables).Workbook;
        }

        /// <summary>
        /// Counts only Organisation-type contacts. Sub offices, individuals and personnel are not
        /// included.
        /// </summary>
        public int GetCompanyContactCountByOrganisationId(long organisationId)
        {
            return _unitOfWork.Contacts.OrganisationContactsQueryable(organisationId).Count(c => c.ContactTypeId == (long)ContactType.Organisation);
        }

        public IList<ListItem> GetParentContactList(long organisationId)
        {
            return _unitOfWork.Contacts.GetParentContactList(organisationId);
        }

        /// <summary>
        /// True when at least one contact has the given id as the one they report to.
        /// </summary>
        public bool IsStaffReportToMe(long id)
        {
            return _unitOfWork.Contacts.GetCountOfContactsReportToMe(id) > 0;
        }

        public IList<ListItem> GetAvailableParentContacts(long organisationId, long? currentContactId = null, long? parentContactId = null)
        {
            return _unitOfWork.Contacts.GetAvailableParentContacts(organisationId, currentContactId, parentContactId);
        }
    }
}
