/*
 * Manages the staff members of an organisation, which are stored as contact records marked as
 * staff. It creates, updates and deletes them together with their pay rates, overtime schemes,
 * cost periods, work calendars, office links and tags. Most reads and writes go through the
 * database unit of work, and a change only persists when that unit of work's SaveChanges runs.
 * Change history goes to a separate audit store through the table unit of work, and some entries
 * carry a security-matrix key that GetPagedAudits uses to hide them. Create and the private
 * updateContactRecord are the two central write paths; afterwards they refresh cached profile
 * data, may queue an invitation email and copy shared details to the same person's staff records
 * in linked organisations.
 */
using Newtonsoft.Json;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Excel.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Logging;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.IO;
using System.Linq;
using Address = Bralario.Models.Address;

namespace Bralario.Business.Practice.Concrete
{
    public class StaffService : BaseSecurityService, IStaffService
    {
        /// <summary>
        /// Direct database context, used only where the unit of work has no matching operation:
        /// counting task-rate links in Delete and removing staff-office rows in
        /// updateContactRecord.
        /// </summary>
        private IPracticeDbContext _db;
        /// <summary>
        /// Main data gateway. Repository calls only queue changes until SaveChanges runs, which is
        /// why many methods below end with a SaveChanges call.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Separate store for audit entries (StaffAudits, OrganisationAudits). Audits are written
        /// after the main SaveChanges, so a failed save leaves no audit behind.
        /// </summary>
        private ITableUnitOfWork _table;
        private IUserIdentityService _identities;
        private ITemplateService _templateService;
        private IEmailNotificationService _email;
        private ITagService _tagService;
        private IDocumentsAndFoldersService _documentsAndFoldersService;
        private IEmailQueueService _emailQueueService;
        private IDocumentsService _documentsService;
        private IWordTemplateService _wordTemplateService;
        private ICurrentUser _currentUser;
        private IExcelWorkbookProxy _excelProxy;
        private ISecurityLevelRepository _securityLevelRepository;
        private OrganisationStaffExportDataBuilderService _organisationStaffExportDataBuilderService;

        public StaffService(IPracticeDbContext context
            , IUserIdentityService identities
            , IDatabaseUnitOfWork unitOfWork
            , ITableUnitOfWork table
            , ITemplateService templateService
            , IEmailNotificationService email
            , ISecurityService security
            , ITagService tagService
            , IDocumentsAndFoldersService documentsAndFoldersService
            , IEmailQueueService emailQueueService
            , IDocumentsService documentsService
            , IWordTemplateService wordTemplateService
            , ICurrentUser currentUser
            , IExcelWorkbookProxy excelProxy
            , ISecurityLevelRepository securityLevelRepository
            , OrganisationStaffExportDataBuilderService organisationStaffExportDataBuilderService
            )
            : base(security)
        {
            // Each dependency is kept for the life of the service, so the unit of work is shared
            // by every call made through one instance, including the nested GetById calls.
            _db = context;
            _unitOfWork = unitOfWork;
            _table = table;
            _identities = identities;
            _templateService = templateService;
            _email = email;
            _tagService = tagService;
            _documentsAndFoldersService = documentsAndFoldersService;
            _emailQueueService = emailQueueService;
            _documentsService = documentsService;
            _wordTemplateService = wordTemplateService;
            _currentUser = currentUser;
            _excelProxy = excelProxy;

            _organisationStaffExportDataBuilderService = organisationStaffExportDataBuilderService;
            _securityLevelRepository = securityLevelRepository;
        }

        public IList<Contact> GetAll(long organisationId)
        {
            // Returns every staff contact of the organisation, active or not. Several methods
            // below load this full list and then filter it in memory.
            return _unitOfWork.Contacts.GetAllStaff(organisationId);
        }

        public IList<StaffDashboard> GetStaffForDashboards(long organisationId)
        {
            return _unitOfWork.Contacts.GetStaffForDashboard(organisationId);
        }

        public IList<Contact> GetAllManagersIncludingContact(long organisationId, long includingContactId)
        {
            IList<Contact> allstaff = _unitOfWork.Contacts.GetAllStaff(organisationId);
            // Keeps active staff whose security level grants more than time-only access, and
            // always keeps the contact with includingContactId even if inactive or below that
            // level, so a record's current manager stays selectable. Example: an inactive manager
            // with Id 12 is returned only when includingContactId is 12.
            return allstaff.Where(s => (s.IsActive && s.SecurityLevel != null && s.SecurityLevel.BaseAccessLevel > (long)BaseAccessLevelType.TimeOnly) || s.Id == includingContactId).ToList();
        }

        public IList<Contact> GetAllActiveStaffReportingTo(long organisationId, long reportsToId)
        {
            IList<Contact> allstaff = _unitOfWork.Contacts.GetAllStaff(organisationId);
            // Matches direct reports only; people who report to one of those reports are not
            // included. GetDirectReportsRecursive walks the whole tree.
            return allstaff.Where(s => s.IsActive && s.ReportsToId == reportsToId).ToList();
        }

        public IList<Contact> GetAllProjectManagers(long organisationId)
        {
            return _unitOfWork.ProjectContacts.AllManagers(organisationId);
        }

        public IList<Contact> GetAllActiveStaffForPrimaryOffice(long organisationId, long primaryOfficeId)
        {
            // The primary office is the staff office flagged IsDefault. Staff with no default
            // office are never returned, even if they have other office links that match.
            IEnumerable<Contact> allstaff = _unitOfWork.Contacts.GetAllStaff(organisationId).Where(s => s.IsActive);
            List<Contact> filteredStaff = new List<Contact>();
            foreach (Contact c in allstaff)
            {
                StaffOffice primaryOffice = c.StaffOffices.Where(so => so.IsDefault).FirstOrDefault();
                if(primaryOffice != null && primaryOffice.OfficeId == primaryOfficeId)
                {
                    filteredStaff.Add(c);
                }
            }
            return filteredStaff;
        }

        public IPagingList<Contact> GetPaged(long organisationId, StaffCriteria criteria)
        {

            // The organisation id from the caller overrides any value already in the criteria, so
            // one organisation can never page another's staff through the criteria object.
            criteria.OrganisationId = organisationId;
            IPagingList<Contact> result = _unitOfWork.Staff.GetPaged(criteria);

            // Staff types are loaded once and matched in memory for each row on the page. A
            // contact with no StaffTypeId is matched against id 0 and keeps its existing
            // StaffTypeName when nothing matches.
            IList<StaffType> staffTypes = _unitOfWork.StaffTypes.All();
            foreach (Contact item in result.Items)
            {
                StaffType st = staffTypes.Where(s => s.Id == item.StaffTypeId.GetValueOrDefault(0)).FirstOrDefault();
                if (st != null)
                {
                    item.StaffTypeName = st.Name;
                }
                // A null StaffId becomes an empty string, so callers that sort or display the
                // column never meet null.
                item.StaffId = string.IsNullOrEmpty(item.StaffId) ? string.Empty : item.StaffId;
            }
            // Tags are loaded only for views whose name contains "tags" in any case, such as
            // "StaffTags". All staff tags of the organisation are fetched once, then each row's
            // tag texts are joined into one list string with ToCVSList.
            if (!string.IsNullOrEmpty(criteria.ViewName) && criteria.ViewName.ToLower().Contains("tags"))
            {
                var lTags =_tagService.AllForOrganisationAndParentType(criteria.OrganisationId, Convert.ToInt32(Bralario.Models.Tag.TagType.Staff));
                result.Items.ToList().ForEach(x =>
                {
                    x.Tags = lTags.Where(a => a.ParentId == x.Id)
                    .Select(b => b.Text).ToCVSList();
                });
            }
            return result;
        }
        public Contact GetByIdFast(long organistaionId, long id)
        {
            // Passes straight to the repository's lighter fetch. Unlike GetById it adds no tags,
            // costs, manager or time-zone defaults.
            return _unitOfWork.Staff.GetByIdFast(organistaionId, id);
        }
        public Contact GetById(long organisationId, long id)
        {
            // Builds the full view of one staff member: tags, recalculated cost rows, the manager,
            // the default number preview, the time zone and an overtime list. Most update and cost
            // methods reload through here, so anything filled in below is what they work on.
            Contact contact = _unitOfWork.Staff.GetById(organisationId, id);
            if (contact == null)
                return contact;
            contact.Tags = _tagService.GetTagsForParent((int)contact.OrganisationId, Convert.ToInt32(Bralario.Models.Tag.TagType.Staff), (int)contact.Id);

            // Each cost row is recalculated against the organisation's current financial control,
            // so the figures reflect today's settings rather than those stored with the row. When
            // no financial control exists, the stored values are left as they are.
            FinancialControl fc = _unitOfWork.FinancialControls.Current(organisationId);
            if (contact != null && fc != null)
            {
                foreach (StaffCost cost in contact.StaffCosts)
                {
                    cost.Calculate(fc);
                }
            }
            // The manager is loaded separately when the repository did not include it and a
            // non-zero ReportsToId is set.
            if (contact.ReportsTo is null)
            {
                if (contact.ReportsToId.GetValueOrDefault(0) != 0)
                {
                    contact.ReportsTo = _unitOfWork.Staff.GetById(organisationId, contact.ReportsToId.GetValueOrDefault(0));
                }
            }
            // When no manager could be found, the contact is treated as reporting to itself.
            // Example: a contact with Id 40 and ReportsToId 0 comes back with ReportsToId 40. This
            // keeps validateContact's non-zero ReportsToId rule satisfied when the record is saved
            // again.
            if (contact.ReportsTo is null)
            {
                contact.ReportsToId = contact.Id;
            }
            if (contact.DefaultProjectNumber is object)
            {
                contact.DefaultProjectNumber.Preview = _unitOfWork.Numberings.GetStaffDefaultPreview(organisationId, contact.DefaultProjectNumber.Id);
            }
            // An empty contact time zone falls back to the organisation's time zone. The value is
            // only filled in on the returned object and is not saved.
            if (string.IsNullOrEmpty(contact.TimezoneId))
            {
                Organisation o = _unitOfWork.Organisations.GetById(organisationId);
                if (o != null)
                {
                    contact.TimezoneId = o.TimeZoneId;
                }
            }
            // A null overtime collection is replaced by an empty list so that UpdateOvertimes and
            // Delete can iterate it without a null check.
            if (contact.StaffOvertimes is null)
            {
                contact.StaffOvertimes = new List<StaffOvertime>();
            }
            return contact;
        }

