/*
 * Moves legacy accounts into the current system and drives the migration workflow for their
 * subscriptions. The import methods look up a legacy account's connection, point the shared
 * _legacyUnitOfWork at it with SetConnection, read its offices and pass them to
 * _onboardingService. Later legacy calls read from whichever database was set last, so
 * SetConnection must come before Offices or GetLegacyBillingDetails. Migration progress lives in
 * flags on the Subscription (CanMigrate, IsMigrating, IsMigrated, MigrationStatus,
 * MigrationError); each change goes through UpdateById and SaveChanges, often after
 * _unitOfWork.Reset. PrepareFinal builds a MigrationFinal summary, RecalculateFinal refreshes its
 * balance and Final applies it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Configuration;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Data.Abstract.Legacy;
using Bralario.Business.Admin.Abstract;
using Bralario.Infrastructure;
using Bralario.Data.Concrete.Admin.Legacy;
using Bralario.Data.Abstract;
using Office = Bralario.Models.Admin.Legacy.Office;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Imports one legacy account, keeping only the offices the caller marked for import. It
        /// returns the same account object it was given, and it returns normally even when
        /// onboarding reports failure.
        /// </summary>
        public Account ImportAccount(Account account)
        {
            // connect to the server and tell legacy 
            AccountConnection accountConnection = _legacyUnitOfWork.Accounts.GetConnectionString(account.Id);
            // A missing connection stops the import before any legacy data is read.
            if (accountConnection == null)
            {
                throw new Exception("Failed to connect to the legacy database");
            }
            // Every later _legacyUnitOfWork call in this method reads from the database selected
            // here.
            _legacyUnitOfWork.SetConnection(accountConnection);

            // retrieve a list from the offices table, not all these offices are expired.
            List<Office> offices = _legacyUnitOfWork.Offices();
            //// filter and only grab active accounts
            if (account.IsActive == true)
            {
                // Keeps only offices present in both the legacy table and account.Offices with
                // Import set. For example, legacy offices 1, 2 and 3 with only office 2 marked
                // Import yields a one-item list holding office 2.
                List<Office> importOffices = new List<Office>();
                offices.ForEach(delegate (Office office)
                {
                    // The matching request office supplies Slug and Name, so an imported office
                    // carries the caller's values rather than the legacy ones.
                    account.Offices.Where(x => x.Id == office.Id && x.Import == true).IfFirstExistsThen(delegate (Office found)
                    {
                        office.Slug = found.Slug;
                        office.Name = found.Name;
                        importOffices.Add(office);
                    });
                });

                // A false result from onboarding is only traced; the caller is not told.
                if (_onboardingService.AddLegacyAccountOrUpdate(account, importOffices) == false)
                {
                    Trace.TraceInformation(string.Format("Failed import account {0}", account.Name));
                }
                else
                {
                    Trace.TraceInformation(account.Name);
                }
            }
            else
            {
                // Inactive accounts throw here, after the connection has been set and the offices
                // read, so nothing is passed to onboarding.
                throw new Exception("Cannot import an expired synergy 4 license");
            }
            return account;
        }

        /// <summary>
        /// Imports every legacy account whose Slug matches exactly, passing all of its legacy
        /// offices with no Import filtering.
        /// </summary>
        public long ImportAccount(string slug)
        {
            // All legacy accounts are loaded and then filtered in memory by slug.
            foreach (Account account in _legacyUnitOfWork.Accounts.FindAll().ToList().Where(s => s.Slug == slug).ToList())
            {
                AccountConnection accountConnection = _legacyUnitOfWork.Accounts.GetConnectionString(account.Id);
                if (accountConnection == null)
                {
                    throw new Exception("Failed to connect to the legacy database");
                }
                // Switches the shared legacy connection to this account before its offices are
                // read.
                _legacyUnitOfWork.SetConnection(accountConnection);

                // retrieve a list from the offices table, not all these offices are expired.
                List<Office> offices = _legacyUnitOfWork.Offices();
                //// filter and only grab active accounts
                if (account.IsActive == true)
                {
                    if (_onboardingService.AddLegacyAccountOrUpdate(account, offices) == false)
                    {
                        Trace.TraceInformation(string.Format("Failed import account {0}", account.Name));
                    }
                    else
                    {
                        Trace.TraceInformation(account.Name);
                    }
                }
                else
                {
                    // An inactive account throws and ends the loop, so accounts later in the list
                    // are not imported.
                    throw new Exception("Cannot import an expired synergy 4 license");
                }
            }
            // The result is 0 whether or not any account matched or was imported.
            return 0;
        }

        /// <summary>
        /// Builds the summary shown before the final migration step. It draws product, owner email
        /// and expiry from the subscription, billing figures from the legacy database and a staff
        /// count from every organisation. If the subscription is not found, all fields keep their
        /// defaults and Staff is 0.
        /// </summary>
        public MigrationFinal PrepareFinal(long subscriptionId)
        {
            MigrationFinal result = new MigrationFinal();

            Subscription subscription = _unitOfWork.Subscriptions.GetById(subscriptionId);
            if(subscription != null)
            {
                result.ProductId = subscription.ProductTypeId;
                result.Product = subscription.Product;
                result.Email = subscription.OwnerEmail;
                // RemoveEmail marks the owner address to be left out of the staff count here and
                // deleted from staff in Final; EmailToRemove is lower-cased so both comparisons
                // ignore case.
                result.RemoveEmail = subscription.OwnerEmail.Contains("@gartanor.");
                result.EmailToRemove = subscription.OwnerEmail.ToLower();
                result.ExpiresAsInt = subscription.Expiry.DateToInt();
                // The conversion date is today's date in the AUS Eastern Standard Time zone,
                // stored as an int in the same form as the other dates.
                result.ConversionDateAsInt = System.DateTime.UtcNow.AsLocalTime("AUS Eastern Standard Time").Date.DateToInt();
                result.SubscriptionId = subscription.Id;

                // The subscription's LegacyId selects the legacy database that holds its billing
                // details.
                AccountConnection accountConnection = _legacyUnitOfWork.Accounts.GetConnectionString(subscription.LegacyId);
                _legacyUnitOfWork.SetConnection(accountConnection);
                LegacyBillingDetails legacyBillingDetails = _legacyUnitOfWork.GetLegacyBillingDetails();
                // A balance is calculated only for a paid invoice with a non-zero amount and a
                // positive month cycle; otherwise Balance, DailyRate, DaysInCycle and
                // DaysRemaining keep their defaults.
                if (legacyBillingDetails.LastInvoiceIncTax != 0 && legacyBillingDetails.PaidStatus == true && legacyBillingDetails.MonthCycle > 0)
                {
                    result.LicenseExpiresAsInt = legacyBillingDetails.Expires.DateToInt();
                    result.LastInvoiceIncTax = legacyBillingDetails.LastInvoiceIncTax;
                    result.MonthCycle = legacyBillingDetails.MonthCycle;

                    LicenseBalanceCalculator calculator = new LicenseBalanceCalculator();
                    LicenseBalanceCalculator.BillingPeriod billingPeriod = calculator.GetBillingPeriod(result.MonthCycle);
                    // The balance runs from the conversion date to the legacy licence expiry over
                    // the billing period derived from MonthCycle.
                    LicenseBalance calculated = calculator.Calculate(result.LicenseExpiresAsInt.IntToDate(), result.ConversionDateAsInt.IntToDate(), billingPeriod, result.LastInvoiceIncTax);

                    result.Balance = calculated.Balance;
                    result.DailyRate = calculated.DailyRate;
                    result.DaysInCycle = calculated.DaysInCycle;
                    result.DaysRemaining = calculated.DaysRemaining;
                }
            }

            List<string> emails = new List<string>();
            // Collects distinct lower-cased staff emails across all organisations of the
            // subscription, skipping blank emails and, when RemoveEmail is set, the owner address.
            // For example, "A@x" and "a@x" count once.
            subscription?.Organisations.ToList().ForEach(delegate (Organisation o)
            {
                _unitOfWork.Staff.All(o.Id).ToList().ForEach(delegate (Bralario.Models.Contact staff)
                {
                    if (!String.IsNullOrEmpty(staff.Email))
                    {
                        string emailLower = staff.Email.ToLower();
                        if (emails.Contains(emailLower) == false)
                        {
                            if (result.RemoveEmail == false || result.EmailToRemove != emailLower)
                            {
                                emails.Add(emailLower);
                            }
                        }
                    }
                });
            });
            result.Staff = emails.Count;
            // Storage is 5 per counted staff member: 3 distinct emails give Staff 3 and Storage
            // 15.
            result.Storage = result.Staff * 5;
            return result;
        }

        /// <summary>
        /// Refreshes the balance after the caller has edited a MigrationFinal. Unlike PrepareFinal
        /// it does not check PaidStatus, and when the invoice is 0 or the cycle is not positive the
        /// existing balance fields are returned unchanged.
        /// </summary>
        public MigrationFinal RecalculateFinal(MigrationFinal migrationFinal)
        {
            // A zero conversion date is replaced with today's date in the same time zone
            // PrepareFinal uses.
            if(migrationFinal.ConversionDateAsInt == 0)
            {
                migrationFinal.ConversionDateAsInt = System.DateTime.UtcNow.AsLocalTime("AUS Eastern Standard Time").Date.DateToInt();
            }

            if (migrationFinal.LastInvoiceIncTax != 0 && migrationFinal.MonthCycle > 0)
            {
                LicenseBalanceCalculator calculator = new LicenseBalanceCalculator();
                LicenseBalanceCalculator.BillingPeriod billingPeriod = calculator.GetBillingPeriod(migrationFinal.MonthCycle);
                LicenseBalance calculated = calculator.Calculate(migrationFinal.LicenseExpiresAsInt.IntToDate(), migrationFinal.ConversionDateAsInt.IntToDate(), billingPeriod, migrationFinal.LastInvoiceIncTax);

                migrationFinal.Balance = calculated.Balance;
                migrationFinal.DailyRate = calculated.DailyRate;
                migrationFinal.DaysInCycle = calculated.DaysInCycle;
                migrationFinal.DaysRemaining = calculated.DaysRemaining;
            }

            return migrationFinal;
        }

        /// <summary>
        /// Completes a migration by applying a MigrationFinal to the subscription, detaching its
        /// active organisations from legacy offices, optionally removing the owner's staff records,
        /// switching off the legacy licence in the live environment and refreshing user name links.
        /// </summary>
        public void Final(MigrationFinal migrationFinal)
        {
            List<long> organisationUpdated = new List<long>();

            // legacyId is captured inside the update delegate before LegacyId is cleared, because
            // the legacy licence switch-off below still needs it.
            long legacyId = 0;
            Subscription subscription = _unitOfWork.Subscriptions.UpdateById(migrationFinal.SubscriptionId, delegate (Subscription u)
            {
                legacyId = u.LegacyId;

                // migrated now, remove the link to legacy
                u.LegacyId = 0;
                u.IsMigrated = true;
                u.CanMigrate = false;
                u.IsMigrating = false;
                u.MigrationStatus = "Final";

                // update license
                u.ProductTypeId = migrationFinal.ProductId;
                u.Staff = migrationFinal.Staff;
                u.Expiry = migrationFinal.ExpiresAsInt.IntToDate();
                u.FreeStorageGB = migrationFinal.Storage;
                u.StorageSpace = migrationFinal.Storage;

                // Trigger Has agreed TAndC
                u.OwnerRequiresTAndCAcceptance = true;

                // update email
                u.OwnerEmail = migrationFinal.Email;

                // update remaining balance
                u.CreditRemaining = migrationFinal.Balance;

            });
            _unitOfWork.SaveChanges();

            // Only active organisations are detached from legacy; their ids are recorded so user
            // name links can be updated after all changes are saved.
            subscription.Organisations.Where(o => o.IsActive == true).ToList().ForEach(delegate (Organisation o)
            {
                _unitOfWork.Organisations.UpdateById(o.Id, delegate (Organisation organisation)
                {
                    organisation.LegacyOfficeId = 0;
                    organisation.LegacyMultiOfficeIds = string.Empty;
                    // The id is added only if UpdateById actually runs this delegate.
                    organisationUpdated.Add(organisation.Id);
                });
                _unitOfWork.SaveChanges();

                // following email should be removed
                if(migrationFinal.RemoveEmail == true)
                {
                    // Removes each staff record whose email matches EmailToRemove, ignoring case.
                    // The contact is first terminated with DateTermination set to DateEmployment
                    // and saved, then the staff row is deleted.
                    _unitOfWork.Staff.All(o.Id).ToList().ForEach(delegate (Bralario.Models.Contact staff)
                    {
                        if (!String.IsNullOrEmpty(staff.Email) && staff.Email.ToLower() == migrationFinal.EmailToRemove)
                        {
                            try
                            {

                                // here is to delete staff record marked as the owner email
                                _unitOfWork.Reset();
                                _unitOfWork.Contacts.Update(staff.OrganisationId, staff.Id, delegate (Bralario.Models.Contact contact)
                                {
                                    contact.DateTermination = contact.DateEmployment;
                                });
                                _unitOfWork.SaveChanges();
                                _unitOfWork.Staff.Delete(staff.OrganisationId, staff.Id);
                                _unitOfWork.SaveChanges();
                            }
                            catch(Exception ex)
                            {
                                // A failure for one staff record is logged and the loop moves on
                                // to the next record.
                                TraceLogger.LogException(ex);
                            }
                        }
                    });
                }
            });


            // at this point, the on-hold license in legacy should be set to "Switch off" since migration is done. 
            // The offboarding in legacy should set the on-hold license back to turn on when the account is offboard. 
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "live")
            {
                AccountConnection accountConnection = _legacyUnitOfWork.Accounts.GetConnectionString(legacyId);
                // Points the shared legacy connection at the database captured in legacyId.
                _legacyUnitOfWork.SetConnection(accountConnection);
                LegacyBillingDetails legacyBillingDetails = _legacyUnitOfWork.GetLegacyBillingDetails();
                _legacyUnitOfWork.SwitchOffLicenseInVersion4(legacyBillingDetails);
            }

            // reset all updated tables
            _unitOfWork.Reset();

            // in organisation level update
            organisationUpdated.ForEach(delegate (long o)
            {
                // Runs after every organisation and staff change has been saved and the unit of
                // work reset.
                _unitOfWork.Contacts.UpdateUserNameLinksForOrganisation(o);
            });
        }

        /// <summary>
        /// Imports the legacy account with the given slug, records email as its AccountManager1,
        /// then starts migration for its first organisation if a matching subscription exists. Any
        /// exception, for one account or for the whole import, is caught and ignored, so the caller
        /// gets no error.
        /// </summary>
        public void ImportAccount(string slug, string email)
        {
            try
            {
                List<Account> accounts = _legacyUnitOfWork.Accounts.FindAll().ToList();

                // test only account with a connection, the content manager functioning as account manager.
                string[] debugSlugs = new string[] { slug };
                accounts = accounts.Where(s => debugSlugs.Contains(s.Slug)).ToList();

                // run import
                foreach (Account account in accounts)
                {
                    try
                    {
                        AccountConnection accountConnection = _legacyUnitOfWork.Accounts.GetConnectionString(account.Id);
                        if (accountConnection == null)
                        {
                            throw new Exception("Failed to connect to the legacy database");
                        }
                        _legacyUnitOfWork.SetConnection(accountConnection);

                        // retrieve a list from the offices table, not all these offices are expired.
                        List<Office> offices = _legacyUnitOfWork.Offices();

                        // The account manager is set before onboarding, so the value is included
                        // in what onboarding stores.
                        account.AccountManager1 = email;

                        //// filter and only grab active accounts
                        if (account.IsActive == true)
                        {
                            if (_onboardingService.AddLegacyAccountOrUpdate(account, offices) == false)
                            {
                                Trace.TraceInformation(string.Format("Failed import account {0}", account.Name));
                            }
                            else
                            {
                                Trace.TraceInformation(account.Name);
                            }
                        }
                        else
                        {
                            // Inactive accounts are not added. An existing record is updated with
                            // false and yesterday's UTC date instead.
                            if (_onboardingService.UpdateLegacyAccountIfExist(account.Slug, false, DateTime.UtcNow.AddDays(-1), offices) == false)
                            {
                                Trace.TraceInformation(string.Format("Failed udpate account {0}", account.Name));
                            }
                            else
                            {
                                Trace.TraceInformation(account.Name);
                            }
                        }

                        // The subscription is found by the legacy account id, so migration starts
                        // only when onboarding has produced one.
                        Subscription subscription = _unitOfWork.Subscriptions.GetByLegacyId(account.Id);
                        if (subscription != null)
                        {
                            Organisation organisation = subscription.Organisations.FirstOrDefault();
                            if (organisation != null)
                                TriggerMigration(subscription.Id, organisation.Id);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns Id and Name for the listed office ids, read from whichever legacy database was
        /// last set with SetConnection. Ids that are not in the table are left out.
        /// </summary>
        public List<Office> GetOffices(string officeIds)
        {
            List<long> officeList = officeIds.ConvertToListOfLong();

            return _legacyUnitOfWork.Offices().Where(o => officeList.Contains(o.Id)).Select(o => new Office()
            {
                Id = o.Id,
                Name = o.Name
            }).ToList();
        }
        
        /// <summary>
        /// Starts a migration only when the subscription has CanMigrate set and IsMigrating clear.
        /// It then marks the subscription as migrating for this organisation, saves, and processes
        /// the first section.
        /// </summary>
        public void TriggerMigration(long subscriptionId, long organisationId, string section = "")
        {
            bool trigger = false;
            Subscription subscription = _unitOfWork.Subscriptions.UpdateById(subscriptionId, delegate (Subscription u)
            {
                if (u.CanMigrate == true && u.IsMigrating == false)
                {
                    u.IsMigrating = true;
                    u.MigrationError = "";
                    u.MigrationStatus = "Initialising...";
                    u.MigratingOrganisationId = organisationId;
                    // The flag is set inside the delegate so the section runs only when the guard
                    // passed and the flags were changed.
                    trigger = true;
                }
            });
            // Saving before processing means IsMigrating is already stored, so a second call finds
            // the guard closed.
            _unitOfWork.SaveChanges();

            if(trigger == true)
            {
                // An empty section starts at "config-next".
                ProcesssNextSection(subscriptionId, organisationId, string.IsNullOrEmpty(section) ? "config-next" : section);
            }
        }

        /// <summary>
        /// Rejects migration when the first organisation has more than one legacy multi-office id
        /// and the product type is not 550. For example, two office ids with product 550 are
        /// approved, and two ids with any other product are not.
        /// </summary>
        public bool PreCheckMigration(long subscriptionId)
        {
            long productId = 0;
            bool isApproved = false;
            string multiOfficeIds = string.Empty;
            Subscription subscription = _unitOfWork.Subscriptions.GetById(subscriptionId);
            if (subscription != null)
            {
                productId = subscription.ProductTypeId;
                Organisation organisation = subscription.Organisations.FirstOrDefault();
                if (organisation != null)
                {
                    multiOfficeIds = organisation.LegacyMultiOfficeIds;
                }
            }
            
            if (multiOfficeIds.ConvertToListOfLong().Count > 1 && productId != 550)
            {
                isApproved = false;
            }
            else
            {
                isApproved = true;
            }

            return isApproved;
        }

        /// <summary>
        /// Migrates one organisation of a subscription and updates its flags. hadException reports
        /// whether Migrate threw.
        /// </summary>
        public void MigrateSubscription(long subscriptionId, long organisationId, string section, out bool hadException)
        {
            // A local variable is used because an anonymous method cannot use an out parameter;
            // its value is copied to hadException after the loop.
            bool retHadException = false;
            // hadException is set up front so the method also returns a value when the
            // subscription is not found.
            hadException = false;

            Subscription subscription = _unitOfWork.Subscriptions.GetById(subscriptionId);
            if (subscription != null)
            {
                // First switch off the LISM tables. This needs to occur before retrieving significant information contained within those tables (for and example, the staff list)
                _unitOfWork.LegacyImportSwitchOffAccessRestrictions();
                _unitOfWork.Reset();

                _unitOfWork.Subscriptions.UpdateById(subscriptionId, delegate (Subscription u)
                {
                    // CanMigrate is cleared before the work starts, so the status shows the
                    // migration as in progress.
                    u.CanMigrate = false;
                    u.MigrationStatus = "Starting...";
                });
                _unitOfWork.SaveChanges();

                bool ok = true;
                subscription.Organisations.ToList().ForEach(delegate (Organisation o)
                {
                    // Only the organisation with the requested id is migrated; the others are
                    // skipped.
                    if (o.Id == organisationId)
                    {
                        try
                        {
                            ok = Migrate(subscription.Id, o.Id, subscription.LegacyId, o.LegacyMultiOfficeIds, section);
                        }
                        catch (Exception e)
                        {
                            TraceLogger.LogException(e);
                            retHadException = true;
                            ok = false;
                            // The unit of work is reset before the error is recorded, so the
                            // failed work's state does not reach this save.
                            _unitOfWork.Reset();
                            _unitOfWork.Subscriptions.UpdateById(subscriptionId, delegate (Subscription u)
                            {
                                u.MigrationError = e.GetAllExceptionMessages();
                                u.IsMigrating = false;
                                // After a failure CanMigrate is set back on so the migration can
                                // be started again.
                                u.CanMigrate = true;
                            });
                            _unitOfWork.SaveChanges();
                        }

                        try
                        {
                            // Demo setup runs even after a failed migration, and its own errors
                            // are ignored.
                            setupDemoEnvironment(subscription.Id, o.Id);
                        }
                        catch { }
                    }
                });

                hadException = retHadException;

                // need to complete at this point, this is the all completed status
                if (ok == true)
                {
                    _unitOfWork.Reset();
                    _unitOfWork.Subscriptions.UpdateById(subscriptionId, delegate (Subscription u)
                    {
                        // Completion is written to MigrationError, not MigrationStatus, and
                        // IsMigrated is set to false here; Final sets it to true.
                        u.MigrationError = "Completed";
                        u.IsMigrating = false;
                        u.CanMigrate = true;
                        u.IsMigrated = false;
                    });
                    _unitOfWork.SaveChanges();
                }
            }
        }

        /// <summary>
        /// Puts the subscription back to a state that can migrate again and clears any error,
        /// without undoing data already migrated.
        /// </summary>
        public void ResetMigration(long subscriptionId)
        {
            _unitOfWork.Reset();
            _unitOfWork.Subscriptions.UpdateById(subscriptionId, delegate (Subscription u)
            {
                u.MigrationStatus = "Reset";
                u.MigrationError = "";
                u.IsMigrating = false;
                u.CanMigrate = true;
                u.IsMigrated = false;
            });
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Runs Migrate for every organisation of each subscription returned by FindToMigrate,
        /// starting with an empty section name. Migrate's result is not checked: a normal return
        /// always records the incomplete-end message and makes the subscription migratable again.
        /// </summary>
        public void MigrateAccounts()
        {
            _unitOfWork.Subscriptions.FindToMigrate().ToList().ForEach(delegate (Bralario.Models.Subscription s)
            {
                s.Organisations.ToList().ForEach(delegate (Bralario.Models.Organisation o)
                {
                    _unitOfWork.Reset();
                    _unitOfWork.Subscriptions.UpdateById(s.Id, delegate (Subscription u)
                    {
                        u.CanMigrate = false;
                        u.MigrationStatus = "Starting...";
                    });
                    _unitOfWork.SaveChanges();
                    try
                    {
                        Migrate(s.Id, o.Id, s.LegacyId, o.LegacyMultiOfficeIds, ""); 
                        _unitOfWork.Reset();
                        _unitOfWork.Subscriptions.UpdateById(s.Id, delegate (Subscription u)
                        {
                            u.MigrationError = "Reached the end of the incomplete migration";
                            u.IsMigrating = false;
                            u.CanMigrate = true;
                        });
                        _unitOfWork.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // On an exception the error is recorded and IsMigrating cleared, but
                        // CanMigrate keeps the false value set before the attempt.
                        _unitOfWork.Reset();
                        _unitOfWork.Subscriptions.UpdateById(s.Id, delegate (Subscription u)
                        {
                            u.MigrationError = ex.GetAllExceptionMessages();
                            u.IsMigrating = false; 
                        });
                        _unitOfWork.SaveChanges();
                    };
                });
            });
        }
    }
}
