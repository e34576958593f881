/*
 * Keeps a master organisation's contact database in step with customer data and with a mailing
 * list service. UpdateMasterDatabase reads subscriptions, organisations and staff changed since a
 * stored watermark, plus every active portal user. It turns them into company, personnel and
 * individual contacts under the organisation with slug "gartanor", and fills custom fields such as
 * plan, industry, add-ons, size, gender and security level. It then takes in list members and,
 * about once a month, pushes personnel back to the list. ImportFromMailChimp runs only the
 * list-member step, for one list. Later runs find the same records again through CardId: the slug
 * for companies, the staff id for personnel, and the username or list email id for individuals.
 * Every pass shares one save counter that resets the unit of work every 50 saves, and the
 * cross-organisation flag must be set again after each reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.MailChimp.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Lists;
using static Bralario.Models.Tag;
using Bralario.Data;
using Bralario.Data.MailChimp.Entities;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using Address = Bralario.Models.Address;

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// One instance holds a single database unit of work, table unit of work and list proxy. The
    /// save counter and flags below are instance state shared by every pass of a run, so calls that
    /// overlap on one instance would share one counter and one set of unit-of-work flags.
    /// </summary>
    public class MasterDatabaseService : BaseService, IMasterDatabaseService
    {
        /// <summary>
        /// Number of saves after which the unit of work is reset. Each helper checks saveCount with
        /// equality straight after adding one, so the counter moves one step at a time toward this
        /// value.
        /// </summary>
        private const int commitChunkSize = 50;
        /// <summary>
        /// Set to 0 at the start of each sync method and after each reset. It counts saves across
        /// all passes, so a reset can fall in the middle of any pass, not only at a pass boundary.
        /// </summary>
        private int saveCount;
        /// <summary>
        /// Days between reconciliation pushes. The test uses a strict greater-than on TotalDays, so
        /// a gap of exactly 30 days does not trigger a push.
        /// </summary>
        private static int MAILCHIMP_RECONCILIATION_PERIOD = 30;
        /// <summary>
        /// Read once in the constructor, so a change to the setting only affects instances created
        /// after it.
        /// </summary>
        private bool sendDataToMailChimp;
        /// <summary>
        /// Every read and write goes through this unit of work. Its ForceAllowAllOrganisations and
        /// SuppressTimestampUpdate flags are switched by the methods below and change how later
        /// calls behave.
        /// </summary>
        private IDatabaseUnitOfWork _db;
        /// <summary>
        /// Used only for the audit entry written when an individual is converted to personnel.
        /// </summary>
        private ITableUnitOfWork _table;
        /// <summary>
        /// Serves both directions of the list sync: fetching changed members, and adding, finding
        /// or unsubscribing members.
        /// </summary>
        private IMailChimpProxy _mailChimp;

        /// <summary>
        /// The current user goes to the base service. The conversion audit entry takes its user
        /// name from _db.CurrentUser instead.
        /// </summary>
        public MasterDatabaseService(ICurrentUser currentUser, IDatabaseUnitOfWork db, ITableUnitOfWork table, IMailChimpProxy mailChimp)
            : base(currentUser)
        {
            _db = db;
            _table = table;
            _mailChimp = mailChimp;

            // A missing setting gives null, which does not equal "true", so pushing stays off
            // unless the setting is present.
            sendDataToMailChimp = (ConfigurationManager.AppSettings["SendDataToMailChimp"] == "true");
        }

        /// <summary>
        /// Imports all members from a mail chimp list id to the master database
        /// </summary>
        public void ImportFromMailChimp(string listId)
        {
            // Reset so that the chunked resets of the unit of work count from this run's first
            // save.
            saveCount = 0;
            // Lookups must cross organisation boundaries, because the source records belong to
            // customer organisations while the contacts belong to the master organisation.
            _db.ForceAllowAllOrganisations = true;

            // Everything is written under the organisation with this slug. If it is missing, the
            // import only logs and returns.
            var masterDatabaseOrganisation = _db.Organisations.GetBySlug("gartanor");
            // When the slug is not found, the method only logs and returns, so the caller gets no
            // exception.
            if (masterDatabaseOrganisation != null)
            {
                try
                {
                    // With no earlier update date the window starts at DateTime.MinValue, so every
                    // member changed up to now is fetched.
                    var masterDbUpdatedDate = masterDatabaseOrganisation.MasterDatabaseUpdatedDate.GetValueOrDefault(DateTime.MinValue);
                    // UTC upper bound of the fetch window, captured once before the fetch.
                    var currentExportDate = DateTime.UtcNow;
                    // Only active statuses are passed down. Lookups by status name in the helpers
                    // therefore never pick an inactive status, even when one has the wanted name.
                    var contactStatuses = _db.ContactStatus.GetAll(masterDatabaseOrganisation.Id).Where(status => status.IsActive).ToList();

                    // Only members changed between the last master update and now are fetched.
                    // This method never moves the watermark, so repeated calls fetch the same
                    // window again.
                    var mailChimpResults = _mailChimp.GetMailChimpUpdatesByListId(masterDbUpdatedDate, currentExportDate, listId);
                    // A null or empty result skips straight to the final save.
                    if (mailChimpResults != null && mailChimpResults.Count > 0)
                    {
                        // Unlike UpdateMasterDatabase, a failing member is not caught per item:
                        // one bad member aborts the whole import through the outer catch.
                        mailChimpResults.ForEach(mailChimpMember =>
                        {
                            // Each member either updates the list fields on existing contacts with
                            // that email or creates a new follower individual; members still
                            // pending confirmation are ignored.
                            CreateIndividualFromMailChimp(masterDatabaseOrganisation.Id, mailChimpMember, contactStatuses);
                        });
                    }
                    // Flushes whatever is still pending. The helper also saves after each member,
                    // so members handled before a failure are already stored when a later one
                    // throws.
                    _db.SaveChanges();
                }
                catch (Exception e)
                {
                    TraceLogger.LogException(e);
                    // A bare throw keeps the original stack trace, so the caller sees where the
                    // failure came from.
                    throw;
                }
            }
            else
            {
                // The caller gets no exception here; only the log shows that nothing was imported.
                TraceLogger.LogError("MasterDatabaseService -Unable to find organisation with slug 'gartanor'");
            }
        }

        /// <summary>
        /// Runs the full sync in a fixed order: subscription statuses, companies, personnel, portal
        /// users, list members, watermark, then the optional reconciliation push. A failure in one
        /// record is logged and that loop moves on to the next record.
        /// </summary>
        public void UpdateMasterDatabase()
        {
            saveCount = 0;
            _db.ForceAllowAllOrganisations = true;

            // The same fixed slug is used in ImportFromMailChimp and
            // DeleteOrganisationFromMasterDb, so all three look up the same master organisation.
            var masterDatabaseOrganisation = _db.Organisations.GetBySlug("gartanor");
            if (masterDatabaseOrganisation != null)
            {
                try
                {
                    // A missing watermark falls back to DateTime.MinValue, so the first run picks
                    // up every record.
                    var masterDbUpdatedDate = masterDatabaseOrganisation.MasterDatabaseUpdatedDate.GetValueOrDefault(DateTime.MinValue);
                    // Captured once and used as the upper bound of every query below, so
                    // subscriptions, organisations, staff and list members all share the same
                    // window.
                    var currentExportDate = DateTime.UtcNow;

                    // Active statuses only, shared by every pass below. Most helpers lowercase the
                    // stored name before comparing, so the letter case of stored status names does
                    // not affect those lookups.
                    var contactStatuses = _db.ContactStatus.GetAll(masterDatabaseOrganisation.Id).Where(status => status.IsActive).ToList();
                    // Writes each active status name and id to the trace log, which shows which
                    // names are available when a lookup by name finds nothing.
                    contactStatuses.ForEach(x => TraceLogger.LogTrace(string.Format("Found contact status {0}:{1}", x.Name, x.Id)));

                    // Custom fields are found by name and contact type. If the Plan field cannot
                    // be found, both the subscription pass and the company pass skip writing a
                    // plan.
                    var productLevelCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Plan", (int)CustomFieldParentContactType.ContactCompany);
                    // Add-ons field for company contacts, passed to every company in the
                    // organisation pass.
                    var addOnsCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Add ons", (int)CustomFieldParentContactType.ContactCompany);
                    // Company size field. When it is not found, the size step is skipped for every
                    // company.
                    var companySizeCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Company size", (int)CustomFieldParentContactType.ContactCompany);

                    // Subscriptions run first, so company and personnel statuses are refreshed
                    // before the organisation and staff passes below rewrite those contacts.
                    var subscriptionUpdates = _db.Subscriptions.GetByUpdateDate(masterDatabaseOrganisation.SubscriptionId, masterDbUpdatedDate, currentExportDate).ToList();
                    // ToList never returns null, so in practice only the count decides whether
                    // this pass runs; an empty list skips it.
                    if (subscriptionUpdates != null && subscriptionUpdates.Count > 0)
                    {
                        subscriptionUpdates.ForEach(subscription =>
                        {
                            try
                            {
                                // Refreshes plan and status for every organisation on the
                                // subscription, then each staff member's personnel status, and
                                // pushes each matched personnel to the list.
                                UpdateStatusFromSubscription(masterDatabaseOrganisation.Id, subscription, productLevelCustomField, contactStatuses);
                            }
                            catch (Exception ex)
                            {
                                // Only the message is logged here, without the full exception the
                                // later passes also log, and the loop goes on to the next
                                // subscription.
                                TraceLogger.LogError(string.Format("MasterDatabaseService.UpdateMasterDatabase Error updating status from subscription id {0}. Error reported: {1}", subscription.Id, ex.Message));
                            }
                        });
                    }

                    // Companies must exist before staff are processed, because a staff record is
                    // only turned into personnel when its organisation's company contact can be
                    // found by slug.
                    var orgUpdates = _db.Organisations.GetOrganisationsByUpdateDate(masterDatabaseOrganisation.SubscriptionId, masterDbUpdatedDate, currentExportDate).ToList();
                    if (orgUpdates != null && orgUpdates.Count > 0)
                    {
                        // Fetched only when there are changed organisations. A null result makes
                        // UpdateCommpanyIndustryCustomField skip the industry step.
                        var industryCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Industry", (int)CustomFieldParentContactType.ContactCompany);
                        orgUpdates.ForEach(org =>
                        {
                            // Set by DeleteOrganisationFromMasterDb, so a removed customer is not
                            // recreated on the next run.
                            if (org.IgnoreForMasterDatabaseSync == true)
                                return; // org is excluded from sync, return from current lambda function

                            try
                            {
                                // Creates or updates the company contact, then writes industry,
                                // plan, size, status and add-ons, saving along the way.
                                CreateCompanyFromOrganisation(masterDatabaseOrganisation.Id, org, industryCustomField, productLevelCustomField, contactStatuses, addOnsCustomField, companySizeCustomField);
                            }
                            catch (Exception ex)
                            {
                                // The company contact may already be saved when a later custom
                                // field step throws, so a failure here can leave a company with
                                // only some of its fields updated.
                                TraceLogger.LogError(string.Format("MasterDatabaseService.UpdateMasterDatabase Error creating company from organisation id {0}. Error reported: {1}", org.Id, ex.Message));
                                TraceLogger.LogException(ex);
                            }
                        });
                    }

                    // Uses the same subscription id and the same window as the organisation query
                    // above.
                    var staffUpdates = _db.Staff.GetStaffByUpdateDate(masterDatabaseOrganisation.SubscriptionId, masterDbUpdatedDate, currentExportDate).ToList();
                    if (staffUpdates != null && staffUpdates.Count > 0)
                    {
                        // Gender and security level belong to the personnel contact type, not the
                        // company type used above, so they are separate field definitions.
                        var genderCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Gender", (int)CustomFieldParentContactType.Personnel);
                        var securityLevelCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisation.Id, "Security access level", (int)CustomFieldParentContactType.Personnel);
                        // Master organisation salutations. Staff salutations are matched to these
                        // by name during conversion.
                        var salutations = _db.Salutations.GetAll(masterDatabaseOrganisation.Id).ToList();
                        staffUpdates.ForEach(staff =>
                        {
                            try
                            {
                                // Needs the company contact of the staff member's organisation.
                                // Without it the staff record is only logged and skipped.
                                CreatePersonnelFromStaffRecord(masterDatabaseOrganisation.Id, staff, genderCustomField, securityLevelCustomField, salutations, contactStatuses);
                            }
                            catch (Exception ex)
                            {
                                TraceLogger.LogError(string.Format("MasterDatabaseService.UpdateMasterDatabase Error creating personnel from staff record id {0}. Error reported: {1}", staff.Id, ex.Message));
                                TraceLogger.LogException(ex);
                            }
                        });
                    }

                    // Portal users are read in full on every run, not by update date.
                    var synergyUsers = new SynergyUserManager(new SynergyDbContext());
                    // The user manager and its context are new objects, separate from _db, so
                    // these reads are not part of the unit of work used by the rest of the sync.
                    var users = synergyUsers.GetActivePortalUsers().ToList();
                    users.ForEach(synergyUser =>
                        {
                            try
                            {
                                // An empty or whitespace email is let through; only a non-empty,
                                // malformed one is rejected. The error is logged and that user is
                                // skipped.
                                if (!string.IsNullOrWhiteSpace(synergyUser.Email) && !synergyUser.Email.IsValidEmail())
                                {
                                    throw new ValidationException(Strings.InvalidEmailFormat);
                                }
                                // Matches the user by username, then by follower email, writes the
                                // individual contact and pushes it to the list.
                                CreateIndividualFromUserProfile(masterDatabaseOrganisation.Id, synergyUser, contactStatuses);
                            }
                            catch (Exception ex)
                            {
                                // The log identifies the failing user by email, which may itself
                                // be the cause of the failure.
                                TraceLogger.LogError("MasterDatabaseService.UpdateMasterDatabase Error creating individual from user profile id " + synergyUser.Email + ". Error reported: " + ex.Message);
                                TraceLogger.LogException(ex);
                            }
                        });

                    // List members are read last, so contacts created or converted above are
                    // already matched by email.
                    var mailChimpResults = _mailChimp.GetMailChimpUpdates(masterDbUpdatedDate, currentExportDate);
                    if (mailChimpResults != null && mailChimpResults.Count > 0)
                    {
                        mailChimpResults.ForEach(mailChimpMember =>
                        {
                            try
                            {
                                // Same handling as in ImportFromMailChimp, except that here a
                                // failing member is caught and logged, and the loop moves to the
                                // next one.
                                CreateIndividualFromMailChimp(masterDatabaseOrganisation.Id, mailChimpMember, contactStatuses);
                            }
                            catch (Exception ex)
                            {
                                // The member's email is logged so that the failing entry can be
                                // found again.
                                TraceLogger.LogError("MasterDatabaseService.UpdateMasterDatabase Error creating individual from mail chimp email " + mailChimpMember.email_address + ". Error reported: " + ex.Message);
                                TraceLogger.LogException(ex);
                            }
                        });
                    }

                    // The watermark moves to the time captured before any query ran. Changes made
                    // while this run was working therefore fall inside the next run's window and
                    // are not skipped.
                    _db.Organisations.UpdateById(masterDatabaseOrganisation.Id, updateOrg =>
                        {
                            // Set through UpdateById rather than on the organisation object loaded
                            // at the start of the run.
                            updateOrg.MasterDatabaseUpdatedDate = currentExportDate;
                        });

                    // One save commits the new watermark together with anything still pending from
                    // the passes above.
                    _db.SaveChanges();

                    // Taken after the main sync has finished, so the stored reconciliation time is
                    // later than the new watermark.
                    var syncDateTime = DateTime.UtcNow;
                    // Example: a reconcile date 31 days before syncDateTime gives a gap of about
                    // 31 days, which is over 30, so the push runs. A gap of 29 days skips it.
                    var reconciliationSyncDate = masterDatabaseOrganisation.MasterDatabaseReconcileUpdatedDate.GetValueOrDefault(DateTime.MinValue);
                    // Reconciliation runs only when more than 30 days have passed since the last
                    // one. With no previous reconciliation date the gap is measured from
                    // DateTime.MinValue, so the first run always reconciles.
                    if ((syncDateTime - reconciliationSyncDate).TotalDays > MAILCHIMP_RECONCILIATION_PERIOD)
                    {
                        TraceLogger.LogTrace("Running reconciliation");
                        // Only contacts of the personnel type are pushed to the mailing list here,
                        // even though the query may return other contacts.
                        var personnelToUpdate = _db.Contacts.GetOrganisationPersonnelByUpdateDate(masterDatabaseOrganisation.Id, reconciliationSyncDate).ToList();
                        // Every contact updated since the last reconciliation date is handled in
                        // turn. For personnel, SendContactToMailChimp may push another contact
                        // with the same email instead.
                        foreach (var personnel in personnelToUpdate)
                        {
                            // Personnel are pushed with the personnel field set, so the list's
                            // reply is written to their personnel-type custom fields.
                            if (personnel.ContactTypeId == (long)ContactType.Personnel)
                                SendContactToMailChimp(masterDatabaseOrganisation.Id, personnel, (int)CustomFieldParentContactType.Personnel, contactStatuses);
                        }

                        // Set through UpdateById, like the watermark above, rather than on the
                        // organisation object loaded at the start of the run.
                        _db.Organisations.UpdateById(masterDatabaseOrganisation.Id, updateOrg =>
                            {
                                updateOrg.MasterDatabaseReconcileUpdatedDate = syncDateTime;
                            });
                        // If the push loop throws, this save is skipped, so the next run
                        // reconciles again from the same date.
                        _db.SaveChanges();
                    }
                }
                catch (Exception e)
                {
                    // Errors from individual records are logged and swallowed in the loops above;
                    // anything reaching here is logged and rethrown, and the watermark is not
                    // advanced.
                    TraceLogger.LogException(e);
                    throw;
                }
            }
            else
            {
                TraceLogger.LogError("MasterDatabaseService -Unable to find organisation with slug 'gartanor'");
            }
        }

        #region Contact Methods

        /// <summary>
        /// The salutation is matched by name, case-insensitively, because the staff's salutation id
        /// belongs to the staff's own organisation while the personnel needs one from the master
        /// list.
        /// </summary>
        private Contact ConvertStaffToPersonnel(long organisationId, Contact staff, Contact parentContact, Contact newPersonnel, List<Salutation> salutations)
        {
            // Stays null when the staff member has no salutation, when that salutation is missing,
            // or when no master salutation has the same name. In those cases the personnel's
            // existing SalutationId is kept.
            Salutation personnelSalutation = null;
            if (staff.SalutationId.HasValue)
            {
                // Looked up under the staff member's own organisation, because the id refers to
                // that organisation's salutation list.
                var staffSalutation = _db.Salutations.GetById(staff.OrganisationId, staff.SalutationId.Value);
                if (staffSalutation != null)
                {
                    // Both names are lowercased, so "MR" matches "Mr". When the master list holds
                    // two salutations with the same name, the first one wins.
                    personnelSalutation = salutations.Where(sal => sal.Name.ToLower() == staffSalutation.Name.ToLower()).FirstOrDefault();
                }
            }

            // Overwrites the given contact in place and returns it, so the same method serves both
            // the create callback and the update callback.
            newPersonnel.IsStaff = false;
            newPersonnel.OrganisationId = organisationId;
            newPersonnel.Name = staff.Name;

            if (personnelSalutation != null)
                newPersonnel.SalutationId = personnelSalutation.Id;

            newPersonnel.FirstName = staff.FirstName;
            newPersonnel.LastName = staff.LastName;
            newPersonnel.Email = staff.Email;
            newPersonnel.TimezoneId = staff.TimezoneId;
            newPersonnel.ContactTypeId = (long)ContactType.Personnel;
            // Cleared on the contact itself; the staff member's security level is stored by name
            // in a custom field instead.
            newPersonnel.SecurityLevelId = null;
            // Links the personnel to the company contact found through the organisation slug.
            newPersonnel.ParentContactId = parentContact.Id;
            // CardId holds the staff id as text, which is how later runs find this personnel
            // again.
            newPersonnel.CardId = staff.Id.ToString();
            newPersonnel.Position = staff.FormalTitle;
            // Audit fields are copied as they are, so the personnel shows the staff record's
            // authors rather than the user running the sync.
            newPersonnel.CreatedBy = staff.CreatedBy;
            newPersonnel.CreatedDate = staff.CreatedDate;
            newPersonnel.UpdatedBy = staff.UpdatedBy;
            newPersonnel.UpdatedDate = staff.UpdatedDate;

            // With no phones on the staff record, the personnel's current phone values are kept,
            // so an update leaves the old numbers in place.
            if (staff.Phones != null)
            {
                newPersonnel.Phones.LinkedIn = staff.Phones.LinkedIn;
                newPersonnel.Phones.Mobile = staff.Phones.Mobile;
                newPersonnel.Phones.Phone = staff.Phones.Phone;
                newPersonnel.Phones.Phone2 = staff.Phones.Phone2;
                newPersonnel.Phones.Phone3 = staff.Phones.Phone3;
                newPersonnel.Phones.Phone4 = staff.Phones.Phone4;
                newPersonnel.Phones.Phone5 = staff.Phones.Phone5;
                newPersonnel.Phones.Phone6 = staff.Phones.Phone6;
                newPersonnel.Phones.SkypeName = staff.Phones.SkypeName;
                newPersonnel.Phones.Twitter = staff.Phones.Twitter;
            }

            // Addresses are fetched for the staff contact id. Only the first one linked as postal
            // is used.
            var addresses = _db.Addresses.GetAddresses(new AddressListCriteria
            {
                ContactIds = new List<long> { staff.Id }
            });

            // With no postal address, the parent company's home address is copied instead.
            Address staffHomeAddress = new Address();
            // If the query returns null, the empty Address created above remains. It has no
            // Address1, so the company address is used instead.
            if (addresses != null)
            {
                // FirstOrDefault gives null when no address has a postal link, and null also falls
                // through to the company address.
                staffHomeAddress = addresses
                    .Where(adr => adr.ContactAddresses
                        .Any(conAddress => conAddress.ContactAddressTypeId == (long)ContactAddressType.Postal))
                    .FirstOrDefault();
            }

            // An address without Address1 counts as missing, even when its town or post code is
            // filled in.
            if (staffHomeAddress != null && !(string.IsNullOrWhiteSpace(staffHomeAddress.Address1)))
            {
                // An existing home address is overwritten field by field instead of adding a
                // second home link.
                if (newPersonnel.AddressHome != null)
                {
                    newPersonnel.AddressHome.Address1 = staffHomeAddress.Address1;
                    newPersonnel.AddressHome.Address2 = staffHomeAddress.Address2;
                    newPersonnel.AddressHome.State = staffHomeAddress.State;
                    newPersonnel.AddressHome.Town = staffHomeAddress.Town;
                    newPersonnel.AddressHome.ZipCode = staffHomeAddress.ZipCode;
                    newPersonnel.AddressHome.Country = staffHomeAddress.Country;
                }
                else
                {
                    // A contact with no home address, such as a new one, gets a new home-type link
                    // to a contact-type address.
                    newPersonnel.ContactAddress.Add(new ContactAddress()
                    {
                        ContactAddressTypeId = (long)ContactAddressType.Home,
                        Address = new Address()
                        {
                            AddressTypeId = (long)AddressType.Contact,
                            Address1 = staffHomeAddress.Address1,
                            Address2 = staffHomeAddress.Address2,
                            State = staffHomeAddress.State,
                            Town = staffHomeAddress.Town,
                            ZipCode = staffHomeAddress.ZipCode,
                            Country = staffHomeAddress.Country
                        }
                    });
                }
            }
            else if (parentContact.AddressHome != null)
            {
                // Same overwrite-or-add pattern as above, this time taking the parent company's
                // home address.
                if (newPersonnel.AddressHome != null)
                {
                    newPersonnel.AddressHome.Address1 = parentContact.AddressHome.Address1;
                    newPersonnel.AddressHome.Address2 = parentContact.AddressHome.Address2;
                    newPersonnel.AddressHome.State = parentContact.AddressHome.State;
                    newPersonnel.AddressHome.Town = parentContact.AddressHome.Town;
                    newPersonnel.AddressHome.ZipCode = parentContact.AddressHome.ZipCode;
                    newPersonnel.AddressHome.Country = parentContact.AddressHome.Country;
                }
                else
                {
                    newPersonnel.ContactAddress.Add(new ContactAddress()
                    {
                        ContactAddressTypeId = (long)ContactAddressType.Home,
                        Address = new Address()
                        {
                            AddressTypeId = (long)AddressType.Contact,
                            Address1 = parentContact.AddressHome.Address1,
                            Address2 = parentContact.AddressHome.Address2,
                            State = parentContact.AddressHome.State,
                            Town = parentContact.AddressHome.Town,
                            ZipCode = parentContact.AddressHome.ZipCode,
                            Country = parentContact.AddressHome.Country
                        }
                    });
                }
            }

            // When neither the staff member nor the company has a usable address, the personnel's
            // address is left as it was.
            return newPersonnel;
        }

        /// <summary>
        /// Copies organisation fields onto a company contact in place. CardId takes the slug, which
        /// every later lookup of this company uses as its key.
        /// </summary>
        private Contact ConvertOrganisationToContact(long organisationId, Organisation org, Contact newContact)
        {
            newContact.IsStaff = false;
            newContact.OrganisationId = organisationId;
            newContact.Name = org.Name;
            newContact.ABN = org.ABN;
            newContact.ACN = org.ACN;
            newContact.Website = org.Website;
            newContact.TimezoneId = org.TimeZoneId;
            newContact.Email = org.Email;
            newContact.ContactTypeId = (long)ContactType.Company;
            newContact.CardId = org.Slug;
            newContact.SecurityLevelId = null;

            newContact.CreatedBy = org.CreatedBy;
            newContact.CreatedDate = org.CreatedDate;
            newContact.UpdatedBy = org.UpdatedBy;
            newContact.UpdatedDate = org.UpdatedDate;

            // With no phones on the organisation, the company's current phone values are kept.
            if (org.Phones != null)
            {
                newContact.Phones.LinkedIn = org.Phones.LinkedIn;
                newContact.Phones.Mobile = org.Phones.Mobile;
                newContact.Phones.Phone = org.Phones.Phone;
                newContact.Phones.Phone2 = org.Phones.Phone2;
                newContact.Phones.Phone3 = org.Phones.Phone3;
                newContact.Phones.Phone4 = org.Phones.Phone4;
                newContact.Phones.Phone5 = org.Phones.Phone5;
                newContact.Phones.Phone6 = org.Phones.Phone6;
                newContact.Phones.SkypeName = org.Phones.SkypeName;
                newContact.Phones.Twitter = org.Phones.Twitter;
            }

            // Only an organisation with an address id writes an address. Removing the address from
            // the organisation does not clear the company's address.
            if (org.AddressId != null)
            {
                var address = _db.Addresses.GetAddressById(0, org.AddressId.Value);
                if (address != null)
                {
                    // An existing home address is overwritten; otherwise a new home link is added,
                    // as in the staff conversion.
                    if (newContact.AddressHome != null)
                    {
                        newContact.AddressHome.Address1 = address.Address1;
                        newContact.AddressHome.Address2 = address.Address2;
                        newContact.AddressHome.State = address.State;
                        newContact.AddressHome.Town = address.Town;
                        newContact.AddressHome.ZipCode = address.ZipCode;
                        newContact.AddressHome.Country = address.Country;
                    }
                    else
                    {
                        newContact.ContactAddress.Add(new ContactAddress()
                        {
                            ContactAddressTypeId = (long)ContactAddressType.Home,
                            Address = new Address()
                            {
                                AddressTypeId = (long)AddressType.Contact,
                                Address1 = address.Address1,
                                Address2 = address.Address2,
                                State = address.State,
                                Town = address.Town,
                                ZipCode = address.ZipCode,
                                Country = address.Country
                            }
                        });
                    }
                }
            }
            return newContact;
        }

        /// <summary>
        /// Copies a portal user onto an individual contact in place. CardId takes the username,
        /// which both the portal-user pass and the staff pass use to find this individual again.
        /// </summary>
        private Contact ConvertSynergyUserToIndividual(long organisationId, SynergyIdentity user, Contact newIndividual, List<ContactStatus> contactStatuses)
        {
            newIndividual.IsStaff = false;
            newIndividual.OrganisationId = organisationId;
            // Example: first name "A" and last name "B" give "A B". A null part becomes empty in
            // the join, so a missing last name leaves a trailing space.
            newIndividual.Name = user.FirstName + " " + user.LastName;
            newIndividual.FirstName = user.FirstName;
            newIndividual.LastName = user.LastName;
            newIndividual.Email = user.Email;
            newIndividual.TimezoneId = user.TimezoneId;
            newIndividual.ContactTypeId = (long)ContactType.Individual;
            newIndividual.SecurityLevelId = null;
            newIndividual.CardId = user.UserName;

            // When a guest status exists, it replaces any existing status on every run. Without
            // one, the contact's current status is kept.
            var contactGuestStatus = contactStatuses.Where(status => status.Name.ToLower() == "guest").FirstOrDefault();
            if (contactGuestStatus != null)
                newIndividual.ContactStatusId = contactGuestStatus.Id;

            // With no phones on the user, the contact's current phone values are kept.
            if (user.Phones != null)
            {
                newIndividual.Phones.LinkedIn = user.Phones.LinkedIn;
                newIndividual.Phones.Mobile = user.Phones.Mobile;
                newIndividual.Phones.Phone = user.Phones.Phone;
                newIndividual.Phones.Phone2 = user.Phones.Phone2;
                newIndividual.Phones.Phone3 = user.Phones.Phone3;
                newIndividual.Phones.Phone4 = user.Phones.Phone4;
                newIndividual.Phones.Phone5 = user.Phones.Phone5;
                newIndividual.Phones.Phone6 = user.Phones.Phone6;
                newIndividual.Phones.SkypeName = user.Phones.SkypeName;
                newIndividual.Phones.Twitter = user.Phones.Twitter;
            }

            // A user with no address keeps the contact's current address.
            if (user.Address != null)
            {
                if (newIndividual.AddressHome != null)
                {
                    newIndividual.AddressHome.Address1 = user.Address.Address1;
                    newIndividual.AddressHome.Address2 = user.Address.Address2;
                    newIndividual.AddressHome.State = user.Address.State;
                    newIndividual.AddressHome.Town = user.Address.Town;
                    newIndividual.AddressHome.ZipCode = user.Address.ZipCode;
                    newIndividual.AddressHome.Country = user.Address.Country;
                }
                else
                {
                    newIndividual.ContactAddress.Add(new ContactAddress()
                        {
                            ContactAddressTypeId = (long)ContactAddressType.Home,
                            Address = new Address()
                            {
                                AddressTypeId = (long)AddressType.Contact,
                                Address1 = user.Address.Address1,
                                Address2 = user.Address.Address2,
                                State = user.Address.State,
                                Town = user.Address.Town,
                                ZipCode = user.Address.ZipCode,
                                Country = user.Address.Country
                            }
                        });
                }
                
            }

            return newIndividual;
        }

        /// <summary>
        /// Reads org.Subscription, so the organisation must come with its subscription attached.
        /// The result can still be null when no active status is marked as default.
        /// </summary>
        private void UpdateCompanyStatus(Organisation org, Contact company, List<ContactStatus> statuses)
        {
            // Status names are matched after lowercasing only the stored name, so CompanyStatus
            // must already be lowercase to match.
            string companyStatus = org.Subscription.CompanyStatus;
            // With empty status text the company keeps its current status, unless it has none.
            if (!String.IsNullOrEmpty(companyStatus))
            {
                // Example: CompanyStatus "active" matches a stored status "Active", but
                // CompanyStatus "Active" matches nothing. The id then becomes null and the default
                // fallback below applies.
                company.ContactStatusId = statuses.Where(x => x.Name.ToLower() == companyStatus).FirstOrDefault()?.Id;
            }

            // Falls back to the default status when the subscription status is empty or has no
            // matching active status.
            if (!company.ContactStatusId.HasValue || company.ContactStatusId == 0)
                company.ContactStatusId = statuses.Where(status => status.IsDefault).FirstOrDefault()?.Id;
        }

        /// <summary>
        /// Sets a personnel status from the product type, the subscription state, the staff
        /// member's termination and whether the personnel is the owner, then pushes to the list
        /// when asked to. Every call shown passes the same list for both status parameters.
        /// </summary>
        private void UpdatePersonnelStatus(Organisation org, Contact staff, Contact personnel, List<ContactStatus> statuses, long masterDatabaseOrganisationId, bool sendToMailChimp, List<ContactStatus> contactStatuses)
        {
            // The owner is recognised by exact, case-sensitive email equality with the
            // subscription owner.
            bool isOwner = (personnel.Email == org.Subscription.OwnerEmail) ? true : false;

            // Eight status names are used below. A name missing from the active statuses gives a
            // null id, and the default fallback applies.
            switch (org.Subscription.ProductTypeId)
            {
                case 300:
                case 400:
                case 500:
                    // A staff member counts as current when the subscription is unexpired and
                    // active, and the staff is not terminated before today (UTC). The staff must
                    // also be active or have a termination date; a future termination date keeps
                    // an inactive staff current.
                    if (org.Subscription.Expired == false &&
                        org.Subscription.IsActive == true &&
                        (staff.DateTermination == null || staff.DateTermination >= DateTime.UtcNow.Date) &&
                        (staff.IsActive || staff.DateTermination != null))
                    {
                        // Example: with an active, unexpired subscription, a staff member marked
                        // inactive but terminated tomorrow still counts as current, so a non-owner
                        // gets "user". Termination today also counts, since the date is compared
                        // with today's UTC date.
                        if (isOwner)
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "subscriber").FirstOrDefault()?.Id;
                        }
                        else
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "user").FirstOrDefault()?.Id;
                        }
                    }
                    else
                    {
                        // Example: a staff member terminated yesterday, or an inactive one with no
                        // termination date, lands here; the owner gets "lost subscriber" and
                        // everyone else "lost user".
                        if (isOwner)
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "lost subscriber").FirstOrDefault()?.Id;
                        }
                        else
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "lost user").FirstOrDefault()?.Id;
                        }
                    }
                    break;
                // Product types 350, 450 and 550 map to the evaluator statuses; 300, 400 and 500
                // map to the subscriber and user statuses.
                case 350:
                case 450:
                case 550:
                    // Same test as for 300, 400 and 500; only the status names differ.
                    if (org.Subscription.Expired == false &&
                        org.Subscription.IsActive == true &&
                        (staff.DateTermination == null || staff.DateTermination >= DateTime.UtcNow.Date) &&
                        (staff.IsActive || staff.DateTermination != null))
                    {
                        if (isOwner)
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "evaluator").FirstOrDefault()?.Id;
                        }
                        else
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "evaluator user").FirstOrDefault()?.Id;
                        }
                    }
                    else
                    {
                        if (isOwner)
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "lost evaluator").FirstOrDefault()?.Id;
                        }
                        else
                        {
                            personnel.ContactStatusId = statuses.Where(status => status.Name.ToLower() == "lost evaluator user").FirstOrDefault()?.Id;
                        }
                    }
                    break;
                // Other product types leave the status as it was, apart from the default fallback
                // below.
                default:
                    break;
            }

            // An id of zero is treated as no status, the same as null.
            if (!personnel.ContactStatusId.HasValue || personnel.ContactStatusId == 0)
                personnel.ContactStatusId = statuses.Where(status => status.IsDefault).FirstOrDefault()?.Id;

            // The push uses the status just set. This method does not save the personnel; both
            // callers save afterwards.
            if (sendToMailChimp)
            {
                SendContactToMailChimp(masterDatabaseOrganisationId, personnel, (int)CustomFieldParentContactType.Personnel, contactStatuses);
            }


        }

        #endregion

        #region Custom Field Methods

        /// <summary>
        /// Writes the plan chosen from the product type both as value text and as one option
        /// selection. The company's existing value is updated in place when it has one.
        /// </summary>
        private void UpdateProductLevelCustomField(long masterDatabaseOrganisationId, Organisation org, Contact company, CustomField productLevelCustomField)
        {
            string productLevelName = string.Empty;
            // 300 and 350 map to Professional, 400 and 450 to Business, 500 and 550 to Enterprise.
            // Any other type leaves the field untouched.
            switch (org.Subscription.ProductTypeId)
            {
                case 300:
                case 350: //professional
                    productLevelName = "Professional";
                    break;
                case 400:
                case 450://business
                    productLevelName = "Business";
                    break;
                case 500: //enterprise
                case 550:
                    productLevelName = "Enterprise";
                    break;
            }

            if (!String.IsNullOrWhiteSpace(productLevelName))
            {
                // The option name must match exactly, including case. With no such option the
                // field is not written.
                CustomFieldOption productLevelOption = productLevelCustomField.CustomFieldOptions.Where(option => option.Name == productLevelName).FirstOrDefault();
                // When the option is missing, neither the value nor its selection is touched, so
                // the company keeps its old plan text.
                if (productLevelOption != null)
                {
                    var productLevelCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, productLevelCustomField.Id, company.Id, (long)CustomFieldParentContactType.ContactCompany);
                    if (productLevelCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, productLevelCustomFieldValue.Id, update =>
                            {
                                update.Value = productLevelOption.Name;
                            });

                        // Only the first selection on the value is moved to the new option; any
                        // further selections are left unchanged.
                        var selection = _db.CustomFieldValueSelections.GetByCustomFieldValueId(masterDatabaseOrganisationId, productLevelCustomFieldValue.Id).FirstOrDefault();
                        if (selection != null)
                        {
                            _db.CustomFieldValueSelections.Update(masterDatabaseOrganisationId, selection.Id, update =>
                                {
                                    update.CustomFieldOptionId = productLevelOption.Id;
                                });
                        }
                        else
                        {
                            // A value with no selection gets one, linked to the value object.
                            _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                            {
                                newSelection.CustomFieldValue = productLevelCustomFieldValue;
                                newSelection.CustomFieldOptionId = productLevelOption.Id;
                            });
                        }

                    }
                    else
                    {
                        // A company with no plan value gets a new value and selection, created one
                        // after the other with no save between them.
                        var newCustomFieldValue = _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = company.Id;
                            newValue.ParentTypeId = (int)CustomFieldParentContactType.ContactCompany;
                            newValue.CustomFieldId = productLevelCustomField.Id;
                            newValue.Value = productLevelOption.Name;
                        });

                        _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                        {
                            newSelection.CustomFieldValue = newCustomFieldValue;
                            newSelection.CustomFieldOptionId = productLevelOption.Id;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Same value-and-selection pattern as the plan field, with the option chosen by the
        /// organisation's industry name.
        /// </summary>
        private void UpdateCommpanyIndustryCustomField(long masterDatabaseOrganisationId, Organisation org, Contact company, CustomField industryCustomField)
        {
            if (industryCustomField != null)
            {
                // Loaded by the organisation's IndustryId, one query per company.
                var organisationIndustry = _db.Industries.GetById(org.IndustryId);
                // Assumes the organisation's industry exists; its name must match an option
                // exactly or nothing is written.
                CustomFieldOption industryOption = industryCustomField.CustomFieldOptions.Where(option => option.Name == organisationIndustry.Name).FirstOrDefault();
                if (industryOption != null)
                {
                    var organisationIndustryCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, industryCustomField.Id, company.Id, (long)CustomFieldParentContactType.ContactCompany);
                    if (organisationIndustryCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, organisationIndustryCustomFieldValue.Id, update =>
                        {
                            update.Value = industryOption.Name;
                        });

                        var selection = _db.CustomFieldValueSelections.GetByCustomFieldValueId(masterDatabaseOrganisationId, organisationIndustryCustomFieldValue.Id).FirstOrDefault();
                        if (selection != null)
                        {
                            _db.CustomFieldValueSelections.Update(masterDatabaseOrganisationId, selection.Id, update =>
                            {
                                update.CustomFieldOptionId = industryOption.Id;
                            });
                        }
                        else
                        {
                            _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                            {
                                newSelection.CustomFieldValue = organisationIndustryCustomFieldValue;
                                newSelection.CustomFieldOptionId = industryOption.Id;
                            });
                        }
                    }
                    else
                    {
                        var newCustomFieldValue = _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = company.Id;
                            newValue.ParentTypeId = (int)CustomFieldParentContactType.ContactCompany;
                            newValue.CustomFieldId = industryCustomField.Id;
                            newValue.Value = industryOption.Name;
                        });

                        _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                        {
                            newSelection.CustomFieldValue = newCustomFieldValue;
                            newSelection.CustomFieldOptionId = industryOption.Id;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Records the company's connected remote providers as add-on text and a selection,
        /// handling one provider at a time.
        /// </summary>
        private void UpdateCompanyAddOnsCustomField(long masterDatabaseOrganisationId, Organisation org, Contact company, CustomField addOnsCustomField)
        {
            // Settings are grouped by provider, so each connected provider counts once however
            // many settings it has.
            var connectedProducts = _db.ConnectSettings.AllForOrganisation(org.Id).GroupBy(setting => setting.RemoteProviderId);
            // Distinct provider ids, taken from the groups in the order the groups are produced.
            var connectedProductIds = connectedProducts.Select(grp => grp.Key).ToList();

            // With no connected providers the loop does nothing, and an earlier add-on value is
            // left as it was.
            connectedProductIds.ForEach(addOn =>
                {
                    string addOnName = string.Empty;
                    // Only three provider types map to a name. Other providers are skipped, but
                    // still lead to a save below.
                    switch (addOn)
                    {
                        case (long)RemoteProviderType.Xero:
                            addOnName = "Xero";
                            break;
                        case (long)RemoteProviderType.MYOB:
                            addOnName = "MYOB";
                            break;
                        case (long)RemoteProviderType.QBO:
                            addOnName = "QBO";
                            break;
                        default:
                            break;
                    }

                    if (!String.IsNullOrWhiteSpace(addOnName))
                    {
                        // Option names are matched exactly, including case.
                        CustomFieldOption addOnOption = addOnsCustomField.CustomFieldOptions.Where(option => option.Name == addOnName).FirstOrDefault();
                        if (addOnOption != null)
                        {
                            var addOnsCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, addOnsCustomField.Id, company.Id, (long)CustomFieldParentContactType.ContactCompany);
                            if (addOnsCustomFieldValue != null)
                            {
                                // The add-on name is appended only when the text does not already
                                // contain it. Example: "Xero" plus MYOB gives "Xero, MYOB". Names
                                // are never removed when a provider disconnects.
                                if (!addOnsCustomFieldValue.Value.Contains(addOnName))
                                {
                                    // The text is changed on the loaded value object rather than
                                    // through Update, and is stored by the save at the end of this
                                    // iteration.
                                    addOnsCustomFieldValue.Value = addOnsCustomFieldValue.Value + ", " + addOnName;
                                }

                                // The single selection points at the last add-on processed, not at
                                // all of them.
                                var selection = _db.CustomFieldValueSelections.GetByCustomFieldValueId(masterDatabaseOrganisationId, addOnsCustomFieldValue.Id).FirstOrDefault();
                                if (selection != null)
                                {
                                    _db.CustomFieldValueSelections.Update(masterDatabaseOrganisationId, selection.Id, update =>
                                        {
                                            update.CustomFieldOptionId = addOnOption.Id;
                                        });
                                }
                                else
                                {
                                    _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                                    {
                                        newSelection.CustomFieldValue = addOnsCustomFieldValue;
                                        newSelection.CustomFieldOptionId = addOnOption.Id;
                                    });
                                }
                            }
                            else
                            {
                                // For the first provider, the value text is just that option's
                                // name, with no leading separator; later providers are appended to
                                // it.
                                var newCustomFieldValue = _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                                {
                                    newValue.ParentId = company.Id;
                                    newValue.ParentTypeId = (int)CustomFieldParentContactType.ContactCompany;
                                    newValue.CustomFieldId = addOnsCustomField.Id;
                                    newValue.Value = addOnOption.Name;
                                });

                                _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                                {
                                    newSelection.CustomFieldValue = newCustomFieldValue;
                                    newSelection.CustomFieldOptionId = addOnOption.Id;
                                });
                            }
                        }
                    }
                    // Saved per add-on so a value created for the first provider is found by the
                    // lookup for the next one. Without this, two values would be created.
                    _db.SaveChanges();
                });
        }


        /// <summary>
        /// Same value-and-selection pattern, keyed by the personnel contact type. It reads the
        /// personnel's Salutation navigation, not its SalutationId.
        /// </summary>
        private void UpdatePersonnelGenderCustomField(long masterDatabaseOrganisationId, Contact personnel, CustomField genderCustomField)
        {
            // The gender is derived from the salutation, so personnel without a recognised
            // salutation get no gender value.
            string gender = GetGenderFromSalutation(personnel.Salutation);
            if (!String.IsNullOrWhiteSpace(gender))
            {
                // Option names must be exactly "Male" or "Female", the two strings
                // GetGenderFromSalutation returns.
                CustomFieldOption genderOption = genderCustomField.CustomFieldOptions.Where(option => option.Name == gender).FirstOrDefault();
                if (genderOption != null)
                {
                    var genderCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, genderCustomField.Id, personnel.Id, (long)CustomFieldParentContactType.Personnel);
                    if (genderCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, genderCustomFieldValue.Id, update =>
                        {
                            update.Value = genderOption.Name;
                        });

                        var selection = _db.CustomFieldValueSelections.GetByCustomFieldValueId(masterDatabaseOrganisationId, genderCustomFieldValue.Id).FirstOrDefault();
                        if (selection != null)
                        {
                            _db.CustomFieldValueSelections.Update(masterDatabaseOrganisationId, selection.Id, update =>
                            {
                                update.CustomFieldOptionId = genderOption.Id;
                            });
                        }
                        else
                        {
                            _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                            {
                                newSelection.CustomFieldValue = genderCustomFieldValue;
                                newSelection.CustomFieldOptionId = genderOption.Id;
                            });
                        }

                    }
                    else
                    {
                        var newCustomFieldValue = _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = personnel.Id;
                            newValue.ParentTypeId = (int)CustomFieldParentContactType.Personnel;
                            newValue.CustomFieldId = genderCustomField.Id;
                            newValue.Value = genderOption.Name;
                        });

                        _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                        {
                            newSelection.CustomFieldValue = newCustomFieldValue;
                            newSelection.CustomFieldOptionId = genderOption.Id;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Stores the staff member's security level name as plain value text with no option
        /// selection, unlike the option-based fields.
        /// </summary>
        private void UpdatePersonnelSecurityLevelCustomField(long masterDatabaseOrganisationId, Contact staff, Contact personnel, CustomField securityLevelCustomField)
        {
            var personnelSecurityLevelCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, securityLevelCustomField.Id, personnel.Id, (long)CustomFieldParentContactType.Personnel);
            // With no security level on the staff record, any existing value is left as it was.
            if (staff.SecurityLevelId.HasValue)
            {
                // Looked up under the staff member's own organisation, as in the salutation
                // lookup.
                SecurityLevel staffSecurityLevel = _db.SecurityLevels.GetById(staff.OrganisationId, staff.SecurityLevelId.Value);
                if (staffSecurityLevel != null)
                {
                    // An existing value is overwritten with the name; otherwise a new value is
                    // created for the personnel.
                    if (personnelSecurityLevelCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, personnelSecurityLevelCustomFieldValue.Id, update =>
                        {
                            update.Value = staffSecurityLevel.Name;
                        });
                    }
                    else
                    {
                        _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = personnel.Id;
                            newValue.ParentTypeId = (int)CustomFieldParentContactType.Personnel;
                            newValue.CustomFieldId = securityLevelCustomField.Id;
                            newValue.Value = staffSecurityLevel.Name;
                        });
                    }
                }
            }


        }

        #endregion

        /// <summary>
        /// Turns an existing individual into personnel under the given company, saves it, and
        /// records the change in the contact audit with localised type names.
        /// </summary>
        private Contact ConvertIndividualToPersonnel(long organisationId, Contact currentContact, long ParentContactId)
        {
            var individualAbbrev = string.Empty;
            var personnelAbbrev = string.Empty;

            individualAbbrev = Strings.Individual;
            personnelAbbrev = Strings.Personnel;

            // The contact keeps its id, history and CardId; only its type and parent change. It is
            // saved before the audit entry is written.
            currentContact.ParentContactId = ParentContactId;
            currentContact.ContactTypeId = (long)ContactType.Personnel;
            // Saved before the audit entry is added, so the entry describes a change that is
            // already stored.
            _db.SaveChanges();

            // Both user name arguments come from the unit of work's current user. The message is
            // filled from a localised template with the contact name and the two type names.
            _table.ContactAudits.Add(organisationId, currentContact.Id, _db.CurrentUser.UserName, _db.CurrentUser.UserName, String.Format(Strings.ABCWasConvertedFromDEFToHIJ, currentContact.Name, individualAbbrev, personnelAbbrev));
            return currentContact;
        }

        /// <summary>
        /// Copies a list member's subscription state onto five custom fields of a contact: news
        /// flag, subscribed date, source, unsubscribed date and campaign.
        /// </summary>
        private void UpdateMailChimpCustomFields(long masterDatabaseOrganisationId, Contact personnel, Member mailChimpMember, int contactType)
        {
            // Fields are looked up for the given contact type, so individuals and personnel each
            // need their own set of these fields.
            var synergyNewsCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisationId, "Synergy news", contactType);
            var subscribedCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisationId, "Date subscribed", contactType);
            var sourceCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisationId, "Source", contactType);
            var unsubscribedCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisationId, "Date unsubscribed", contactType);
            var campaignCustomField = _db.CustomFields.GetbyNameAndParentType(masterDatabaseOrganisationId, "Campaign", contactType);

            bool subscribed = false;
            // Only "subscribed" counts. Any other status sets the news flag to false, for example
            // "unsubscribed" selects the option named "false" in any letter case.
            if (mailChimpMember.status == "subscribed")
            {
                subscribed = true;
            }

            // Option names are compared with "true" or "false", from the lowercase form of the
            // subscribed flag.
            CustomFieldOption synergyNewsOption = synergyNewsCustomField.CustomFieldOptions.Where(option => option.Name.ToLower() == subscribed.ToString().ToLower()).FirstOrDefault();

            if (synergyNewsOption != null)
            {
                var newsCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, synergyNewsCustomField.Id, personnel.Id, contactType);
                if (newsCustomFieldValue != null)
                {
                    _db.CustomFieldValues.Update(masterDatabaseOrganisationId, newsCustomFieldValue.Id, update =>
                    {
                        update.Value = synergyNewsOption.Name;
                    });
                    var selection = _db.CustomFieldValueSelections.GetByCustomFieldValueId(masterDatabaseOrganisationId, newsCustomFieldValue.Id).FirstOrDefault();
                    if (selection != null)
                    {
                        _db.CustomFieldValueSelections.Update(masterDatabaseOrganisationId, selection.Id, update =>
                        {
                            update.CustomFieldOptionId = synergyNewsOption.Id;
                        });
                    }
                    else
                    {
                        _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                        {
                            newSelection.CustomFieldValue = newsCustomFieldValue;
                            newSelection.CustomFieldOptionId = synergyNewsOption.Id;
                        });
                    }
                }
                else
                {
                    var newCustomFieldValue = _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                    {
                        newValue.ParentId = personnel.Id;
                        newValue.ParentTypeId = contactType;
                        newValue.CustomFieldId = synergyNewsCustomField.Id;
                        newValue.Value = synergyNewsOption.Name;
                    });

                    _db.CustomFieldValueSelections.Create(masterDatabaseOrganisationId, newSelection =>
                    {
                        newSelection.CustomFieldValue = newCustomFieldValue;
                        newSelection.CustomFieldOptionId = synergyNewsOption.Id;
                    });
                }
            }

            // Only the date part of the opt-in time is stored; the time of day is dropped.
            var subscribedCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, subscribedCustomField.Id, personnel.Id, contactType);
            // DateTime.MinValue means the member has no opt-in time, so the stored date is kept.
            if (mailChimpMember.timestamp_opt != DateTime.MinValue)
            {
                DateTime? subscribedDate = mailChimpMember.timestamp_opt;
                if (subscribedDate != null)
                {
                    if (subscribedCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, subscribedCustomFieldValue.Id, update =>
                        {
                            update.DateValue = ((DateTime)subscribedDate).Date;
                        });
                    }
                    else
                    {
                        _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = personnel.Id;
                            newValue.ParentTypeId = contactType;
                            newValue.CustomFieldId = subscribedCustomField.Id;
                            newValue.DateValue = ((DateTime)subscribedDate).Date;
                        });
                    }
                }
            }

            var sourceCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, sourceCustomField.Id, personnel.Id, contactType);
            // SIGNUP is read from merge_fields, which must be present. A blank value leaves the
            // stored source unchanged.
            if (!String.IsNullOrWhiteSpace(mailChimpMember.merge_fields.SIGNUP))
            {
                if (sourceCustomFieldValue != null)
                {
                    _db.CustomFieldValues.Update(masterDatabaseOrganisationId, sourceCustomFieldValue.Id, update =>
                    {
                        update.Value = mailChimpMember.merge_fields.SIGNUP;
                    });
                }
                else
                {
                    _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                    {
                        newValue.ParentId = personnel.Id;
                        newValue.ParentTypeId = contactType;
                        newValue.CustomFieldId = sourceCustomField.Id;
                        newValue.Value = mailChimpMember.merge_fields.SIGNUP;
                    });
                }
            }

            var unsubscribedCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, unsubscribedCustomField.Id, personnel.Id, contactType);
            var campaignCustomFieldValue = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, campaignCustomField.Id, personnel.Id, contactType);
            // Only the most recent unsubscribe is used, for both the date and the campaign title.
            var unsubActivity = mailChimpMember.activity.Where(act => act.action.ToLower() == "unsub").OrderByDescending(act => act.timestamp).FirstOrDefault();
            // With no unsubscribe activity, the unsubscribed date and campaign stay as they were,
            // even when the member has since subscribed again.
            if (unsubActivity != null)
            {
                // Example: unsubscribe entries on two different days give the later one, and only
                // its date part is stored.
                DateTime? unsubscribedDate = unsubActivity.timestamp;
                if (unsubscribedDate != null)
                {
                    if (unsubscribedCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, unsubscribedCustomFieldValue.Id, update =>
                        {
                            update.DateValue = ((DateTime)unsubscribedDate).Date;
                        });
                    }
                    else
                    {
                        _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = personnel.Id;
                            newValue.ParentTypeId = contactType;
                            newValue.CustomFieldId = unsubscribedCustomField.Id;
                            newValue.DateValue = ((DateTime)unsubscribedDate).Date;
                        });
                    }
                }

                // A blank campaign title leaves the campaign field unchanged.
                if (!String.IsNullOrWhiteSpace(unsubActivity.title))
                {
                    if (campaignCustomFieldValue != null)
                    {
                        _db.CustomFieldValues.Update(masterDatabaseOrganisationId, campaignCustomFieldValue.Id, update =>
                        {
                            update.Value = unsubActivity.title;
                        });
                    }
                    else
                    {
                        _db.CustomFieldValues.Create(masterDatabaseOrganisationId, newValue =>
                        {
                            newValue.ParentId = personnel.Id;
                            newValue.ParentTypeId = contactType;
                            newValue.CustomFieldId = campaignCustomField.Id;
                            newValue.Value = unsubActivity.title;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Builds a list member from a contact, its status, tags, company custom fields and the
        /// staff count, pushes it when sending is enabled, and writes the list service's reply back
        /// to the contact.
        /// </summary>
        private void SendContactToMailChimp(long masterDatabaseOrganisationId, Contact contact, int customFieldContactType, List<ContactStatus> contactStatuses)
        {
            // Contacts with no email are skipped entirely.
            if (!String.IsNullOrWhiteSpace(contact.Email))
            {
                //check email address isn't already used
                var matchingEmails = _db.Contacts.GetAllByPrimaryEmail(masterDatabaseOrganisationId, contact.Email);
                // With several contacts sharing the email, the one chosen by status priority is
                // pushed instead of the contact passed in. If none has a ranked status, the
                // original contact is kept.
                if (matchingEmails.Count > 1)
                {
                    var emailContact = GetContactToSendToMailChimp(matchingEmails, contactStatuses);
                    if (emailContact != null)
                        contact = emailContact;
                }


                // The default is an empty status with no name. If the contact's status id is not
                // among the active statuses, the lookup yields null and STATUS is sent as null.
                var contactStatus = new ContactStatus();
                if (contact.ContactStatusId != null)
                    contactStatus = contactStatuses.Where(status => status.Id == contact.ContactStatusId.Value).FirstOrDefault();

                // Tag texts are joined with a comma and a space, so tags "A" and "B" give "A, B";
                // no tags give an empty string.
                var contactTags = _db.Tags.AllForParent(masterDatabaseOrganisationId, (long)TagType.Contact, contact.Id).ToList();
                string joinedTags = string.Empty;
                if (contactTags != null)
                {
                    joinedTags = string.Join(", ", contactTags.Select(tag => tag.Text).ToList());
                }

                // Relies on ParentContact being loaded on the contact. When it is null, the parent
                // name is sent as null and the staff count as an empty string.
                var parentCompany = contact.ParentContact;
                Organisation parentOrg = null;
                if (parentCompany != null)
                {
                    // The company's CardId holds the organisation slug (set in
                    // ConvertOrganisationToContact), which is how the staff count is traced back
                    // to a source organisation.
                    parentOrg = _db.Organisations.GetBySlug(parentCompany.CardId);
                }

                string noOfStaff = string.Empty;
                if (parentOrg != null)
                {
                    // The staff count is sent as text, for example "12".
                    noOfStaff = (_db.Organisations.GetTotalStaff(parentOrg.GetOrganisationID()).ToString());
                }

                // A contact with no parent looks up custom values for parent id 0.
                var companyCustomFields = _db.CustomFieldValues.GetByParentId(masterDatabaseOrganisationId, contact.ParentContactId.GetValueOrDefault(0), (long)CustomFieldParentContactType.ContactCompany);

                string companyIndustry = string.Empty;
                string companyPlan = string.Empty;
                string companyAddOn = string.Empty;

                if (companyCustomFields != null)
                {
                    // Values come from the parent company's custom fields, matched by field name.
                    // A missing field gives null, not an empty string.
                    companyIndustry = companyCustomFields.Where(value => value.CustomField.Name == "Industry").FirstOrDefault()?.Value;
                    companyPlan = companyCustomFields.Where(value => value.CustomField.Name == "Plan").FirstOrDefault()?.Value;
                    companyAddOn = companyCustomFields.Where(value => value.CustomField.Name == "Add ons").FirstOrDefault()?.Value;
                }

                // Every contact is sent with status "subscribed", whatever its newsletter status
                // is in this database.
                var data = new Member
                {
                    email_address = contact.Email,
                    status = "subscribed",
                    merge_fields = new MergeFields
                    {
                        FNAME = contact.FirstName,
                        LNAME = contact.LastName,
                        SUBURBTOWN = contact.AddressHome ?.Town,
                        STATE = contact.AddressHome ?.State,
                        POSTCODE = contact.AddressHome ?.ZipCode,
                        COUNTRY = contact.AddressHome ?.Country,
                        GENDER = GetGenderFromSalutation(contact.Salutation),
                        JOBTITLE = contact.Position,
                        PCONTACT = contact.ParentContact ?.Name,
                        STATUS = contactStatus?.Name,
                        INDUSTRY = companyIndustry,
                        PLAN = companyPlan,
                        TAGS = joinedTags,
                        NOOFSTAFF = noOfStaff,
                        AADDON = companyAddOn
                    }
                };

                // Nothing is sent unless the SendDataToMailChimp setting is exactly the lowercase
                // string "true", or the code is running under a unit test.
                if (sendDataToMailChimp || UnitTestDetector.IsInUnitTest)
                {

                    // The proxy's reply is the source for the list fields written next.
                    var mailChimpMember = _mailChimp.AddEmailToList(data);
                    // A null reply leaves the list fields unchanged. After a swap by priority, the
                    // chosen contact, not the one passed in, receives the fields.
                    if (mailChimpMember != null)
                    {
                        // The returned member feeds the subscription fields back, so the dates and
                        // source come from the list service's reply.
                        UpdateMailChimpCustomFields(masterDatabaseOrganisationId, contact, mailChimpMember, customFieldContactType);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first match in a fixed priority order: subscriber, user, evaluator,
        /// evaluator user, lead, guest, follower, partner, supplier, lost subscriber, lost user,
        /// lost evaluator, lost evaluator user. It returns null when no matching contact has any of
        /// these statuses.
        /// </summary>
        private Contact GetContactToSendToMailChimp(List<Contact> matchingEmails, List<ContactStatus> contactStatuses)
        {
            // Each block below runs only while no contact has been chosen, so the earliest status
            // in the order that any matching contact holds wins.
            Contact emailContact = null;
            if (emailContact == null)
            {
                // Within one status, the first contact in list order is chosen.
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "subscriber").FirstOrDefault()?.Id;
                // A missing status gives a null id; a comparison with null is false, so that step
                // is skipped.
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "user").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "evaluator").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "evaluator user").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "lead").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                // Example: with one contact at guest and another at lost user, guest wins because
                // it is checked earlier.
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "guest").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "follower").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "partner").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "supplier").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "lost subscriber").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "lost user").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
               var statusId = contactStatuses.Where(status => status.Name.ToLower() == "lost evaluator").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            if (emailContact == null)
            {
                var statusId = contactStatuses.Where(status => status.Name.ToLower() == "lost evaluator user").FirstOrDefault()?.Id;
                if (statusId > 0)
                    emailContact = matchingEmails.Where(contacts => contacts.ContactStatusId == statusId).FirstOrDefault();
            }

            return emailContact;
        }

        /// <summary>
        /// Maps a salutation name to "Male" or "Female" or to an empty string. The same result
        /// feeds both the gender custom field and the GENDER merge field.
        /// </summary>
        private string GetGenderFromSalutation(Salutation salutation)
        {
            var gender = string.Empty;
            if (salutation != null)
            {
                // Only mr, miss, mrs and ms give a gender; any other salutation returns an empty
                // string.
                switch (salutation.Name.ToLower())
                {
                    // Example: "MRS" lowercases to "mrs" and gives "Female"; "Mr" gives "Male".
                    case "mr":
                        gender = "Male";
                        break;
                    case "miss":
                    case "mrs":
                    case "ms":
                        gender = "Female";
                        break;
                    default:
                        break;
                }
            }
            return gender;
        }

        /// <summary>
        /// Finds the company contact by the organisation slug, or creates it, then writes its
        /// custom fields and status and counts one save toward the chunked reset.
        /// </summary>
        private void CreateCompanyFromOrganisation(long masterDatabaseOrganisationId, Organisation org, CustomField industryCustomField,
            CustomField productLevelCustomField, List<ContactStatus> contactStatuses, CustomField addOnsCustomField, CustomField orgSizeCustomField)
        {
            // find if any contact matches the org slug
            Contact company = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, org.Slug, (long)ContactType.Company);
            if (company != null)
            {
                // The callback rewrites every copied field, so edits made by hand to those fields
                // on the company are replaced on each sync.
                company = _db.Contacts.Update(masterDatabaseOrganisationId, company.Id, updatedCompany =>
                    {
                        // The flag is set inside the update callback and cleared only after
                        // SaveChanges. The copied CreatedDate and UpdatedDate values therefore
                        // survive the save instead of being overwritten with the current time.
                        _db.SuppressTimestampUpdate = true;
                        updatedCompany = ConvertOrganisationToContact(masterDatabaseOrganisationId, org, updatedCompany);
                    });
                _db.SaveChanges();
                // Cleared only after the save. If the conversion or the save throws, the flag
                // stays set until the next time something clears it.
                _db.SuppressTimestampUpdate = false;
            }
            else
            {
                var newCompany = _db.Contacts.Create(masterDatabaseOrganisationId, newContact =>
                    {
                        _db.SuppressTimestampUpdate = true;
                        newContact = ConvertOrganisationToContact(masterDatabaseOrganisationId, org, newContact);
                    });
                // Saved before the custom field steps, which look up values by the company's id.
                _db.SaveChanges();
                _db.SuppressTimestampUpdate = false;
                company = newCompany;
            }


            // Called even when the industry field was not found; the method checks for that
            // itself.
            UpdateCommpanyIndustryCustomField(masterDatabaseOrganisationId, org, company, industryCustomField);

            if (productLevelCustomField != null)
            {
                UpdateProductLevelCustomField(masterDatabaseOrganisationId, org, company, productLevelCustomField);
            }

            if (orgSizeCustomField != null)
            {
                UpsertOrgSizeCustomField(masterDatabaseOrganisationId, org, company, orgSizeCustomField);
            }

            // Status is set after plan and size and before the add-on step, whose own per-provider
            // saves also store it.
            UpdateCompanyStatus(org, company, contactStatuses);
            UpdateCompanyAddOnsCustomField(masterDatabaseOrganisationId, org, company, addOnsCustomField);

            // Commits the status and any custom field changes not already saved by the add-on
            // step.
            _db.SaveChanges();

            saveCount++;
            // Every N saves the unit of work is reset to clear tracked entities. A reset drops the
            // ForceAllowAllOrganisations flag, so it is set again straight away; without that,
            // later lookups could be limited by organisation. With commitChunkSize 50, the 50th
            // save resets and the counter goes back to 0.
            if (saveCount == commitChunkSize)
            {
                _db.Reset();
                _db.ForceAllowAllOrganisations = true;
                saveCount = 0;
            }
        }

        /// <summary>
        /// Keeps the organisation size text on the company, creating the value the first time it is
        /// needed.
        /// </summary>
        private void UpsertOrgSizeCustomField(long masterDatabaseOrganisationId, Organisation org, Contact company, CustomField orgSizeCustomField)
        {
            var orgSizeCustomFieldForCompany = _db.CustomFieldValues.GetByCustomFieldIdAndParentId(masterDatabaseOrganisationId, orgSizeCustomField.Id, company.Id, (long)CustomFieldParentContactType.ContactCompany);

            if (orgSizeCustomFieldForCompany == null)
            {
                _db.CustomFieldValues.Create(masterDatabaseOrganisationId, createdValue =>
                {
                    createdValue.ParentId = company.Id;
                    createdValue.ParentTypeId = (int)CustomFieldParentContactType.ContactCompany;
                    // The raw organisation size text is stored with no option selection, and an
                    // existing value is overwritten.
                    createdValue.Value = org.OrganisationSize;
                    createdValue.CustomFieldId = orgSizeCustomField.Id;
                });
            }
            else
                orgSizeCustomFieldForCompany.Value = org.OrganisationSize;
        }

        /// <summary>
        /// Finds or creates the personnel contact for one staff member. Matches are tried in order:
        /// an individual with the staff username as CardId, a follower individual with the same
        /// email, then personnel with the staff id as CardId.
        /// </summary>
        private void CreatePersonnelFromStaffRecord(long masterDatabaseOrganisationId, Contact staff, CustomField genderCustomField,
            CustomField securityLevelCustomField, List<Salutation> salutations, List<ContactStatus> contactStatuses)
        {
            // find the staff's company org
            var staffCompany = _db.Organisations.GetById(staff.OrganisationId);

            // find the staff in the synergy master database
            Contact parentContact = null;
            if (staffCompany != null)
            {
                parentContact = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, staffCompany.Slug, (long)ContactType.Company);
            }

            // if a corresponding parent contact record exists
            if (parentContact != null)
            {
                Contact personnel = null;

                // first, Search all individuals where cardid is the same as the staff username and create/update an existing personnel
                Contact individualContact = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, staff.UserName, (long)ContactType.Individual);
                if (individualContact != null)
                {
                    // The converted contact then goes through the update branch below, where its
                    // CardId is rewritten to the staff id, so later runs find it by the third
                    // lookup.
                    personnel = ConvertIndividualToPersonnel(masterDatabaseOrganisationId, individualContact, parentContact.Id);
                }

                // next, Search all individuals with email address and create/update personnel  - note this will only find individulas with follower contact status
                if (personnel == null)
                {
                    var followerContact = _db.Contacts.GetAllByPrimaryEmail(masterDatabaseOrganisationId, staff.Email).Where(contact => contact.ContactTypeId == (long)ContactType.Individual
                            && contact.ContactStatusDisplay.ToLower() == "follower").FirstOrDefault();
                    if (followerContact != null)
                    {
                        personnel = ConvertIndividualToPersonnel(masterDatabaseOrganisationId, followerContact, parentContact.Id);
                        // The member is fetched by email so the converted contact gets its
                        // personnel-type list fields straight away.
                        var mailChimpMember = _mailChimp.FindMemberByEmailAddress(personnel.Email);
                        if (mailChimpMember != null)
                        {
                            UpdateMailChimpCustomFields(masterDatabaseOrganisationId, personnel, mailChimpMember, (int)CustomFieldParentContactType.Personnel);
                        }
                    }
                }

                // Now check whether a personnel matching this staff id was already seen
                if (personnel == null)
                {
                    // Found by the staff id stored as CardId during an earlier conversion.
                    personnel = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, staff.Id.ToString(), (long)ContactType.Personnel);
                }


                // Timestamps are suppressed for both the update and the create branch, so the
                // personnel keeps the staff record's own created and updated dates.
                _db.SuppressTimestampUpdate = true;
                // This branch also covers a contact just converted from an individual. If its
                // email differs from the staff email, that old address is unsubscribed too.
                if (personnel != null)
                {
                    // When the staff email has changed, the old address is unsubscribed from the
                    // list before the contact is overwritten with the new one.
                    if (personnel.Email != staff.Email)
                    {
                        //unsubscribe email address from mail chimp
                        _mailChimp.UnsubscribeMember(personnel.Email);
                    }

                    // The update replaces the email with the staff email, so the push below
                    // subscribes the new address.
                    personnel = _db.Contacts.Update(masterDatabaseOrganisationId, personnel.Id, updatedPersonnel =>
                    {
                        updatedPersonnel = ConvertStaffToPersonnel(masterDatabaseOrganisationId, staff, parentContact, updatedPersonnel, salutations);
                    });

                }
                else
                {
                    personnel = _db.Contacts.Create(masterDatabaseOrganisationId, newPersonnel =>
                    {
                        newPersonnel = ConvertStaffToPersonnel(masterDatabaseOrganisationId, staff, parentContact, newPersonnel, salutations);
                    });
                }
                _db.SaveChanges();
                // Cleared after the save, so the status and custom field writes below use normal
                // timestamp handling.
                _db.SuppressTimestampUpdate = false;

                // update personnel contact status
                UpdatePersonnelStatus(staffCompany, staff, personnel, contactStatuses, masterDatabaseOrganisationId, false, contactStatuses);

                // set custom field gender
                UpdatePersonnelGenderCustomField(masterDatabaseOrganisationId, personnel, genderCustomField);

                // set security level custom field
                UpdatePersonnelSecurityLevelCustomField(masterDatabaseOrganisationId, staff, personnel, securityLevelCustomField);

                // add personnel to mail chimp
                SendContactToMailChimp(masterDatabaseOrganisationId, personnel, (int)CustomFieldParentContactType.Personnel, contactStatuses);

                // Stores the status, the custom field values and the list fields written by the
                // push.
                _db.SaveChanges();

                saveCount++;
                if (saveCount == commitChunkSize)
                {
                    _db.Reset();
                    _db.ForceAllowAllOrganisations = true;
                    saveCount = 0;
                }
            }
            else
            {
                // This happens when the company pass failed for that organisation, or when the
                // organisation is excluded from the sync.
                TraceLogger.LogError("MasterDatabaseService - Company record '" + staffCompany?.Name + "' not found when importing staff record '" + staff.Name + "'");
            }
        }

        /// <summary>
        /// Finds or creates the individual contact for one portal user, saves it, pushes it to the
        /// list and counts one save.
        /// </summary>
        private void CreateIndividualFromUserProfile(long masterDatabaseOrganisationId, SynergyIdentity synergyUser, List<ContactStatus> contactStatuses)
        {
            // A portal user is matched by username first, then by email against individuals with
            // the follower status only.
            Contact individual = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, synergyUser.UserName, (long)ContactType.Individual);
            if (individual == null)
            {
                // check if we can attach to email Follower 
                individual = _db.Contacts.GetAllByPrimaryEmail(masterDatabaseOrganisationId, synergyUser.Email).Where(contact => contact.ContactTypeId == (long)ContactType.Individual
                        && contact.ContactStatusDisplay.ToLower() == "follower").FirstOrDefault();
            }

            if (individual != null)
            {
                // The username match comes first, so an individual linked by username earlier is
                // updated even when its email has changed.
                individual = _db.Contacts.Update(masterDatabaseOrganisationId, individual.Id, updatedUser =>
                {
                    // Existing contact status is replaced by "guest" when that status exists; a
                    // contact found as a follower becomes a guest.
                    updatedUser = ConvertSynergyUserToIndividual(masterDatabaseOrganisationId, synergyUser, updatedUser, contactStatuses);
                });
            }
            else
            {
                individual = _db.Contacts.Create(masterDatabaseOrganisationId, newIndividual =>
                {
                    newIndividual = ConvertSynergyUserToIndividual(masterDatabaseOrganisationId, synergyUser, newIndividual, contactStatuses);
                });
            }
            // Saved before the push, which looks up contacts by email and needs this contact's
            // current data stored.
            _db.SaveChanges();

            // The counter is incremented before the push, but the reset check comes after it, so
            // the mailing-list writes happen before any reset.
            saveCount++;

            // add individual to mail chimp
            SendContactToMailChimp(masterDatabaseOrganisationId, individual, (int)CustomFieldParentContactType.ContactIndividual, contactStatuses);

            if (saveCount == commitChunkSize)
            {
                _db.Reset();
                _db.ForceAllowAllOrganisations = true;
                saveCount = 0;
            }
        }

        /// <summary>
        /// Handles one list member: pending members are ignored, known emails get their list fields
        /// refreshed, and new subscribed or unsubscribed emails become follower individuals.
        /// </summary>
        private void CreateIndividualFromMailChimp(long masterDatabaseOrganisationId, Member mailChimpMember, List<ContactStatus> contactStatuses)
        {
            // Members still awaiting confirmation are skipped and get no contact.
            if (mailChimpMember.status.ToLower() == "pending")
            {
                return; //ignore pending status - email with unconfirmed address
            }

            //check if we have this address in a personnel or follower contact
            var matchingEmails = _db.Contacts.GetAllByPrimaryEmail(masterDatabaseOrganisationId, mailChimpMember.email_address);
            // When the email already exists, only the list-related custom fields are updated, and
            // only for individual and personnel contacts; companies and other types are left
            // alone.
            if (matchingEmails != null && matchingEmails.Count > 0)
            {
                // Every contact with the email is updated, not only the first.
                matchingEmails.ForEach(contact =>
                {
                    // Zero marks contact types that get no list fields.
                    int contactType = 0;
                    switch (contact.ContactTypeId)
                    {
                        case (long)ContactType.Individual:
                            contactType = (int)CustomFieldParentContactType.ContactIndividual;
                            break;
                        case (long)ContactType.Personnel:
                            contactType = (int)CustomFieldParentContactType.Personnel;
                            break;
                        default:
                            break;
                    }
                    if (contactType != 0)
                    {
                        UpdateMailChimpCustomFields(masterDatabaseOrganisationId, contact, mailChimpMember, contactType);
                    }
                });
                _db.SaveChanges();
                // Counted as one save, however many contacts share the email.
                saveCount++;
            }
            else
            {
                // New contacts are created only for subscribed or unsubscribed members. Other
                // statuses, such as cleaned, create nothing.
                if (mailChimpMember.status.ToLower() == "subscribed" || mailChimpMember.status.ToLower() == "unsubscribed")
                {
                    // When no active follower status exists, the new contact is created without a
                    // status.
                    var followerContactStatus = contactStatuses.Where(status => status.Name.ToLower() == "follower").FirstOrDefault();

                    var individual = _db.Contacts.Create(masterDatabaseOrganisationId, newContact =>
                    {
                        // Example: FNAME "A" and LNAME "B" give the name "A B"; a missing part
                        // leaves an extra space.
                        newContact.Name = mailChimpMember.merge_fields.FNAME + " " + mailChimpMember.merge_fields.LNAME;
                        newContact.FirstName = mailChimpMember.merge_fields.FNAME;
                        newContact.LastName = mailChimpMember.merge_fields.LNAME;
                        newContact.Email = mailChimpMember.email_address;
                        newContact.ContactTypeId = (long)ContactType.Individual;
                        newContact.SecurityLevelId = null;
                        // The list's unique email id becomes the CardId; it is not a username or
                        // staff id, so the username lookups never match it.
                        newContact.CardId = mailChimpMember.unique_email_id;

                        TraceLogger.LogTrace("Creating new contact (subscriber) " +  newContact.Name);
                        if (followerContactStatus != null)
                        {
                            TraceLogger.LogTrace(string.Format("Creating new contact {0} {1}", newContact.Name, followerContactStatus.Id));
                            newContact.ContactStatusId = followerContactStatus.Id;
                        }
                    });
                    // Saved first so the contact exists before its custom field values are
                    // created.
                    _db.SaveChanges();

                    // Uses individual-type fields, matching the contact type just created.
                    UpdateMailChimpCustomFields(masterDatabaseOrganisationId, individual, mailChimpMember, (int)CustomFieldParentContactType.ContactIndividual);
                    _db.SaveChanges();
                    saveCount++;
                }
            }

            // This check runs on every path, including the return-free branches that did not
            // increment the counter.
            if (saveCount == commitChunkSize)
            {
                TraceLogger.LogTrace("db reset");
                _db.Reset();
                _db.ForceAllowAllOrganisations = true;
                saveCount = 0;
            }
        }

        /// <summary>
        /// For each organisation on one subscription, refreshes the company's plan and status, then
        /// the status of each staff member's personnel, pushing each one to the list.
        /// </summary>
        private void UpdateStatusFromSubscription(long masterDatabaseOrganisationId, Subscription subscription, CustomField productLevelCustomField, List<ContactStatus> contactStatuses)
        {
            // search for contacts matching the org id and check their status
            var orgs = subscription.Organisations.ToList();
            // Organisations flagged to be ignored are not filtered out here. After
            // DeleteOrganisationFromMasterDb their company and personnel are gone, so the lookups
            // below find nothing to update.
            orgs.ForEach(org =>
                {
                    // The company is found by CardId equal to the organisation slug, matching what
                    // ConvertOrganisationToContact writes.
                    Contact company = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, org.Slug, (long)ContactType.Company);
                    // An organisation whose company has not been created yet skips the company
                    // step, but its staff are still checked.
                    if (company != null)
                    {
                        if (productLevelCustomField != null)
                        {
                            UpdateProductLevelCustomField(masterDatabaseOrganisationId, org, company, productLevelCustomField);
                        }

                        UpdateCompanyStatus(org, company, contactStatuses);
                        // Saved per company, so the counter step below matches a real save.
                        _db.SaveChanges();

                        saveCount++;
                        if (saveCount == commitChunkSize)
                        {
                            _db.Reset();
                            _db.ForceAllowAllOrganisations = true;
                            saveCount = 0;
                        }
                    }

                    // get staff of matching orgs
                    var staffList = _db.Staff.GetStaffByOrganisationId(org.Id).ToList();
                    // Every staff member of the organisation is checked, not only those changed in
                    // the window.
                    if (staffList != null && staffList.Count > 0)
                    {
                        staffList.ForEach(staff =>
                        {
                            // search for matching staff personnel to update status
                            var personnel = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisationId, staff.Id.ToString(), (long)ContactType.Personnel);
                            // Found by the staff id stored as CardId. Staff members not yet
                            // converted to personnel are passed over.
                            if (personnel != null)
                            {
                                // Passing true pushes each personnel to the mailing list as soon
                                // as its status changes.
                                UpdatePersonnelStatus(org, staff, personnel, contactStatuses, masterDatabaseOrganisationId, true, contactStatuses);
                            }
                            // A save and a counter step happen for every staff member, even when
                            // no personnel matched.
                            _db.SaveChanges();
                            saveCount++;
                            if (saveCount == commitChunkSize)
                            {
                                _db.Reset();
                                _db.ForceAllowAllOrganisations = true;
                                saveCount = 0;
                            }
                        });
                    }
                });

        }

        /// <summary>
        /// Removes a customer organisation's company and personnel contacts from the master
        /// organisation and flags the organisation so later syncs skip it.
        /// </summary>
        public void DeleteOrganisationFromMasterDb(long id)
        {
            _db.ForceAllowAllOrganisations = true;
            // Assumes the master organisation exists; unlike the sync methods, there is no null
            // check here.
            var masterDatabaseOrganisation = _db.Organisations.GetBySlug("gartanor");
            // A missing organisation returns without any change.
            var org = _db.Organisations.GetById(id);
            if(org == null) return;
            // The company is looked up by slug, as this sync writes it to the CardId, and then by
            // name with an empty CardId; when neither is found, the method returns without setting
            // the ignore flag.
            var company = _db.Contacts.GetByCardIdAndContactType(masterDatabaseOrganisation.Id, org.Slug, (long)ContactType.Company)
                ?? _db.Contacts.GetByNameAndCardId(masterDatabaseOrganisation.Id, org.Name, string.Empty);
            // With no matching company, nothing is deleted or flagged, so the next sync can still
            // create the company.
            if(company == null) return;
            // Personnel are found through their parent link to the company, so personnel attached
            // elsewhere are not deleted.
            var personnels = _db.Contacts.GetByParentContactId(masterDatabaseOrganisation.Id, company.Id);
            // Child personnel and their recent-contact history are deleted before the company they
            // point to.
            personnels.ForEach(eachPersonnelRecord =>
            {
                // Recent-contact history is cleared before each contact is deleted, the same order
                // used for the company below.
                _db.RecentContact.DeleteHistoryByContactId(masterDatabaseOrganisation.Id, eachPersonnelRecord.Id);
                _db.Contacts.Delete(masterDatabaseOrganisation.Id, eachPersonnelRecord.Id);
            });
            _db.RecentContact.DeleteHistoryByContactId(masterDatabaseOrganisation.Id, company.Id);
            _db.Contacts.Delete(masterDatabaseOrganisation.Id, company.Id);
            // Marks the organisation so the next UpdateMasterDatabase skips it instead of
            // rebuilding the deleted contacts.
            org.IgnoreForMasterDatabaseSync = true;
            // A single save commits the deletions and the ignore flag together.
            _db.SaveChanges();
        }

    }
}