        public List<Contact> GetByIds(long organisationId, List<long> ids)
        {
            // Loads all staff of the organisation and filters in memory. Ids that are not found
            // are skipped without error, and the order follows the repository's order, not the
            // order of ids.
            return _unitOfWork.Staff.All(organisationId).Where(s => ids.Contains(s.Id)).ToList();
        }

        public Contact GetContactByEmail(long organisationId, string email)
        {
            return _unitOfWork.Staff.GetByEmail(organisationId, email);
        }

        public Contact CreateNewEmployee(long organisationId, bool userAccess)
        {
            // Builds an unsaved template for the new-employee form; nothing is persisted here.
            // Create does the saving.
            Organisation organisation = _unitOfWork.Organisations.GetById(organisationId);

            // The staff type depends on whether the current user may see calculated costs (the
            // StaffCalculatedCosts permission): the professional default type if so, the plain
            // default type if not. userAccess chooses between the organisation's user security
            // level and its not-allowed level.
            Contact contact = new Contact()
            {
                IsStaff = true,
                ContactTypeId = Convert.ToInt64(Contact.ContactType.Employee),

                StaffTypeId = SecurityMatrix(organisationId).Can("StaffCalculatedCosts")
                   ? _unitOfWork.StaffTypes.GetProfessionalDefault().Id
                   : _unitOfWork.StaffTypes.GetDefault().Id,

                SecurityLevel = userAccess
                   ? _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId)
                   : _unitOfWork.SecurityLevels.GetNotAllowedSecurityLevel(organisationId)
            };
            // SecurityLevel is dereferenced here, so the organisation must have the chosen
            // security level or this line throws.
            contact.SecurityLevelId = contact.SecurityLevel.Id;
            contact.OrganisationId = organisationId;
            contact.Organisation = organisation;
            // Four empty addresses are created, one for each address type (home, postal, work,
            // other), and all use the physical address type. Later code that copies addresses
            // expects each of the four to exist.
            contact.ContactAddress = new List<ContactAddress>
                {
                    // home
                    new ContactAddress
                    {
                        ContactAddressTypeId = Convert.ToInt64(ContactAddress.ContactAddressType.Home),
                        Address = new Address { AddressTypeId = Convert.ToInt64(Address.AddressType.Physical) }
                    },

                    // postal
                    new ContactAddress
                    {
                        ContactAddressTypeId = Convert.ToInt64(ContactAddress.ContactAddressType.Postal),
                        Address = new Address { AddressTypeId = Convert.ToInt64(Address.AddressType.Physical) }
                    },
                    // work
                    new ContactAddress
                    {
                        ContactAddressTypeId = Convert.ToInt64(ContactAddress.ContactAddressType.Work),
                        Address = new Address { AddressTypeId = Convert.ToInt64(Address.AddressType.Physical) }
                    },
                    // Other
                    new ContactAddress
                    {
                        ContactAddressTypeId = Convert.ToInt64(ContactAddress.ContactAddressType.Other),
                        Address = new Address { AddressTypeId = Convert.ToInt64(Address.AddressType.Physical) }
                     }

                };
            // Without an organisation the addresses have no country and the time zone stays unset.
            if (organisation != null)
            {
                contact.AddressHome.Country = organisation.Address.Country;
                contact.AddressWork.Country = organisation.Address.Country;
                contact.AddressPostal.Country = organisation.Address.Country;
                contact.AddressOther.Country = organisation.Address.Country;
                // The new employee takes the organisation's time zone. If the organisation has
                // none, the fixed Windows time-zone id below is used.
                contact.TimezoneId = organisation.TimeZoneId;
                if (string.IsNullOrEmpty(contact.TimezoneId))
                {
                    contact.TimezoneId = "AUS Eastern Standard Time";
                }
            }
            return contact;
        }
        /// <summary>
        /// When true, Create skips the email-verification check, the audit entries, the invitation
        /// email and the profile-link update, and it asks the unit of work to hold back API tasks.
        /// Bulk imports set this so many records can be created quickly.
        /// </summary>
        public bool IsDataImportMode { get; set; }

        /// <summary>
        /// Saves a new staff member. Order: check access, normalise and validate, fill defaults
        /// (overtime, status, StaffId, rates), build the entity in the repository callback, save,
        /// then add tags, folders, audits and email. It returns a fresh GetById load, so callers
        /// see the computed costs and defaults rather than the object they passed in.
        /// </summary>
        public Contact Create(long organisationId, Contact contact
            , bool sendEmail
            , List<StaffRate> rates
            , StaffCost staffCost, ContactCalendar calendar
            , string tags, List<StaffOffice> staffOffices
            )
        {
            if (!IsDataImportMode)
            {
                // Outside import mode the signed-in user must have at least one verified email
                // address before adding staff, or the method throws with a localised message
                // before anything is changed.
                if (!new SynergyUserManager(new SynergyDbContext()).HasAnyEmailVerified(_currentUser.UserName))
                {
                    throw new Exception(L10n.Strings.ConfirmEmailFirstBeforeAddingProjectsContactsStaff);
                }
            }
            else
            {
                // Import mode tells the unit of work to hold back its API tasks for the rest of
                // its life; nothing in this method sets the flag back.
                _unitOfWork.SuppressAPITasks = true;
            }
            contact.OrganisationId = organisationId;
            // The display name is built from first and last name and trimmed, so "Ann" with an
            // empty last name becomes "Ann". validateContact then checks LastName separately, so
            // that example would still be rejected.
            contact.Name = string.Format("{0} {1}", contact.FirstName, contact.LastName).Trim();
            validateContact(contact);
            checkUserAccessLevel(contact);

            // When the organisation has a default overtime scheme, it becomes the only and default
            // overtime for the new staff member. If there is none, StaffOvertimes stays as the
            // caller supplied it.
            Overtime ovt = _unitOfWork.Overtimes.Default(organisationId);
            if (ovt != null)
            {
                contact.StaffOvertimes = new List<StaffOvertime>
                {
                    new StaffOvertime { OrganisationId = organisationId,  Overtime = ovt, OvertimeId = ovt.Id, IsDefault = true}
                };

            }



            // The default contact status is read without a null check, so the organisation must
            // have one.
            contact.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
            contact.ContactStatusId = contact.ContactStatus.Id;
            Configuration configuration = _unitOfWork.Organisations.GetConfigurationById(contact.OrganisationId);

            // A blank StaffId is generated from the organisation's configured prefix, start number
            // and padding settings. A supplied StaffId was already checked for uniqueness in
            // validateContact.
            if (string.IsNullOrWhiteSpace(contact.StaffId))
            {
                contact.StaffId = _unitOfWork.Contacts.GetUniqueStaffId(contact.OrganisationId, configuration.StaffIdPrefix,
                    configuration.StaffIdStart, configuration.StaffIdPadding, configuration.StaffIdPaddingLength);
            }

            // With no rates supplied, the organisation's default rate becomes the only and default
            // rate. If there is no default rate, the list stays empty and the staff member starts
            // with no rates.
            if (rates == null || rates.Count == 0)
            {
                rates = new List<StaffRate>();
                StaffRate sr = new StaffRate();
                Rate rt = _unitOfWork.Rates.Default(organisationId);
                if (rt != null)
                {
                    sr.Rate = rt;
                    sr.RateId = rt.Id;
                    sr.IsDefault = true;
                    rates.Add(sr);
                }
            }

            Office defaultOffice = _unitOfWork.Offices.GetDefaultOffice(organisationId);
            // The repository creates the entity and runs this callback to fill it in. Identity,
            // organisation, contact type, staff flag and parent fields are excluded from the bulk
            // copy so they cannot be overwritten by values on the incoming object.
            var result = _unitOfWork.Contacts.Create(organisationId, c =>
            {
                c.IsStaff = true; 
                c.ContactTypeId = contact.ContactTypeId;

                contact.CopyPropertiesToExcept(c, new[] { "Id", "Organisation", "OrganisationId", "ContactTypeId", "IsStaff", "ParentContactId", "ParentContact" });

                c.SecurityLevelId = contact.SecurityLevelId;
                // The security level is reloaded by id so the entity points at the stored row
                // rather than at the detached object from the caller.
                c.SecurityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, c.SecurityLevelId.GetValueOrDefault(0));

                c.StaffOffices = new List<StaffOffice>();
                // With no offices supplied, the organisation's default office (if any) becomes the
                // primary office; otherwise each supplied office link is attached to the new
                // entity and scoped to this organisation.
                if (staffOffices == null || staffOffices.Count == 0)
                {
                    if (defaultOffice != null)
                    {
                        var staffOff = new StaffOffice { OfficeId = defaultOffice.Id, IsDefault = true, OrganisationId = organisationId };
                        c.StaffOffices.Add(staffOff);
                    }
                }
                else
                {
                    foreach (var so in staffOffices)
                    {
                        so.Contact = c;
                        so.OrganisationId = organisationId;
                        c.StaffOffices.Add(so);
                    }
                }

                c.StaffCosts = new List<StaffCost>();
                FinancialControl fc = _unitOfWork.FinancialControls.Current(organisationId);
                // When no cost is supplied, a zero-per-hour cost using the professional default
                // staff type is created and Init fills it from the financial control. The cost is
                // always recalculated before its values are copied onto the new row.
                if (staffCost == null)
                {
                    staffCost = new StaffCost()
                    {
                        StaffTypeId = Convert.ToInt64(_unitOfWork.StaffTypes.GetProfessionalDefault().Id),
                        CostPerHour = 0m
                    };
                    staffCost.Init(fc);
                }
                staffCost.Calculate(fc);
                // Start and End use the same fixed bounds that UpdateCost gives a first cost row
                // and that RollbackStaffCost restores to End. Later rows are opened by UpdateCost
                // closing this one.
                c.StaffCosts.Add(new StaffCost
                {
                    OrganisationId = organisationId,
                    Start = 19010101,
                    End = 99999999,
                    StaffTypeId = staffCost.StaffTypeId,
                    CalculateBy = staffCost.CalculateBy,
                    AnnualPackage = staffCost.AnnualPackage,
                    AnnualBase = staffCost.AnnualBase,
                    CostPerHour = staffCost.CostPerHour,
                    AnnualExtras = staffCost.AnnualExtras,
                    SuperRate = staffCost.SuperRate,
                    SuperTotal = staffCost.SuperTotal,
                    AnnualHours = staffCost.AnnualHours,
                    Availability = staffCost.Availability,
                    Utilisation = staffCost.Utilisation,
                    Cost = staffCost.Cost,
                    SetCost = staffCost.SetCost,
                    OverheadAdjustment = staffCost.OverheadAdjustment
                });

                // Assigned again on the entity itself, because the values set on the incoming
                // contact earlier may not survive the property copy above.
                c.ContactStatus = _unitOfWork.ContactStatus.GetDefault(organisationId);
                c.ContactStatusId = c.ContactStatus.Id;

                c.StaffRates = new List<StaffRate>();
                if (rates != null)
                {
                    // Only the default flag and rate id of each supplied rate are kept; every new
                    // StaffRate is scoped to this organisation.
                    rates.ForEach(r => c.StaffRates.Add(new StaffRate { IsDefault = r.IsDefault, RateId = r.RateId , OrganisationId = organisationId }));
                }

                c.ContactCalendars = new List<ContactCalendar>();
                // With no calendar supplied, Monday to Friday get equal hours: the financial
                // control's weekly hours divided by five, or 8 when there is none. Example: 38
                // hours per week gives 7.6 hours a day, and the weekend stays empty.
                if (calendar == null)
                {
                    decimal defaultHours = new decimal(8);
                    if (fc != null && fc.HoursPerWeek > 0)
                    {
                        defaultHours = fc.HoursPerWeek / 5;
                    }
                    calendar = new ContactCalendar { Monday = defaultHours, Tuesday = defaultHours, Wednesday = defaultHours, Thursday = defaultHours, Friday = defaultHours };
                }
                c.ContactCalendars.Add(new ContactCalendar
                {
                    OrganisationId = organisationId,
                    Start = 19010101,
                    End = 99999999,
                    Monday = calendar.Monday,
                    Tuesday = calendar.Tuesday,
                    Wednesday = calendar.Wednesday,
                    Thursday = calendar.Thursday,
                    Friday = calendar.Friday,
                    Saturday = calendar.Saturday,
                    Sunday = calendar.Sunday
                });

            });
            // Marks the organisation for its Zendesk and Intercom updates, since the staff count
            // changed. These flags are saved by the same SaveChanges as the new contact.
            _unitOfWork.Organisations.SetZendeskUpdateById(organisationId);
            _unitOfWork.Organisations.SetIntercomUpdateById(organisationId);
            _unitOfWork.SaveChanges();

