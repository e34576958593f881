/*
 * Helpers for the legacy account migration. migrateMissingRowsNoReset is the import loop: it skips
 * rows that already have a key translation, calls a per-row callback for the rest, stores each
 * returned translation, and reports progress and checks for cancellation as it goes.
 * processListOfChanges runs a callback over a list and resets the unit of work at intervals. The
 * other members map legacy codes, make sure an admin staff contact exists with the top security
 * level, and delegate entity counts to the legacy unit of work.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Security.Principal;

using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Concrete;
using Bralario.Models;
using Bralario.Models.Legacy;

using Bralario.Infrastructure.Models;
using Bralario.Identity.Abstract;



using Stripe;
using Bralario.Business.Admin.Abstract;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Models.Legacy;
using Bralario.Data.Concrete.Legacy;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Loads every key translation for the table and organisation once, then matches each
        /// import row against them by LegacyId, so rows migrated in an earlier run are skipped.
        /// Only unmapped rows trigger the cancellation check, progress reporting and the process
        /// callback. Progress uses the row's position in the whole list, so skipped rows still
        /// advance it: with 400 rows, the 3rd row gives 100*3/400 = 0.75, which rounds to 1%.
        /// </summary>
        private void migrateMissingRowsNoReset<T>(List<T> import, AccountConnection connection, string name, Func<T, KeyTranslation, KeyTranslation> process) where T : BaseLegacyModel
        {
            int count = 0;
            decimal percent = 0;
            var keys = _legacyUnitOfWork.KeyTransations.GetAllForTable(name, connection.OrganisationId).ToList();

            import.ForEach(c =>
            {
                var ndx = count++;

                var kt = keys.Where(k => k.LegacyId == c.Id).FirstOrDefault();

                if (kt == null)
                {
                    // Check for cancellation
                    checkForCancellation(connection);

                    var newpercent = Math.Round((new decimal(100) * count) / ((decimal)import.Count), 0);

                    // The status is written only when the rounded percentage changes, so there is
                    // at most one update per whole percent.
                    if (percent != newpercent)
                    {
                        percent = newpercent;

                        updateStatus(connection.SubscriptionId, "Importing " + name + " " + percent.ToString("N") + "%");
                    }

                    kt = new KeyTranslation()
                    {
                        LegacyId = c.Id,
                        Table = name,
                        OrganisationId = connection.OrganisationId
                    };
                    // The callback fills in or replaces the translation. A null return means
                    // nothing is stored, so that row stays unmapped and is processed again on a
                    // later run.
                    kt = process(c, kt);

                    if (kt != null)
                    {
                        _legacyUnitOfWork.KeyTransations.Create(kt);
                        // Adding the new key to the in-memory list stops a second row with the
                        // same Id in this import from being processed twice.
                        keys.Add(kt);
                    }
                }
            });
        }

        /// <summary>
        /// Reads the subscription's IsMigrating flag directly from the database and throws when it
        /// has been cleared, which aborts the caller's loop. If no subscription row is found, the
        /// migration carries on.
        /// </summary>
        private void checkForCancellation(AccountConnection connection)
        {
            var status = _unitOfWork.Database.SqlQuery<MigrationStatus>(@"
                SELECT IsMigrating from Subscriptions where Id = {0}
                ", connection.SubscriptionId).FirstOrDefault();

            if (status != null && !status.IsMigrating)
            {
                throw new Exception("Migration appears to have been cancelled");
            }
        }

        /// <summary>
        /// The counter reaches 31 on the 31st item, so the unit of work is reset before that item
        /// is processed. After that it resets before every further 31st item, which keeps the
        /// tracked change set from growing without limit.
        /// </summary>
        private void processListOfChanges<T>(List<T> list, Action<T> process)
        {
            int resetCount = 0;

            list.ForEach(c =>
            {
                var ndx = resetCount++;

                if (resetCount > 30)
                {
                    resetCount = 0;
                    _unitOfWork.Reset();
                }

                process(c);
            });
        }

        /// <summary>
        /// Unknown legacy staff type codes fall back to 1. Code 6 is never produced.
        /// </summary>
        private long convertStaffType(long from)
        {
            switch(from)
            {
                case 100000000: return 1; // Permanent
                case 100000001: return 2; // Contract
                case 100000002: return 3; // Academic
                case 100000003: return 4; // Casual
                case 100000004: return 5; // Other
                case 100000005: return 7; // Non-staff
            }

            // Default back to permanent
            return 1;
        }

        /// <summary>
        /// Codes 1 to 3 pass through unchanged, and any other value becomes 1.
        /// </summary>
        private long convertStaffCalculateBy(long from)
        {
            switch(from)
            {
                case 1: return 1; // Hourly
                case 2: return 2; // Daily
                case 3: return 3; // Monthly
            }

            // Default back to by hourly
            return 1;
        }

        /// <summary>
        /// Uses the subscription owner's email when the organisation has one, and otherwise the
        /// built-in default address. The admin gets the security level with BaseAccessLevel 9, or
        /// the highest level if none matches. If the contact is missing it is created. If it exists
        /// with a different security level, only the level is updated. Changes are saved in both
        /// cases before the username links are refreshed.
        /// </summary>
        private void addSynergyAdmins(long organisationId)
        {
            var salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
            var defaultRate = _unitOfWork.Rates.All(organisationId).Where(r => r.TypeId == 1).FirstOrDefault();

            var securityLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();

            var accountManagerEmail = "developer@vendor.example";

            var org = _unitOfWork.Organisations.GetById(organisationId);

            if (org != null && org.Subscription != null && !string.IsNullOrEmpty(org.Subscription.OwnerEmail))
            {
                accountManagerEmail = org.Subscription.OwnerEmail;
            }

            updateStatus(org.SubscriptionId, "Adding Synergy Admin " + accountManagerEmail + "...");

            var accessLevel = securityLevels.Where(b => b.BaseAccessLevel == 9).FirstOrDefault();

            if (accessLevel == null)
            {
                // Falls back to the highest BaseAccessLevel available. With no security levels at
                // all this is null, and a new contact then gets SecurityLevelId 0.
                accessLevel = securityLevels.OrderByDescending(b => b.BaseAccessLevel).FirstOrDefault();
            }

            var sal = salutations.Where(s => s.Name == "Mr").FirstOrDefault();

            // Only add admin if we don't have this one setup already
            var existing = _unitOfWork.Contacts.GetAllStaff(organisationId).Where(s => s.Email == accountManagerEmail).FirstOrDefault();

            if (existing == null)
            {
                // The new contact gets one StaffCost row spanning the whole Start/End range with
                // zero costs, and one default StaffRate pointing at the first rate of type 1. That
                // rate is null if the organisation has no such rate.
                _unitOfWork.Contacts.Create(organisationId, staff =>
                {
                    staff.IsStaff = true;
                    staff.IsActive = true;
                    staff.LastName = "Admin";
                    staff.FirstName = "Synergy";
                    staff.Email = accountManagerEmail;
                    staff.SecurityLevelId = accessLevel == null ? 0 : accessLevel.Id;
                    staff.ContactTypeId = 10; // Other...
                    staff.Name = string.Format("{0} {1}", staff.FirstName, staff.LastName).Trim();
                    staff.Salutation = sal;
                    staff.DateEmployment = DateTime.Now.AddDays(-3);
                    staff.StaffId = "";

                    staff.StaffCosts = new List<StaffCost>()
                    {
                        new StaffCost()
                        {
                            Start = 19010101,
                            End = 99999999,
                            StaffTypeId = 1, // Permanent
                            ActualCost = 0,
                            TargetProfit = 0,
                            CostPerHour = 0,
                            OverheadRate = 0,
                            OrganisationId = organisationId
                        }
                    };

                    staff.StaffRates = new List<StaffRate>()
                        {
                            new StaffRate()
                            {
                                IsDefault = true,
                                Rate = defaultRate,
                                OrganisationId = organisationId
                            }
                        };
                });
            }
            else if (existing.SecurityLevelId != accessLevel.Id)
            {
                // Both the foreign key and the navigation property are set, so the two cannot
                // disagree when the change is saved.
                _unitOfWork.Contacts.Update(organisationId, existing.Id, update =>
                {
                    update.SecurityLevelId = accessLevel.Id;
                    update.SecurityLevel = accessLevel;
                });
            }

            // The save has to happen before the link updates below, so that they can see a contact
            // created in this call.
            _unitOfWork.SaveChanges();

            // Some times the email item is under the wrong capitalisation so the account links do not work. This will update them to be consistent.
            _unitOfWork.Contacts.UpdateUserNameLinksForEmail(accountManagerEmail);

            // Also if username is populated this will do the same. This is mostly relevent for accounts who have already been connected.
            var user = userIdentityService.GetUserByEmailIncludingNonValid(accountManagerEmail);

            if (user != null)
            {
                // Usernames are linked only when an identity user exists for the email, including
                // users who are not valid.
                _unitOfWork.Contacts.UpdateUserNameLinksForUsername(user.UserName);
            }

        }

        /// <summary>
        /// Works like addSynergyAdmins, with these differences: the email and username come from
        /// the caller, existing staff are found through the Staff repository, an existing contact's
        /// security level is left unchanged, and SaveChanges runs only when a contact was created.
        /// The username link update runs every time, with whatever username was passed in.
        /// </summary>
        private void addDemoAdmin(long organisationId, string email, string username)
        {
            var salutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();
            var defaultRate = _unitOfWork.Rates.All(organisationId).Where(r => r.TypeId == 1).FirstOrDefault();

            var securityLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();

            var accessLevel = securityLevels.Where(b => b.BaseAccessLevel == 9).FirstOrDefault();

            if (accessLevel == null)
            {
                accessLevel = securityLevels.OrderByDescending(b => b.BaseAccessLevel).FirstOrDefault();
            }

            var sal = salutations.Where(s => s.Name == "Mr").FirstOrDefault();

            // Only add admin if we don't have this one setup already
            var existing = _unitOfWork.Staff.All(organisationId).Where(s => s.Email == email).FirstOrDefault();

            if (existing == null)
            {
                _unitOfWork.Contacts.Create(organisationId, staff =>
                {
                    staff.IsStaff = true;
                    staff.IsActive = true;
                    staff.LastName = "Admin";
                    staff.FirstName = "Synergy";
                    staff.Email = email;
                    staff.SecurityLevelId = accessLevel == null ? 0 : accessLevel.Id;
                    staff.ContactTypeId = 10; // Other...
                    staff.Name = string.Format("{0} {1}", staff.FirstName, staff.LastName).Trim();
                    staff.Salutation = sal;
                    staff.DateEmployment = DateTime.Now.AddDays(-3);
                    staff.StaffCosts = new List<StaffCost>()
                    {
                        new StaffCost()
                        {
                            Start = 19010101,
                            End = 99999999,
                            StaffTypeId = 1, // Permanent
                            ActualCost = 0,
                            TargetProfit = 0,
                            CostPerHour = 0,
                            OverheadRate = 0,
                            OrganisationId = organisationId
                        }
                    };

                    staff.StaffRates = new List<StaffRate>()
                        {
                            new StaffRate()
                            {
                                IsDefault = true,
                                Rate = defaultRate,
                                OrganisationId = organisationId
                            }
                        };
                });

                _unitOfWork.SaveChanges();
            }

            // Some times the email item is under the wrong capitalisation so the account links do not work. This will update them to be consistent.
            _unitOfWork.Contacts.UpdateUserNameLinksForEmail(email);

            // Also if username is populated this will do the same. This is mostly relevent for accounts who have already been connected.
            _unitOfWork.Contacts.UpdateUserNameLinksForUsername(username);

        }

        /// <summary>
        /// Returns null instead of throwing when the legacy Id has no entry.
        /// </summary>
        private KeyTranslation GetKeyTranslationFromDictionary(IDictionary<long, KeyTranslation> dictionary, long legacyId)
        {
            return dictionary.ContainsKey(legacyId) ? dictionary[legacyId] : null;
        }

        /// <summary>
        /// The organisationId argument is passed on separately and is not read from the connection.
        /// </summary>
        private MigrationDataValidation getV4Data(AccountConnection connection, long organisationId)
        {
            return _legacyUnitOfWork.EntityCounts(connection, organisationId);
        }
    }
}