            // Tags can only be written after the first save, because they are keyed by the new
            // contact's id. They are then saved a second time.
            if (!string.IsNullOrEmpty(tags))
            {
                _tagService.UpdatetagsforParent(organisationId, Convert.ToInt32(Bralario.Models.Tag.TagType.Staff), result.Id, tags, true);
                _unitOfWork.SaveChanges();
            }

            // The folder structure and template documents are created in every mode, including
            // import mode.
            CreateStaffDefaultFoldersAndDocuments(result.OrganisationId, result.Id);

            if (!IsDataImportMode)
            {

                _table.StaffAudits.Add(organisationId, result.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), L10n.Strings.XYZWasCreated.FormatString(result.Name));

                // Each office link gets an "assigned" audit entry, and the primary office gets a
                // second entry. The office is looked up by id for its name and must exist.
                foreach (StaffOffice so in result.StaffOffices)
                {
                    Office office = _unitOfWork.Offices.GetOffice(organisationId, so.OfficeId);
                    _table.StaffAudits.Add(organisationId, result.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                        $"Staff '{result.Name}' was assigned to '{ office.Name }' office");
                    if (so.IsDefault)
                    {
                        _table.StaffAudits.Add(organisationId, result.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                            $"Staff '{result.Name}' primary office was set to '{office.Name}'");
                    }
                }

                // The invitation only goes out when the caller asks for it; ResendInvitationEmail
                // also returns without sending when the contact has no email or no access level.
                if (sendEmail)
                {
                    ResendInvitationEmail(result.Id, organisationId);
                }
                // Clears cached profile image settings for all users (a prefix match on the cache
                // key) and relinks user names to staff, since a new staff member can change who a
                // login belongs to.
                ApplicationDataCache.ClearStartsWith("profile_service_image_settings_");
                updateLinkedStaffProfiles(organisationId);
            }

            return this.GetById(organisationId, result.Id);
        }

        public Contact Update(Contact contact, string tags, bool sendMail = false, List<StaffOffice> staffOfficeUpdates = null)
        {
            // The timer only records progress for diagnostics and has no effect on the outcome.
            MeasureDuration md = new MeasureDuration("StaffService Update", true);
            // A termination date may not be set on the subscription owner, because it would make
            // the owner inactive. The check compares only ids and runs before any change is made.
            if (contact.DateTermination.HasValue)
            {
                Organisation org = _unitOfWork.Organisations.GetById(contact.OrganisationId);
                Staff staff = _unitOfWork.Staff.GetSubscriptionOwner(org.Id, org.SubscriptionId);
                if (contact.Id == staff.Id)
                {
                    throw new Exception(string.Format(L10n.Strings.ABCIsSubscriptionOwnerCannotSetInactive, staff.Name));
                }
            }

            Configuration configuration = _unitOfWork.Organisations.GetConfigurationById(contact.OrganisationId);

            // Like Create, a blank StaffId is generated from the organisation's configuration
            // before validation, so an update can also give an existing staff member a StaffId.
            if (string.IsNullOrWhiteSpace(contact.StaffId))
            {
                contact.StaffId = _unitOfWork.Contacts.GetUniqueStaffId(contact.OrganisationId, configuration.StaffIdPrefix,
                    configuration.StaffIdStart, configuration.StaffIdPadding, configuration.StaffIdPaddingLength);
            }

            md.Progress($"updateContactRecord: sendMail {sendMail}");

            Contact updatedContact = updateContactRecord(contact, sendMail, staffOfficeUpdates);
            md.Progress($"End updateContactRecord: sendMail {sendMail}");

            // Tags are always rewritten. A null tags argument becomes the same empty string that
            // Delete passes when it strips a contact's tags, so calling this overload without tags
            // replaces the tags with nothing.
            tags = tags ?? "";
            _tagService.UpdatetagsforParent(contact.OrganisationId, Convert.ToInt32(Bralario.Models.Tag.TagType.Staff), contact.Id, tags, true);
            _unitOfWork.SaveChanges();
            md.Stop();
            return updatedContact;
        }
        public Contact Update(Contact contact, bool sendEmail = false)
        {
            checkUserAccessLevel(contact);
            return updateContactRecord(contact, sendEmail);
        }

        /// <summary>
        /// Syncs the staff member's rates with the list passed in, where only entries with Selected
        /// true count. Stored rates that are not selected are deleted, selected rates not yet
        /// stored are added, and existing ones take the new default flag. Example: stored {A
        /// default, B}, selected {B default, C}: A is deleted, C is added, B becomes default, and
        /// the audit records all three changes.
        /// </summary>
        public Contact UpdateRates(long organisationId, Contact contact, List<StaffRate> rates)
        {
            ObjectAuditer oa = new ObjectAuditer();
            Contact originalContact = this.GetById(organisationId, contact.Id);

            // FirstOrDefault on the rate ids yields 0 when no rate is default, so 0 means "had no
            // default rate" in the comparisons below.
            long originalDefaultRateId = originalContact.StaffRates.Where(r => r.IsDefault)
                .Select(r => r.RateId).FirstOrDefault();

            // Iterates a copy, because matching rows are removed from StaffRates inside the loop.
            originalContact.StaffRates.ToList().ForEach(oldRate =>
            {
                StaffRate newRate = rates.Where(r => r.RateId == oldRate.RateId && r.Selected == true).FirstOrDefault();
                if (newRate == null)
                {
                    oa.AddText(L10n.Strings.XYZABCWasDeleted.FormatString(L10n.Strings.Rate, oldRate.Rate.Name));
                    _unitOfWork.Staff.DeleteStaffRate(oldRate);
                    originalContact.StaffRates.Remove(oldRate);
                }
            });

            rates.Where(r => r.Selected == true).ToList().ForEach(newRate =>
            {
                StaffRate oldRate = originalContact.StaffRates.Where(r => r.RateId == newRate.RateId).FirstOrDefault();
                if (oldRate == null)
                {
                    originalContact.StaffRates.Add(new StaffRate
                    {
                        IsDefault = newRate.IsDefault,
                        RateId = newRate.RateId
                        , OrganisationId = organisationId
                    });
                    // The audit text reads newRate.Rate.Name, so each newly selected rate must
                    // arrive with its Rate object filled in.
                    oa.AddText(L10n.Strings.XYZABCWasAdded.FormatString(L10n.Strings.Rate, newRate.Rate.Name));
                }
                else
                {
                    oldRate.IsDefault = newRate.IsDefault;
                }
            });

            StaffRate newDefaultRate = originalContact.StaffRates.Where(r => r.IsDefault).FirstOrDefault();

            // Three audit cases: a default appears where there was none, the default disappears,
            // or the default moves to a different rate. The rate is loaded when only its id is
            // known, so its name can be written in the audit.
            if (originalDefaultRateId == 0 && newDefaultRate != null)
            {
                if (newDefaultRate.Rate == null)
                {
                    newDefaultRate.Rate = _unitOfWork.Rates.GetById(originalContact.OrganisationId, newDefaultRate.RateId);
                }
                oa.AddText(L10n.Strings.XYZWasSetAsABC.FormatString(L10n.Strings.DefaultRate, newDefaultRate.Rate.Name));
            }
            else if (originalDefaultRateId != 0 && newDefaultRate == null)
            {
                oa.AddText(L10n.Strings.XYZWasDeleted.FormatString(L10n.Strings.DefaultRate));
            }
            else if (newDefaultRate != null && newDefaultRate.RateId != originalDefaultRateId)
            {
                if (newDefaultRate.Rate == null)
                {
                    newDefaultRate.Rate = _unitOfWork.Rates.GetById(originalContact.OrganisationId, newDefaultRate.RateId);
                }
                oa.AddText(L10n.Strings.XYZWasChangedToABC.FormatString(L10n.Strings.DefaultRate, newDefaultRate.Rate.Name));
            }

            // Rate changes affect the staff statistics, so they are reset before the save.
            _unitOfWork.Contacts.ResetStatistics(organisationId, contact.Id);
            _unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(oa.ToString()))
            {
                // Secured with the StaffCanEditRates key, so GetPagedAudits hides the entry from
                // users whose security matrix lacks that permission.
                _table.StaffAudits.AddSecure(contact.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString(), "StaffCanEditRates");
            }
            return this.GetById(organisationId, contact.Id);
        }
        /// <summary>
        /// Same sync as UpdateRates, applied to overtime schemes: unselected stored entries are
        /// deleted, new selected ones are added, existing ones take the new default flag, and
        /// default changes are audited.
        /// </summary>
        public Contact UpdateOvertimes(long organisationId, Contact contact, List<StaffOvertime> overtimes)
        {
            ObjectAuditer oa = new ObjectAuditer();
            Contact originalContact = this.GetById(organisationId, contact.Id);

            long originalDefaultovertimeId = originalContact.StaffOvertimes.Where(r => r.IsDefault)
                .Select(r => r.OvertimeId).FirstOrDefault();

            originalContact.StaffOvertimes.ToList().ForEach(oldovertime =>
            {
                StaffOvertime newovertime = overtimes.Where(r => r.OvertimeId == oldovertime.OvertimeId && r.Selected == true).FirstOrDefault();
                if (newovertime == null)
                {
                    oa.AddText(L10n.Strings.XYZABCWasDeleted.FormatString(L10n.Strings.Overtime, oldovertime.Overtime.Name));
                    _unitOfWork.Staff.DeleteStaffOvertime(oldovertime);
                    originalContact.StaffOvertimes.Remove(oldovertime);
                }
            });

            overtimes.Where(r => r.Selected == true).ToList().ForEach(newovertime =>
            {
                StaffOvertime oldovertime = originalContact.StaffOvertimes.Where(r => r.OvertimeId == newovertime.OvertimeId).FirstOrDefault();
                if (oldovertime == null)
                {
                    originalContact.StaffOvertimes.Add(new StaffOvertime
                    {
                        IsDefault = newovertime.IsDefault,
                        OvertimeId = newovertime.OvertimeId
                        ,
                        OrganisationId = organisationId
                    });
                    // Reads newovertime.Overtime.Name, so each newly selected overtime must carry
                    // its Overtime object.
                    oa.AddText(L10n.Strings.XYZABCWasAdded.FormatString(L10n.Strings.Overtime, newovertime.Overtime.Name));
                }
                else
                {
                    oldovertime.IsDefault = newovertime.IsDefault;
                }
            });

            StaffOvertime newDefaultovertime = originalContact.StaffOvertimes.Where(r => r.IsDefault).FirstOrDefault();

            if (originalDefaultovertimeId == 0 && newDefaultovertime != null)
            {
                if (newDefaultovertime.Overtime == null)
                {
                    newDefaultovertime.Overtime = _unitOfWork.Overtimes.GetById(originalContact.OrganisationId, newDefaultovertime.OvertimeId);
                }
                oa.AddText(L10n.Strings.XYZWasSetAsABC.FormatString(L10n.Strings.DefaultOvertime, newDefaultovertime.Overtime.Name));
            }
            else if (originalDefaultovertimeId != 0 && newDefaultovertime == null)
            {
                oa.AddText(L10n.Strings.XYZWasDeleted.FormatString(L10n.Strings.DefaultOvertime));
            }
            else if (newDefaultovertime != null && newDefaultovertime.OvertimeId != originalDefaultovertimeId)
            {
                if (newDefaultovertime.Overtime == null)
                {
                    newDefaultovertime.Overtime = _unitOfWork.Overtimes.GetById(originalContact.OrganisationId, newDefaultovertime.OvertimeId);
                }
                oa.AddText(L10n.Strings.XYZWasChangedToABC.FormatString(L10n.Strings.DefaultOvertime, newDefaultovertime.Overtime.Name));
            }

            _unitOfWork.Contacts.ResetStatistics(organisationId, contact.Id);
            _unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(oa.ToString()))
            {
                // Secured with the StaffCanEditovertimes key, matched exactly as written when
                // GetPagedAudits checks the viewer's permissions.
                _table.StaffAudits.AddSecure(contact.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString(), "StaffCanEditovertimes");
            }
            return this.GetById(organisationId, contact.Id);
        }
        /// <summary>
        /// Records a staff cost effective from staffCost.EffectiveFrom. With no cost rows yet, a
        /// first open-ended row is added. A date equal to the latest row's Start overwrites that
        /// row; a later date closes it and opens a new row; an earlier date throws. Transactions
        /// are then queued for cost recalculation.
        /// </summary>
        public StaffCost UpdateCost(long organisationId, StaffCost staffCost)
        {
            ObjectAuditer oa = new ObjectAuditer();

            Contact contact = GetById(organisationId, staffCost.ContactId);
            if (contact == null)
            {
                throw new Exception(L10n.Strings.RecordNotFound);
            }

            // Start of the recalculation window passed to QueueCostReCalculation: the effective
            // date, or null when this is the first cost row.
            DateTime? previousCostDate = new DateTime?(staffCost.EffectiveFrom.Date);
            // The financial control in force on the effective date is used, not the current one,
            // so the new row is calculated with the settings of that period.
            FinancialControl fc = _unitOfWork.FinancialControls.GetByDate(organisationId, staffCost.EffectiveFrom.Date);

            // Only the row with the highest Start is compared against, so a new cost can only
            // replace the latest row or follow it.
            StaffCost existingCost = contact.StaffCosts.OrderByDescending(c => c.Start).FirstOrDefault();
            if (existingCost == null)
            {
                staffCost.Calculate(fc);
                contact.StaffCosts.Add(new StaffCost
                {
                    OrganisationId = organisationId,
                    Start = 19010101,
                    End = 99999999,
                    StaffTypeId = staffCost.StaffTypeId,
                    CalculateBy = staffCost.CalculateBy,
                    AnnualPackage = staffCost.AnnualPackage,
                    AnnualBase = staffCost.AnnualBase,
                    CostPerHour = staffCost.CostPerHour,
                    AnnualExtras = staffCost.AnnualExtras,
                    SuperRate = staffCost.SuperRate,
                    SuperTotal = staffCost.SuperTotal,
                    AnnualHours = staffCost.AnnualHours,
                    Availability = staffCost.Availability,
                    Utilisation = staffCost.Utilisation,
                    Cost = staffCost.Cost,
                    SetCost = staffCost.SetCost,
                    OverheadAdjustment = staffCost.OverheadAdjustment
                });

                previousCostDate = null;
                oa.AddText(L10n.Strings.XYZWasAdded.FormatString(L10n.Strings.StaffCost));
            }
            else
            {
                // EffectiveFrom is turned into the same integer form as the stored Start values
                // before the comparison.
                staffCost.Start = staffCost.EffectiveFrom.DateToInt();
                if (staffCost.Start < existingCost.Start)
                {
                    throw new Exception(L10n.Strings.TheNewEffectiveDatacannotBeEarlierThanTheCurrentEffectiveDate);
                }

                // Same effective date: the latest row's values are replaced in place and no new
                // period is created.
                if (staffCost.Start == existingCost.Start)
                {
                    existingCost.StaffTypeId = staffCost.StaffTypeId;
                    existingCost.CalculateBy = staffCost.CalculateBy;
                    existingCost.AnnualPackage = staffCost.AnnualPackage;
                    existingCost.AnnualBase = staffCost.AnnualBase;
                    existingCost.CostPerHour = staffCost.CostPerHour;
                    existingCost.AnnualExtras = staffCost.AnnualExtras;
                    existingCost.SuperRate = staffCost.SuperRate;
                    existingCost.SuperTotal = staffCost.SuperTotal;
                    existingCost.AnnualHours = staffCost.AnnualHours;
                    existingCost.Availability = staffCost.Availability;
                    existingCost.Utilisation = staffCost.Utilisation;
                    existingCost.Cost = staffCost.Cost;
                    existingCost.SetCost = staffCost.SetCost;
                    existingCost.OverheadAdjustment = staffCost.OverheadAdjustment;

                    oa.AddText(L10n.Strings.XYZWasUpdated.FormatString(L10n.Strings.StaffCost));
                }
                else
                {
                    // A later effective date ends the current row on the day before it starts the
                    // new one, so the periods stay back to back. Example: if EffectiveFrom is day
                    // D, the old row ends on D minus one day and the new row runs from D to the
                    // open end.
                    existingCost.End = staffCost.EffectiveFrom.AddDays(-1).DateToInt();
                    staffCost.Calculate(fc);
                    contact.StaffCosts.Add(new StaffCost
                    {
                        OrganisationId = organisationId,
                        Start = staffCost.EffectiveFrom.DateToInt(),
                        End = 99999999,
                        StaffTypeId = staffCost.StaffTypeId,
                        CalculateBy = staffCost.CalculateBy,
                        AnnualPackage = staffCost.AnnualPackage,
                        AnnualBase = staffCost.AnnualBase,
                        CostPerHour = staffCost.CostPerHour,
                        AnnualExtras = staffCost.AnnualExtras,
                        SuperRate = staffCost.SuperRate,
                        SuperTotal = staffCost.SuperTotal,
                        AnnualHours = staffCost.AnnualHours,
                        Availability = staffCost.Availability,
                        Utilisation = staffCost.Utilisation,
                        Cost = staffCost.Cost,
                        SetCost = staffCost.SetCost,
                        OverheadAdjustment = staffCost.OverheadAdjustment
                    });
                    oa.AddText(L10n.Strings.XYZWasChangedEffectiveFrom.FormatString(L10n.Strings.StaffCost, staffCost.EffectiveFrom.ToShortDateString()));
                }
            }

            // Recomputes the staff member's actual cost for today and resets statistics before
            // saving, so the save includes those changes.
            RequestStaffStatReCalc(contact);

            _unitOfWork.Transactions.QueueCostReCalculation(organisationId, contact.Id, previousCostDate);
            _unitOfWork.SaveChanges();

            if (!string.IsNullOrEmpty(oa.ToString()))
            {
                _table.StaffAudits.AddSecure(contact.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString(), "StaffCanEditCosts");

            }

            return staffCost;
        }
        /// <summary>
        /// Undoes the latest cost period: the latest row is deleted and the one before it is
        /// reopened to the open end. At least two cost rows are needed; with one or none it throws
        /// before changing anything.
        /// </summary>
        public void RollbackStaffCost(long organisationId, long id)
        {
            ObjectAuditer oa = new ObjectAuditer();
            Contact contact = GetById(organisationId, id);
            if (contact == null)
            {
                throw new Exception(L10n.Strings.RecordNotFound);
            }
            if (contact.StaffCosts == null)
            {
                throw new Exception(L10n.Strings.RecordNotFound);
            }
            if (contact.StaffCosts.Count < 1)
            {
                throw new Exception(L10n.Strings.ThisStaffRecordDoesNotHaveACostToRollBackTo);
            }
            FinancialControl fc = _unitOfWork.FinancialControls.Current(organisationId);

            StaffCost staffCost = contact.StaffCosts.OrderByDescending(c => c.Start).FirstOrDefault();
            // Both rows are picked by descending Start: the first is the latest, and skipping one
            // gives the period directly before it.
            StaffCost previousStaffCost = contact.StaffCosts.OrderByDescending(c => c.Start).Skip(1).Take(1).FirstOrDefault();
            if (staffCost == null || previousStaffCost == null)
            {
                throw new Exception(L10n.Strings.ThisStaffRecordDoesNotHaveACostToRollBackTo);
            }
            previousStaffCost.End = 99999999;
            _unitOfWork.StaffCosts.Delete(staffCost.OrganisationId, staffCost.Id);

            RequestStaffStatReCalc(contact);
            // Transactions are recalculated from the deleted row's start date, because those are
            // the only dates whose cost changes.
            _unitOfWork.Transactions.QueueCostReCalculation(organisationId, contact.Id, staffCost.Start.IntToDate());

            _unitOfWork.SaveChanges();

            oa.AddText(L10n.Strings.TheStaffCostWasRolledBack);
            _table.StaffAudits.AddSecure(contact.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString(), "StaffCanEditCosts");

        }

        public Contact Delete(long organisationId, long id)
        {
            // Deleting is refused with a ValidationException naming the first dependency found:
            // transactions, direct reports, managed accounts, projects, documents or task rates.
            // Only a staff member with none of these is removed.
            Contact contact = GetById(organisationId, id);
            if (contact == null)
            {
                throw new ValidationException(L10n.Strings.RecordNotFound);
            }
            if (_unitOfWork.Transactions.CountByStaffId(organisationId, id) != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC
                    .FormatString(contact.Name, L10n.Strings.Transactions));
            }
            if (_unitOfWork.Staff.CountDirectReportsByStaffId(organisationId, id) != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenUsedAsAABC
                    .FormatString(contact.Name, L10n.Strings.DirectReport));
            }
            if (_unitOfWork.Staff.CountAccountsManagedByStaffId(organisationId, id) != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenUsedAsAABC
                    .FormatString(contact.Name, L10n.Strings.AccountManager));
            }
            if (_unitOfWork.ProjectContacts.CountByStaffId(organisationId, id) != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC
                    .FormatString(contact.Name, L10n.Strings.Projects));
            }
            if (_unitOfWork.Documents.GetStaffTotalDocuments(organisationId, id) != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC
                    .FormatString(contact.Name, L10n.Strings.Documents));
            }

            // Task-rate links are counted through the database context directly, filtered by
            // organisation and contact.
            if (_db.TaskRateStaff.Where(o => o.OrganisationId == organisationId && o.ContactId == id).Count() != 0)
            {
                throw new ValidationException(L10n.Strings.XYZCannotBeDeletedAsItHasBeenAttachedToABC
                    .FormatString(contact.Name, L10n.Strings.Tasks));
            }

            // Child rows (costs, calendars, rates, overtimes, office links) are removed first,
            // then tags are cleared with an empty string, and only then is the contact itself
            // deleted. The copies made with ToList keep the loops working while rows are removed.
            contact.StaffCosts.ToList().ForEach(c => _unitOfWork.StaffCosts.Delete(c.OrganisationId, c.Id));
            contact.ContactCalendars.ToList().ForEach(c => _unitOfWork.Staff.DeleteCalendar(c));
            contact.StaffRates.ToList().ForEach(r => _unitOfWork.Staff.DeleteStaffRate(r));
            contact.StaffOvertimes.ToList().ForEach(r => _unitOfWork.Staff.DeleteStaffOvertime(r));
            contact.StaffOffices.ToList().ForEach(r => _unitOfWork.Staff.DeleteStaffOffice(r));
            _tagService.UpdatetagsforParent(organisationId, Convert.ToInt32(Bralario.Models.Tag.TagType.Staff), contact.Id, "", true);
            _unitOfWork.Staff.Delete(organisationId, contact.Id);

            _unitOfWork.Organisations.SetZendeskUpdateById(organisationId);
            _unitOfWork.Organisations.SetIntercomUpdateById(organisationId);

            _unitOfWork.SaveChanges();

            // The audit goes to the organisation log because the staff member's own log no longer
            // has a parent record. The current user name is passed for both user arguments.
            _table.OrganisationAudits.Add(organisationId, _unitOfWork.CurrentUser.UserName, _unitOfWork.CurrentUser.UserName, L10n.Strings.XYZABCWasDeleted
                .FormatString(L10n.Strings.Staff, contact.Name));

            updateLinkedStaffProfiles(organisationId);

            //Work around for the timesheet clear cache limitation
            ApplicationDataCache.Clear($"timesheet_summary_{organisationId}");
            return contact;
        }

        /// <summary>
        /// Loads every audit entry of the staff member and filters in memory: an entry with a
        /// security-matrix key is shown only when the viewer has that permission, and a search term
        /// must occur in the text, ignoring case. Paging is applied after filtering, so page counts
        /// reflect only visible entries.
        /// </summary>
        public IPagingList<StaffAudit> GetPagedAudits(long organisationId, long staffId, FilterCriteria criteria)
        {
            List<StaffAudit> results = _table.StaffAudits.All(organisationId, staffId).ToList();
            List<StaffAudit> filteredResults = new List<StaffAudit>();
            results.ForEach(a =>
            {
                bool canSecurityMatrix = true;
                if (!string.IsNullOrEmpty(a.SecurityMatrix))
                {
                    canSecurityMatrix = this.SecurityMatrix(organisationId).Can(a.SecurityMatrix);
                }
                else
                {
                    canSecurityMatrix = true;
                }
                if (canSecurityMatrix && !string.IsNullOrEmpty(criteria.Search))
                {
                    canSecurityMatrix = a.Text.ToLower().Contains(criteria.Search.ToLower());
                }

                if (canSecurityMatrix)
                {
                    filteredResults.Add(a);
                }
            });
            return filteredResults.ToPagingList(criteria);
        }

        public long Total(long organisationId)
        {
            return _unitOfWork.Staff.GetActiveTotal(organisationId);
        }

        /// <summary>
        /// Shared update path. Inside the repository callback, c is the stored entity and contact
        /// holds the edited values: changes are audited first, then copied across. After saving,
        /// access and email changes decide whether an invitation is sent, and matching records in
        /// linked organisations are updated.
        /// </summary>
        private Contact updateContactRecord(Contact contact, bool sendEmail = false, List<StaffOffice> staffOfficeUpdates = null)
        {
            contact.Name = string.Format("{0} {1}", contact.FirstName, contact.LastName).Trim();
            validateContact(contact);
            ObjectAuditer objectAuditer = new ObjectAuditer();
            string originalEmail = "";
            bool hadAccess = false;
            MeasureDuration md = new MeasureDuration("Staff Service updateContactRecord", true);
            md.Progress($"UnitofWork Update Contact {contact.OrganisationId} {contact.Id}");
            Contact result = _unitOfWork.Contacts.Update(contact.OrganisationId, contact.Id, c =>
            {
                // Captured from the stored entity before any copying, because both values are
                // compared with the saved result later to decide whether to send the invitation.
                originalEmail = c.Email;
                // A staff member has access when their security level is above 0, they have an
                // email and they are active; all three must hold.
                hadAccess = c.SecurityLevel != null && c.SecurityLevel.BaseAccessLevel > 0 && !string.IsNullOrEmpty(c.Email) && c.IsActive;

                // Compares the listed fields and phone fields between incoming and stored values
                // and collects readable change texts for a single staff audit entry written after
                // the save.
                objectAuditer.Audit(contact, c, new List<string>(){ "Name" , "FormalTitle" , "StaffId" , "Email" , "Email2" , "Email3" , "Email4" , "Web" , "Address1" , "Address2" , "Address3" , "Address4" , "TimezoneId" }, "");
                objectAuditer.Audit(contact.Phones, c.Phones, new List<string>(){ "Mobile" , "Phone" , "Phone2" , "Phone3" , "SkypeName" , "Twitter" , "LinkedIn"}, "");

                //Reports to
                if (contact.ReportsToId.GetValueOrDefault(0) != c.ReportsToId.GetValueOrDefault(0))
                {
                    contact.ReportsTo = contact.ReportsTo ?? _unitOfWork.Staff.GetById(contact.OrganisationId, contact.ReportsToId.GetValueOrDefault(0));
                    c.ReportsTo = c.ReportsTo ?? _unitOfWork.Staff.GetById(c.OrganisationId, c.ReportsToId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "ReportsToId", contact.ReportsTo == null ? "" : contact.ReportsTo.Name, c.ReportsTo == null ? "" : c.ReportsTo.Name);
                }

                //Security level
                if (contact.SecurityLevelId.GetValueOrDefault(0) != c.SecurityLevelId.GetValueOrDefault(0))
                {
                    contact.SecurityLevel = contact.SecurityLevel ?? _unitOfWork.SecurityLevels.GetById(contact.OrganisationId, contact.SecurityLevelId.GetValueOrDefault(0));
                    c.SecurityLevel = c.SecurityLevel ?? _unitOfWork.SecurityLevels.GetById(c.OrganisationId, c.SecurityLevelId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "SecurityLevelId", contact.SecurityLevel == null ? "" : contact.SecurityLevel.Name, c.SecurityLevel == null ? "" : c.SecurityLevel.Name);
                }

                //Contact status
                if (contact.ContactStatusId.GetValueOrDefault(0) != c.ContactStatusId.GetValueOrDefault(0))
                {
                    contact.ContactStatus = contact.ContactStatus ?? _unitOfWork.ContactStatus.GetById(contact.OrganisationId, contact.ContactStatusId.GetValueOrDefault(0));
                    c.ContactStatus = c.ContactStatus ?? _unitOfWork.ContactStatus.GetById(c.OrganisationId, c.ContactStatusId.GetValueOrDefault(0));
                    objectAuditer.Add(contact, "ContactStatusId", contact.ContactStatus == null ? "" : contact.ContactStatus.Name, c.ContactStatus == null ? "" : c.ContactStatus.Name);
                }

                // Date changes are only recorded when the two values differ; a missing date is
                // compared as the default DateTime.
                if (contact.DateEmployment.GetValueOrDefault() != c.DateEmployment.GetValueOrDefault())
                {
                    objectAuditer.Add(contact, "DateEmployment", c.DateEmployment == null ? "" : c.DateEmployment.Value.ToShortDateString(), contact.DateEmployment == null ? "" : contact.DateEmployment.Value.ToShortDateString());
                }
                if (contact.DateTermination.GetValueOrDefault() != c.DateTermination.GetValueOrDefault())
                {
                    objectAuditer.Add(contact, "DateTermination", c.DateTermination == null ? "" : c.DateTermination.Value.ToShortDateString(), contact.DateTermination == null ? "" : contact.DateTermination.Value.ToShortDateString());
                }

                // Copies only the named scalar fields from the incoming contact; every other
                // stored field keeps its current value.
                contact.CopyPropertiesTo(c, new List<string>(){ "ContactTypeId" , "Name" , "Description" , "ABN" , "ACN" , "CardId" , "SupplierId" , "StaffId" , "AccountCode" , "AccountManagerId" , "Email" , "Email2" , "Email3" , "Email4" , "Website" , "UseAddress2" , "UseAddress3" , "UseAddress4" , "SalutationId" , "StatusId" , "Position" , "FirstName" , "LastName" , "FormalTitle" , "ContactStatusId", "TimezoneId" });
                c.SalutationId = contact.SalutationId;
                c.FirstName = contact.FirstName;
                c.LastName = contact.LastName;
                c.SecurityLevelId = contact.SecurityLevelId;
                // The security level object is reloaded to match the new id, so the access check
                // after the save sees the new level.
                c.SecurityLevel = _unitOfWork.SecurityLevels.GetById(c.OrganisationId, c.SecurityLevelId.GetValueOrDefault(0));
                c.ReportsToId = contact.ReportsToId;
                c.DateEmployment = contact.DateEmployment;
                c.DateTermination = contact.DateTermination;
                c.DefaultProjectNumberId = contact.DefaultProjectNumberId;

                // Active status is derived from the termination date against the user's current
                // time, not taken from the input. No date, or a date of today or later, means
                // active; an earlier date means inactive. Example: termination yesterday turns an
                // active record inactive and audits IsActive True to False.
                bool ca = c.IsActive;
                bool cna = !c.DateTermination.HasValue || !(c.DateTermination.Value.Date < _currentUser.UserNow);
                if (ca != cna)
                {
                    c.IsActive = cna;
                    objectAuditer.Add(contact, "IsActive", ca.ToString(), cna.ToString());
                }

                contact.Phones.CopyPropertiesTo(c.Phones);

                // Each of the four addresses is copied field by field, leaving out its id, type
                // and navigation properties, so the stored address rows keep their identity.
                contact.AddressHome.CopyPropertiesToExcept(c.AddressHome, new[] { "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry" });
                contact.AddressWork.CopyPropertiesToExcept(c.AddressWork, new[] { "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry" });
                contact.AddressPostal.CopyPropertiesToExcept(c.AddressPostal, new[] { "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry" });
                contact.AddressOther.CopyPropertiesToExcept(c.AddressOther, new[] { "Id", "AddressTypeId", "ContactAddresses", "CountryItems", "OrganisationCountry" });

                // Office links are only changed when an update list is supplied; null leaves them
                // as they are. Each link found in the update is flagged OccursInUpdate, new ones
                // are attached, and any of the incoming contact's links not flagged are removed
                // afterwards.
                if (staffOfficeUpdates != null)
                {
                    ICollection<StaffOffice> existingStaffOfffices = contact.StaffOffices;
                    StaffOffice existingPrimaryStaffOffice = existingStaffOfffices.Where(so => so.IsDefault).FirstOrDefault();
                    foreach (StaffOffice update in staffOfficeUpdates)
                    {
                        StaffOffice existingOffice = existingStaffOfffices.Where(o => o.OfficeId == update.OfficeId).FirstOrDefault();
                        if (existingOffice != null)
                        {
                            // A change of primary office is audited only when there was a previous
                            // primary office, so the message can name both offices.
                            if (update.IsDefault && !existingOffice.IsDefault)
                            {
                                Office newOffice = _unitOfWork.Offices.GetOffice(update.OrganisationId, update.OfficeId);
                                if (existingPrimaryStaffOffice != null)
                                    _table.StaffAudits.Add(update.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                                        $"Staff '{contact.Name}' primary office was changed from '{existingPrimaryStaffOffice.Office.Name}' to '{newOffice.Name}'");
                            }
                            existingOffice.IsDefault = update.IsDefault;
                            existingOffice.OccursInUpdate = true;
                        }
                        else
                        {
                            update.OrganisationId = c.OrganisationId;
                            update.Contact = c;
                            update.ContactId = c.Id;
                            update.OccursInUpdate = true;
                            c.StaffOffices.Add(update);
                            Office office = _unitOfWork.Offices.GetOffice(update.OrganisationId, update.OfficeId);
                            _table.StaffAudits.Add(update.OrganisationId, c.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), $"Staff '{c.Name}' was assigned to '{office.Name}' office");
                            if (update.IsDefault && existingPrimaryStaffOffice != null)
                                _table.StaffAudits.Add(update.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName),
                                    $"Staff '{contact.Name}' primary office was changed from '{existingPrimaryStaffOffice.Office.Name}' to '{office.Name}'");
                        }
                    }
                    // Ids are gathered into a list first, because removing links through the
                    // context would otherwise change the sequence being enumerated.
                    foreach (long eachIdToBeRemoved in existingStaffOfffices.Where(o => o.OccursInUpdate == false).Select(o => o.Id).ToList())
                    {
                        StaffOffice existingStaffOffice = existingStaffOfffices.Where(o => o.Id == eachIdToBeRemoved).FirstOrDefault();

                        _table.StaffAudits.Add(existingStaffOffice.OrganisationId, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), $"Staff '{contact.Name}' was removed from '{(existingStaffOffice.Office.Name)}' office");
                        _db.StaffOffices.Remove(existingStaffOffice);
                    }
                }

            });
            md.Progress($"End UnitofWork Update Contact");
            // Worked out from the saved result, with the same rule as hadAccess above.
            var hasAccess = result.SecurityLevel != null && result.SecurityLevel.BaseAccessLevel > 0 && !string.IsNullOrEmpty(result.Email) && result.IsActive;
            var isChangedEmail = originalEmail != result.Email;

            md.Progress($"Organisations SetZendeskUpdateById and SetIntercomUpdateById");
            _unitOfWork.Organisations.SetZendeskUpdateById(contact.OrganisationId);
            _unitOfWork.Organisations.SetIntercomUpdateById(contact.OrganisationId);
            _unitOfWork.SaveChanges();
            md.Progress($"End Organisations SetZendeskUpdateById and SetIntercomUpdateById");
            // The invitation goes out only when sendEmail is true and the staff member either just
            // gained access or changed email while having access. Example: adding an email to a
            // user-level active record without one sends it; changing a name alone does not.
            if ((!hadAccess && hasAccess || isChangedEmail && hasAccess) && sendEmail)
            {
                ResendInvitationEmail(result.Id, result.OrganisationId);
            }
            ApplicationDataCache.ClearStartsWith("profile_service_image_settings_");
            if (!string.IsNullOrEmpty(objectAuditer.ToString()))
            {
                _table.StaffAudits.Add(result.OrganisationId, result.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), objectAuditer.ToString());
            }
            md.Progress($"updateLinkedStaffProfiles");
            updateLinkedStaffProfiles(result.OrganisationId);
            md.Progress($"End updateLinkedStaffProfiles");
            md.Progress($"updateLinkedStaff");
            // Receives the email read before the update, so that linked records can be found by
            // the address they still share.
            updateLinkedStaff(originalEmail, contact);

            md.Progress($"End updateLinkedStaff");
            md.Stop();
            return result;
        }

        /// <summary>
        /// Batch routine over all organisations that have not expired: active staff whose
        /// termination date is before today are made inactive and audited. Today is the server's
        /// local date, not the user's.
        /// </summary>
        public void SetStaffToInactive()
        {
            foreach (Organisation org in _unitOfWork.Organisations.GetNonExpiredOrganisations())
            {
                IList<Contact> lStaff = _unitOfWork.Staff.GetActiveStaffByOrganisationIdNoIncludes(org.Id);
                foreach (Contact contact in lStaff)
                {
                    if (contact.DateTermination.HasValue && contact.DateTermination < DateTime.Now.Date && contact.IsActive)
                    {
                        contact.IsActive = false;

                        ObjectAuditer oa = new ObjectAuditer();
                        // The before value is written as True directly, because only active
                        // records reach this point.
                        oa.Add(contact, "IsActive", true.ToString(), contact.IsActive.ToString());
                        if (!string.IsNullOrEmpty(oa.ToString()))
                        {
                            _table.StaffAudits.Add(org.Id, contact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString());
                        }
                    }
                }

                _unitOfWork.SaveChanges();

                // Saves and resets the unit of work after each organisation, so tracked entities
                // do not build up across the whole run.
                _unitOfWork.Reset();
            }
        }

        public void CreateStaffDefaultFoldersAndDocuments(long organisationId, long contactId)
        {
            // The folders must be saved before template documents are copied into them.
            _documentsAndFoldersService.CreateStaffFolderStructure(organisationId, contactId);
            _unitOfWork.SaveChanges();
            _documentsService.CopyDocumentsFromTemplates(organisationId, null, null, contactId);
        }

        /// <summary>
        /// Bulk-assigns StaffIds. Returns the rows that were not applied: rows with a blank
        /// StaffId, and rows flagged Duplicate whose StaffId, or name plus StaffId, already belongs
        /// to an active staff member (trimmed, ignoring case). Each applied id is also written into
        /// the in-memory list, so a later row in the same batch using the same id is flagged
        /// Duplicate.
        /// </summary>
        public List<StaffRow> UpdateBulkStaffId(long OrganisationId, List<StaffRow> StaffRows)
        {
            List<StaffRow> lRetVal = new List<StaffRow>();
            List<Contact> lAllcontacts = GetAll(OrganisationId).Where(a => a.IsActive).ToList();
            Contact oContact = null;
            lAllcontacts.ForEach(x =>
            {
                // Null StaffIds on both sides become empty strings, so the Trim and ToLower calls
                // below never see null.
                if (String.IsNullOrEmpty(x.StaffId))
                    x.StaffId = "";
            });

            StaffRows.ForEach(x =>
            {
                if (String.IsNullOrEmpty(x.StaffId))
                    x.StaffId = "";
            });

            StaffRows.ForEach(x =>
            {
                if (x.StaffId == "")
                {
                    lRetVal.Add(x);
                }
                else
                {
                    if (lAllcontacts.Any(a => a.Name.Trim().ToLower() + a.StaffId.Trim().ToLower() == x.Name.Trim().ToLower() + x.StaffId.Trim().ToLower()) ||
                        lAllcontacts.Any(a => a.StaffId.Trim().ToLower() == x.StaffId.Trim().ToLower()))
                    {
                        x.Error = "Duplicate";
                        lRetVal.Add(x);
                    }
                    else
                    {
                        // Each accepted row reloads its contact and saves it through the lighter
                        // Update overload, which validates the new StaffId again.
                        oContact = this.GetById(OrganisationId, x.Id);
                        oContact.StaffId = x.StaffId;
                        this.Update(oContact, false);
                        lAllcontacts.Where(a => a.Id == x.Id).FirstOrDefault().StaffId = x.StaffId;
                    }
                }
            });

            return lRetVal;
        }


        /// <summary>
        /// It will set a few items as well as clear the cache of a few things
        /// </summary>
        /// <param name="staffRecord"></param>
        private void RequestStaffStatReCalc(Contact staffRecord)
        {
            // The current cost is the row whose Start to End range contains the user's today in
            // the same integer date form. If there is none, or no financial control covers today,
            // ActualCost is left unchanged.
            int userToday = _currentUser.UserToday;
            var currentCost = staffRecord.StaffCosts.Where(eachCost => userToday >= eachCost.Start && userToday <= eachCost.End).FirstOrDefault();
            if (currentCost != null)
            {
                FinancialControl fc = _unitOfWork.FinancialControls.GetByDate(staffRecord.OrganisationId, userToday.IntToDate());
                if (fc != null)
                {
                    currentCost.Calculate(fc);
                    staffRecord.ActualCost = currentCost.ActualCost;
                }
            }
            // The statistics date is set two days before the current UTC time, cached entries
            // keyed by this organisation and contact are cleared by prefix, and the repository
            // resets the statistics.
            staffRecord.StatisticsUpdatedDate = DateTime.UtcNow.AddDays(-2);
            ApplicationDataCache.ClearStartsWith(string.Format("auto_organisationid_{0}_contactid_{1}", staffRecord.OrganisationId, staffRecord.Id));
            _unitOfWork.Contacts.ResetStatistics(staffRecord.OrganisationId, staffRecord.Id);

        }

        private void updateLinkedStaff(string originalEmail, Contact contact)
        {

            MeasureDuration md = new MeasureDuration("Staff Service Update Linked Staff", true);
            // Linked records are only updated when the email did not change: they are found by the
            // shared address, and a blank or changed email gives nothing safe to match on.
            if (string.IsNullOrEmpty(originalEmail))
            {
                return;
            }

            if (originalEmail != contact.Email)
            {
                return;
            }

            try
            {
                md.Progress($"GetUserActiveOrganisations");
                IList<OrganisationUser> userOrganisationsLinked = _unitOfWork.Organisations.GetUserActiveOrganisations(_unitOfWork.CurrentUser.UserName);
                md.Progress($"End GetUserActiveOrganisations organisations count: {userOrganisationsLinked.Count}");
                Organisation org = _unitOfWork.Organisations.GetById(contact.OrganisationId);

                // Only the current user's other active organisations under the same subscription
                // are considered, and in each one staff are matched by email, ignoring case.
                userOrganisationsLinked.Where(o => o.Id != contact.OrganisationId && o.SubscriptionId == org.SubscriptionId).ToList()
                    .ForEach(o =>
                    {
                        GetAll(o.Id).Where(s => !string.IsNullOrEmpty(s.Email) && s.Email.ToLower() == contact.Email.ToLower()).ToList()
                        .ForEach(s =>
                        {
                            // The unit of work is reset before each linked record, so entities
                            // from other organisations are not tracked together; each record is
                            // saved on its own.
                            _unitOfWork.Reset();
                            try
                            {
                                ObjectAuditer oa = new ObjectAuditer();
                                md.Progress($"updatedContact Audit");
                                Contact updatedContact = _unitOfWork.Contacts.Update(s.OrganisationId, s.Id,
                                c =>
                                {
                                    oa.Audit(contact, c, new List<string>(){ "Name" , "FormalTitle" , "StaffId" , "Email" , "Email2" , "Email3" , "Email4" , "Web" , "Address1" , "Address2" , "Address3" , "Address4" , "TimezoneId" }, "");
                                    oa.Audit(contact.Phones, c.Phones, new List<string>(){ "Mobile" , "Phone" , "Phone2" , "Phone3" , "SkypeName" , "Twitter" , "LinkedIn" }, "");


                                    // Only shared personal fields, names and phones are copied.
                                    // Security level, offices, costs and status stay specific to
                                    // each organisation.
                                    contact.CopyPropertiesTo(c, new List<string>(){ "Name" , "Description" , "StaffId" , "Email" , "Email2" , "Email3" , "Email4" , "Website" , "Position" , "FirstName" , "LastName" , "FormalTitle", "TimezoneId", }
                                );
                                    c.FirstName = contact.FirstName;
                                    c.LastName = contact.LastName;
                                    contact.Phones.CopyPropertiesTo(c.Phones);
                                }
                            );
                                md.Progress($"End updatedContact Audit");
                                _unitOfWork.Organisations.SetZendeskUpdateById(updatedContact.OrganisationId);
                                _unitOfWork.Organisations.SetIntercomUpdateById(updatedContact.OrganisationId);
                                _unitOfWork.SaveChanges();
                                ApplicationDataCache.ClearStartsWith("profile_service_image_settings_");

                                if (!string.IsNullOrEmpty(oa.ToString()))
                                {
                                    _table.StaffAudits.Add(updatedContact.OrganisationId, updatedContact.Id, _unitOfWork.CurrentUser.UserName, _identities.GetUserFullName(_unitOfWork.CurrentUser.UserName), oa.ToString());
                                }
                                md.Progress($"staff service updateLinkedStaff updateLinkedStaffProfiles");
                                updateLinkedStaffProfiles(updatedContact.OrganisationId);
                                md.Progress($"End staff service updateLinkedStaff updateLinkedStaffProfiles");
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Trace.WriteLine(ex.Message);
                            }
                        });
                    });
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
            finally
            {
                md.Stop();
            }
        }

        /// <summary>
        /// Throws on the first failed rule, in this order: organisation id, manager, security
        /// level, last name, email presence, email format, unique StaffId, and unique name and
        /// StaffId pair. Only a missing organisation raises ArgumentOutOfRangeException; the rest
        /// raise ValidationException with a localised message.
        /// </summary>
        private void validateContact(Contact contact)
        {
            if (contact.OrganisationId <= 0)
            {
                throw new ArgumentOutOfRangeException("contactEntry.OrganisationId");
            }
            if (contact.ReportsToId == 0)
            {
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString(L10n.Strings.ReportsTo));
            }
            if (contact.SecurityLevelId == 0)
            {
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString(L10n.Strings.SecurityLevel));
            }
            if (string.IsNullOrWhiteSpace(contact.LastName))
            {
                throw new ValidationException(L10n.Strings.XYZIsRequired.FormatString(L10n.Strings.LastName));
            }
            if (string.IsNullOrWhiteSpace(contact.Email))
            {
                throw new ValidationException(string.Format(L10n.Strings.XYZIsRequired, L10n.Strings.PrimaryEmail));
            }

            if (!contact.Email.IsValidEmail())
            {
                throw new ValidationException(L10n.Strings.InvalidEmailFormat);
            }
            // Uniqueness checks pass the contact's own id, so a record is not counted as a
            // duplicate of itself; a blank StaffId skips the StaffId check but still takes part in
            // the name check.
            if (!string.IsNullOrEmpty(contact.StaffId) && !_unitOfWork.Staff.IsUniqueStaffId(contact.OrganisationId, contact.Id, contact.StaffId))
            {
                throw new ValidationException(L10n.Strings.ABCMustBeUniqueAccrossUniqueIdAndStaffId.FormatString(L10n.Strings.StaffId));
            }

            if (!_unitOfWork.Staff.IsUniqueNameAndStaffId(contact.OrganisationId, contact.Id, contact.Name, contact.StaffId))
            {
                throw new ValidationException(L10n.Strings.CombinationOfNameAndCardIdMustBeUnique);
            }

           
        }

        private static void checkUserAccessLevel(Contact contact)
        {
            if (contact.SecurityLevel == null)
                return;
        }

        /// <summary>
        /// Returns without sending when the contact or organisation is missing, there is no email,
        /// or the security level is missing or has base access 0. Otherwise the email is queued as
        /// a job rather than sent here.
        /// </summary>
        public void ResendInvitationEmail(long id, long organisationId)
        {
            Contact contact = GetById(organisationId, id);
            Organisation organisation = contact == null ? null : _unitOfWork.Organisations.GetById(contact.OrganisationId);
            if (contact == null || organisation == null || string.IsNullOrWhiteSpace(contact.Email))
            {
                return;
            }
            if (contact.SecurityLevel == null || contact.SecurityLevel.BaseAccessLevel == 0)
            {
                return;
            }
            // Job payload for the queued email: base URL, organisation, contact, creation time and
            // user, and the staff template type. ProjectId is 0 because the email is not tied to a
            // project.
            Dictionary<string, object> dict = new Dictionary<string, object>
                        {
                            {"BaseUrl", _table.CurrentUser.BaseUrl},
                            {"OrganisationId", organisationId},
                            {"ContactId", id},
                            {"CreatedDate", DateTime.Now},
                            {"CreatedUser", _unitOfWork.CurrentUser},
                            {"EmailTamplateType", EmailTemplateType.Staff.ToString()},
                            { "ProjectId", 0 }
                        };
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.PracticeSendEmail, dict, _unitOfWork.CurrentUser, EmailTemplateType.Staff.ToString());

        }

        public long GetTotalProjectByStaffId(long staffId)
        {
            return 0;
        }

        public IList<Staff> GetAllStaff(long organisationId, long? excludeStaffRelationId = null)
        {
            // excludeStaffRelationId is not read; every staff member of the organisation is
            // returned.
            StaffCriteria criteria = new StaffCriteria();
            criteria.OrganisationId = organisationId;
            return _unitOfWork.Staff.GetAll(criteria);
        }
        public IList<Staff> GetAllStaffNoAdditionalTables(long organisationId)
        {
            StaffCriteria criteria = new StaffCriteria();
            criteria.OrganisationId = organisationId;
            // MinimalData tells the repository to leave out the additional tables, as the method
            // name says.
            criteria.MinimalData = true;
            return _unitOfWork.Staff.GetAll(criteria);
        }
        public IList<Staff> GetStaffForBGudget(long organisationId)
        {
            StaffCriteria criteria = new StaffCriteria();
            criteria.OrganisationId = organisationId;
            return _unitOfWork.Staff.GetStaffForBudget(criteria);
        }
        public IList<Contact> GetResourcesForTask(long organisationId, long rateId)
        {
            return _unitOfWork.Staff.GetResourcesForTask(organisationId, rateId);
        }
        public IList<StaffItem> GetAllStaffItems(long organisationId)
        {
            // Maps each staff member to a list item whose Id and Value both hold the staff id,
            // with the full name as display text.
            return GetAllStaff(organisationId)
                .Select(x => new StaffItem
                {
                    Id = x.Id,
                    Value = x.Id,
                    Text = x.FullName,
                    Name = x.Name,
                    Address = x.Address
                })
                .ToList();
        }
        public IList<Staff> GetRecentStaff(long organisationId, int? total = null)
        {
            return _unitOfWork.Staff.GetRecentStaff(organisationId, total);
        }
        public IList<ListItem> GetSecurityLevelItems(long organisationId)
        {
            return _unitOfWork.SecurityLevels.All(organisationId)
                .Select(x => new ListItem
                {
                    Value = x.Id,
                    Text = x.Name
                })
                .ToList();
        }
        public long GetUserLevelId(long organisationId)
        {
            return _unitOfWork.Staff.GetUserLevelId(organisationId);
        }
        public IList<ListItem> GetAllowItems()
        {
            // Fixed two-item list mapping 1 and 0 to labels; it does not depend on any
            // organisation data.
            return new List<ListItem>
            {
                new ListItem { Value =1L, Text = "Allow" },
                new ListItem { Value =0L, Text = "Now allow" }
            };
        }
        public IPagingList<ProjectHeader> GetPagedActiveProjects(long staffId, ProjectCriteria criteria)
        {
            return _unitOfWork.Projects.GetPaged(criteria, null, staffId);
        }
        public long GetTotalProjects(long organisationId, long staffId)
        {
            return _unitOfWork.Projects.GetActiveTotal(organisationId,staffId);
        }



        public void SendEmail(long organisationId, long id, string templateId)
        {
            Staff staff = _unitOfWork.Staff.GetStaffById(organisationId, id);
            // The stored template is converted to Razor form first, then the staff email service
            // renders and sends it for this staff member.
            Template template = _templateService.ConvertTemplateToRazor(templateId);
            _email.SendStaffEmailTemplate(staff, template);
        }

        private void updateLinkedStaffProfiles(long organisationId)
        {
            _unitOfWork.Contacts.UpdateUserNameLinksForOrganisation(organisationId);
        }

        /// <summary>
        /// Renders a Word document from the template for the staff member and saves it in one of
        /// their folders. The folder is matched on its display path, built from the staff name
        /// followed by folderName with double backslashes collapsed to one. Example: "Ann Lee" and
        /// "\Contracts" give "Ann Lee\Contracts". If no folder matches, an empty unsaved Document
        /// is returned.
        /// </summary>
        public Document CreateStaffDocument(long organisationId, WordTemplate template, long staffId, string folderName, string filename)
        {
            byte[] contractBytes = _wordTemplateService.GetStaffDocument(organisationId, staffId, template.Id);
            Contact contact = _unitOfWork.Staff.GetById(organisationId, staffId);
            string staffFolderName = contact.Name + (folderName.Replace(@"\\", @"\"));
            Folder folder = _documentsAndFoldersService.GetFolderTreeForStaff(organisationId, staffId).Where(f => f.DisplayPath == staffFolderName).FirstOrDefault();
            // ".docx" is appended unless it already appears anywhere in the name, ignoring case,
            // so "offer" becomes "offer.docx" and "Offer.DOCX" is left as it is.
            if (filename.ToLower().IndexOf(".docx") == -1)
            {
                filename = filename + ".docx";
            }

            filename = ReplaceTokensInFileName(contact, filename);
            Document newDoc = new Document();
            if (folder != null)
            {
                newDoc = _documentsService.AddDocument(organisationId, null, null, staffId, filename, folder.Name, folder.Id, template.SecurityLevelId, new MemoryStream(contractBytes));
            }

            return newDoc;
        }

        public string ReplaceTokensInFileName(Contact contact, string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return string.Empty;
            return _documentsService.FormatDocumentName(fileName,
                token =>
                {
                    switch (token.ToUpperInvariant())
                    {
                        case "STAFF.NAME":
                            return contact.Name;
                        default:
                            return token;
                    }
                });
        }

         

        public StaffCost GetStaffCostById(long organisationId, long staffId, long costId)
        {
            return _unitOfWork.StaffCosts.GetById(organisationId, staffId, costId);
        }

        public Contact GetByNameAndStaffId(long organisationId, string name, string staffId)
        {
            return _unitOfWork.Staff.GetByNameAndStaffId(organisationId, name, staffId);
        }

        public Staff GetSubscriptionOwner(long OrganisationId, long SubscriptionId)
        {
            return _unitOfWork.Staff.GetSubscriptionOwner(OrganisationId, SubscriptionId);
        }

        public byte[] ExportStaffToExcel(long organisationId, long staffId)
        {
            List<DataTable> dataTables = new List<DataTable>();

            // The export builder may yield several tables for the "staff" section; each becomes
            // one sheet in the workbook, whose bytes are returned.
            foreach (var eachData in _organisationStaffExportDataBuilderService.GenerateDataSpecific(organisationId, "staff", staffId))
            {
                dataTables.Add(eachData);
            }

            return _excelProxy.ExportDataTables(dataTables).Workbook;
        }

        /// <summary>
        /// Returns the contact followed by all active reports below it, depth first, with each
        /// person appearing before their own reports. Inactive reports are left out together with
        /// everyone under them. A null contact gives an empty list, and a contact listed as its own
        /// report is skipped.
        /// </summary>
        public IList<Contact> GetDirectReportsRecursive(Contact contact)
        {
            List<Contact> results = new List<Contact>();
            if (contact == null)
            {
                return results;
            }

            results.Add(contact);
            List<Contact> contacts = contact.DirectReports.Where(d => d.IsActive).ToList();
            if (contacts.Count > 0)
            {
                foreach (Contact c in contacts)
                {
                    if (c.Id != contact.Id)
                    {
                        results.AddRange(GetDirectReportsRecursive(c));
                    }
                }
            }
            return results;
        }
        public IList<Contact> GetAllActive(long organisationId)
        {
            return _unitOfWork.Contacts.GetAllStaff(organisationId).Where(s => s.IsActive).ToList();
        }
    }

}
