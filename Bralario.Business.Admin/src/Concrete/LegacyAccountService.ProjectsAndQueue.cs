/*
 * Copies legacy projects into the current data model, applies their archived state, and drives
 * account import and the queue of migration sections. Project migration resolves each legacy
 * foreign id through key-translation tables (employees, project status, office, currencies) and
 * records every new project id under the "projects" table. archiveProjects reads those same
 * records, so it only finds projects that migrateProjects has already created. ImportAccounts and
 * GetAccountByVersion4Slug each point the legacy unit of work at one account's connection before
 * reading its offices. ProcessQueue pops one migration message at a time and pushes retryable
 * failures back through ProcesssNextSection with a higher retry count.
 */
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Abstract.Shared;
using Bralario.Data.Concrete;
using Bralario.Data.Concrete.Jobs;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Admin;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        protected Dictionary<string, string> _fakedEmails = new Dictionary<string, string>();

        /// <summary>
        /// Creates one current project per legacy project that migrateMissingRows hands to the row
        /// lambda. Lookup lists are loaded once up front and shared across rows. A missing office,
        /// manager, currency, status or exchange-rate type throws, so that row gets no project.
        /// </summary>
        private void migrateProjects(AccountConnection connection, long organisationId)
        {
            var legacyProjects = _legacyUnitOfWork.Projects.FindAll(connection);
            // Maps legacy employee ids to new contact ids; used below to resolve the project
            // manager.
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var statusKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectstatus", organisationId).ToList();
            var projectStatus = _unitOfWork.ProjectStatus.GetAll(new ProjectStatusCriteria { OrganisationId = organisationId }).ToList();
            var defaultProjectNumber = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Project");
            // Fallback country for projects whose legacy country is null or empty.
            var defaultCountry = _unitOfWork.Organisations.GetById(organisationId).Address.Country;

            var officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();
            var currencyKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("currencies", organisationId).ToList();
            // Consulted only when a project's legacy currency id has no key translation, matching
            // by currency code instead.
            var organisationCurrencies = _unitOfWork.Currency.GetAll(organisationId);

            // Stays empty unless the parameter callback runs and sets it; used to build the second
            // prefix to try when matching numbering rules.
            string defaultDividerForProjectNumbers = string.Empty;
            connection.SynergyParameter(
                "SYNERGY_SETTING_PROJECT_DIVIDER",
                row => defaultDividerForProjectNumbers = row.StringValue("dValue"));

            this.migrateMissingRows(
                legacyProjects,
                connection,
                "projects",
                (item, key) =>
                {
                    // Starts from the organisation's default currency; one of the branches below
                    // then replaces it with the translated or code-matched currency.
                    long projectCurrencyId = _unitOfWork.Currency.Default(organisationId).Id;

                    // Takes the organisation's default project type, so at least one project type
                    // must be flagged as default for this line to yield an id.
                    long projectTypeId = _unitOfWork.ProjectTypes.GetAll(organisationId).Where(p => p.IsDefault).FirstOrDefault().Id;

                    var currencyKey = currencyKeys.Where(k => k.LegacyId == item.CurrencyId).FirstOrDefault();
                    if (currencyKey == null)
                    {
                        // The code match ignores case, so a legacy code "usd" matches an
                        // organisation currency "USD".
                        var currency = organisationCurrencies.Where(a => a.Code.ToLowerInvariant() == item.CurrencyCode.ToLowerInvariant()).FirstOrDefault();
                        if (currency == null)
                        {
                            throw new Exception("Failed to lookup currency code " + item.CurrencyCode);
                        }
                        projectCurrencyId = currency.Id;
                    }
                    else
                    {
                        projectCurrencyId = currencyKey.KeylongValue;
                    }
                    
                    var officeKey = officeKeys.Where(k => k.LegacyId == item.OfficeId).FirstOrDefault();
                    if (officeKey == null)
                    {                        
                        throw new Exception(
                            string.Format("Failed to lookup project office {0}", item.OfficeId));
                    }

                    // IsLegacy marks the project as migrated; every other field is filled in below
                    // before Create.
                    var project = new Bralario.Models.Project
                    {
                        OrganisationId = organisationId,
                        ProjectTypeId = projectTypeId,
                        IsLegacy = true
                    };

                    // Rule lookup order: exact legacy prefix, then the prefix passed through
                    // Suffix with the divider, then a new rule. The rule list is queried again for
                    // each row, so a rule created for one row is found by later rows with the same
                    // prefix.
                    var numbering = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Project").Where(p => p.Prefix == item.Prefix).FirstOrDefault();
                    if (numbering == null)
                    {
                        numbering = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Project").Where(p => p.Prefix == item.Prefix.Suffix(defaultDividerForProjectNumbers, true)).FirstOrDefault();
                        if (numbering == null)
                        {
                            // The new rule copies the default rule's format, or "0" when no
                            // default exists, and starts counting from 1.
                            var numberingRule = new Numbering
                            {
                                IsActive = true,
                                IsDefault = false,
                                Format = defaultProjectNumber == null ? "0" : defaultProjectNumber.Format,
                                Prefix = item.Prefix,
                                StartFrom = 1,
                                OrganisationId = organisationId,
                                NumberingType = "Project"
                            };
                            numbering = _unitOfWork.Numberings.CreateNumberRule(organisationId, numberingRule);
                            // Saved at once so the rule has an id for project.NumberingId and is
                            // visible to the next row's lookup.
                            _unitOfWork.SaveChanges();
                        }
                    }


                    project.NumberingId = numbering.Id;
                    // The prefix comes from the matched rule, which can differ from the legacy
                    // prefix when the second, Suffix-based match was the one that succeeded.
                    project.Prefix = numbering.Prefix;
                    project.PrefixNumber = item.Number;
                    project.Number = item.ProjectNumber;
                    project.OfficeId = officeKey.KeylongValue;

                    // The manager is required. An unknown legacy manager id throws rather than
                    // leaving the project without a manager.
                    var managerKey = staffKeys.Where(s => s.LegacyId == item.ManagerID).FirstOrDefault();
                    if (managerKey == null)
                    {                        
                        throw new Exception(
                            string.Format("Failed to lookup project manager {0}", item.ManagerID));
                    }
                    project.ManagerContactId = managerKey.KeylongValue;
                    project.EnablePhases = item.UsePhases;

                    // A translated legacy status wins. With no translation, the organisation's
                    // default status for a status type chosen from the legacy StatusTypeID is used
                    // instead.
                    var statusKey = statusKeys.Where(b => b.LegacyId == item.StatusID).FirstOrDefault();
                    if (statusKey != null)
                    {
                        var projectStatusModel = _unitOfWork.ProjectStatus.GetById(organisationId, statusKey.KeylongValue);
                        if (projectStatusModel == null)
                        {
                            throw new Exception(
                                string.Format("Status not found {0}", item.StatusID));
                        }
                        project.StatusId = projectStatusModel.Id;
                        project.StatusTypeId = projectStatusModel.StatusTypeId;
                    }
                    else
                    {
                        // Trace of the branches: legacy type 60 takes the default status of type
                        // 40, 50 stays 50, 40 takes type 60, and any other value, say 30, takes
                        // the default of that same type. A missing default throws in every branch.
                        if (item.StatusTypeID == 60)
                        {
                            var defaultProjectStatus = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(s => s.StatusTypeId == 40 && s.IsDefault).FirstOrDefault();
                            if (defaultProjectStatus == null)
                            {                                
                                throw new Exception(
                                    string.Format("Status not found {0}", item.StatusTypeID));
                            }
                            project.StatusId = defaultProjectStatus.Id;
                            project.StatusTypeId = defaultProjectStatus.StatusTypeId;
                        }
                        else if (item.StatusTypeID == 50)
                        {
                            var defaultProjectStatus = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(s => s.StatusTypeId == 50 && s.IsDefault).FirstOrDefault();
                            if (defaultProjectStatus == null)
                            {                                
                                throw new Exception(
                                    string.Format("Status not found {0}", item.StatusTypeID));
                            }
                            project.StatusId = defaultProjectStatus.Id;
                            project.StatusTypeId = defaultProjectStatus.StatusTypeId;
                        }
                        else if (item.StatusTypeID == 40)
                        {
                            var defaultProjectStatus = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(s => s.StatusTypeId == 60 && s.IsDefault).FirstOrDefault();
                            if (defaultProjectStatus == null)
                            {                                
                                throw new Exception(
                                    string.Format("Status not found {0}", item.StatusTypeID));
                            }
                            project.StatusId = defaultProjectStatus.Id;
                            project.StatusTypeId = defaultProjectStatus.StatusTypeId;
                        }
                        else
                        {
                            var defaultProjectStatus = _unitOfWork.ProjectStatus.GetAll(organisationId, false).Where(s => s.StatusTypeId == item.StatusTypeID && s.IsDefault).FirstOrDefault();
                            if (defaultProjectStatus == null)
                            {                                
                                throw new Exception(
                                    string.Format("Status not found {0}", item.StatusTypeID));
                            }
                            project.StatusId = defaultProjectStatus.Id;
                            project.StatusTypeId = defaultProjectStatus.StatusTypeId;
                        }
                    }

                    project.Name = item.Reference;
                    project.ReferenceName = item.Title;
                    project.Scope = item.Scope;
                    project.ClientRefNumber = item.ClientNumber;
                    // Migrated projects are never marked as office projects here.
                    project.IsOfficeProject = false;
                    project.Address = new Address
                    {
                        Address1 = item.AddressLine1,
                        Address2 = item.AddressLine2,
                        Town = item.City,
                        State = item.State,
                        ZipCode = item.Postcode,
                        Country = string.IsNullOrEmpty(item.Country) ? defaultCountry : item.Country
                    };

                    project.ConstructionFee = item.ConstructionCost;
                    // Stored as a whole-number percentage: a legacy fraction of 0.15 becomes 15.
                    project.ConstructionPercent = (item.ConstructionCostPercent * 100);
                    project.ConstructionTotalValue = item.ConstructionCostTotal;
                    project.ConstructionTotalVariations = item.ConstructionCostVariations;
                    project.CurrencyId = projectCurrencyId;
                    // A zero legacy rate is stored as 1, so a project with no rate converts
                    // amounts unchanged.
                    project.ExchangeRate = item.CurrencyExchangeRate == decimal.Zero ? decimal.One : item.CurrencyExchangeRate;

                    // Only contract values 1 (fixed) and 2 (current) are accepted; any other value
                    // throws for this row.
                    switch (item.CurrencyContract)
                    {
                        case 1:
                            project.ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Fixed;
                            break;
                        case 2:
                            project.ExchangeRateType = (int)WellKnownConstants.ExchangeRateType.Current;
                            break;
                        default:
                            throw new Exception(
                                string.Format("Currency contract (Exchange rate type) not found {0}", item.CurrencyContract));
                    }

                    // Audit values are copied from the legacy row; the suppression set next keeps
                    // the saves below from overwriting them.
                    project.CreatedDate = item.CreatedUTC;
                    project.CreatedBy = item.CreatedBy;
                    project.UpdatedDate = item.UpdatedUTC;
                    project.UpdatedBy = item.UpdatedBy;

                    // Migrate records without updating audit fields (created / updated who and when)
                    _unitOfWork.SuppressTimestampUpdate = true;

                    // Create returns the stored project, and its ProjectContacts may already
                    // contain the manager contact.
                    project = _unitOfWork.Projects.Create(project);

                    // add manager to project contacts
                    if (project.ProjectContacts != null && project.ProjectContacts.Any())
                    {
                        // The manager contact is set aside and the collection is cleared before
                        // saving. The manager is then added through the migration-specific call,
                        // using the project id the save produced.
                        var projectManager = project.ProjectContacts.FirstOrDefault(pc => pc.IsManager);
                        if (projectManager != null)
                        {
                            project.ProjectContacts = null; // workaround an EF bug
                            _unitOfWork.SaveChanges();
                            _unitOfWork.ProjectContacts.CreateForMigration(organisationId, project.Id, projectManager);
                        }
                    }

                    _unitOfWork.SaveChanges();
                    // Phases are switched on again through an update after the project exists, and
                    // saved with timestamps still suppressed.
                    if (item.UsePhases == true)
                    {
                        _unitOfWork.Projects.Update(project.OrganisationId, project.Id,
                            e => { e.EnablePhases = true; });
                        _unitOfWork.SaveChanges();
                    }

                    // Switched back off only after the row's last save, so later saves stamp audit
                    // fields as usual.
                    _unitOfWork.SuppressTimestampUpdate = false;

                    // Recording the new id against the legacy key is what lets archiveProjects
                    // find this project later.
                    key.KeylongValue = project.Id;
                    return key;
                },
                () =>
                {
                    //this lambda function is just for when we migrate one individual account
                    //we need to refresh these things otherwise the migration will fail
                    projectStatus = _unitOfWork.ProjectStatus.GetAll(new ProjectStatusCriteria { OrganisationId = organisationId }).ToList();
                    defaultProjectNumber = _unitOfWork.Numberings.GetDefaultRule(organisationId, "Project");
                    defaultCountry = _unitOfWork.Organisations.GetById(organisationId).Address.Country;
                },
                true,
                true);

            _unitOfWork.Projects.GetOffice(organisationId);
            _unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Applies the active flag and archive location of inactive legacy projects to projects
        /// that were already migrated.
        /// </summary>
        private void archiveProjects(AccountConnection connection, long organisationId)
        {
            var legacyProjects = _legacyUnitOfWork.Projects.FindAll(connection)
                .Where(p => p.Active == false).ToList();
            // Translations recorded by migrateProjects; a legacy project missing from them throws
            // below.
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId)
                .ToList();

            this.migrateRows(
                legacyProjects,
                connection,
                "project archive",
                archivedProject =>
                {
                    var projectKey = projectKeys.Where(s => s.LegacyId == archivedProject.Id).FirstOrDefault();
                    if (projectKey == null)
                    {
                        throw new Exception(
                            "Failed to find project to archive " + archivedProject.ProjectNumber);
                    }

                    // Set inside the update callback so the save happens only when the active flag
                    // actually changed. Running the archive a second time therefore writes
                    // nothing.
                    bool updated = false;
                    _unitOfWork.Projects.Update(organisationId, projectKey.KeylongValue,
                        project =>
                        {
                            if (project.IsActive != archivedProject.Active)
                            {
                                project.IsActive = archivedProject.Active;
                                project.ArchiveLocation = archivedProject.ArchiveLocation;
                                updated = true;
                            }
                        });

                    if (updated)
                    {
                        // Suppressed around this save so archiving does not change the migrated
                        // project's updated-by and updated-at values.
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.SaveChanges();
                        _unitOfWork.SuppressTimestampUpdate = false;
                    }
                },
                null,
                false,
                30);
        }

        public LegacyAccountService(ILegacyUnitOfWork legacyUnitOfWork, IDatabaseUnitOfWork unitOfWork, ITableUnitOfWork tableUnitOfWork,
            IOnBoardingService onboardingService, IPracticeBlobContext context, IDemonstrationRepository demonstrationRepository,
            IUserIdentityService userIdentityService, IMigrationQueueRepository migrationQueue,
            IDocumentTemplateMigrator documentTemplateMigrator,
            IUpgradeRateGroupsForV4OrganisationsService upgradeRateGroupService,
            ITransmittalQueueRepository txQueueRepository,
            ICreateAutomaticBudgetsService createAutomaticBudgetsService,
            ISubscriptionsService subscriptionsService)
        {
            _legacyUnitOfWork = legacyUnitOfWork;
            _tableUnitOfWork = tableUnitOfWork;
            _onboardingService = onboardingService;
            _unitOfWork = unitOfWork;
            // Uses the legacy connection timeout for every command this service runs on the
            // current database.
            _unitOfWork.Database.CommandTimeout = AccountConnection.CONNECTION_TIMEOUT_SECONDS;
            this.context = context;
            this.demonstrationRepository = demonstrationRepository;
            this.userIdentityService = userIdentityService;
            // Called once at construction, so every later query this service makes through the
            // unit of work runs with access restrictions switched off.
            _unitOfWork.LegacyImportSwitchOffAccessRestrictions();
            this.migrationQueue = migrationQueue;
            this.documentTemplateMigrator = documentTemplateMigrator;
            this.upgradeRateGroupService = upgradeRateGroupService;
            _txQueueRepository = txQueueRepository;
            this._createAutomaticBudgetsService = createAutomaticBudgetsService;
            _subscriptionsService = subscriptionsService;
        }

        /// <summary>
        /// <para>Reads the V4 database and then imports as accounts / organisations with the same ID.</para>
        /// <para>Checks for any new offices and inserts them.</para>
        /// </summary>
        public void ImportAccounts()
        {
            try
            {
                // Listing accounts sits inside the outer try, so a failure there ends the import
                // quietly.
                var accounts = _legacyUnitOfWork.Accounts.FindAll().ToList();
                // When this list is not empty, only accounts whose slug is in it are imported;
                // every other account is skipped.
                var debugSlugs = new string[0];
                accounts = accounts.Where(s => debugSlugs.Length == 0 || debugSlugs.Contains(s.Slug)).ToList();

                foreach (var account in accounts)
                {
                    // Errors for one account are caught and dropped, so the loop moves on to the
                    // next account.
                    try
                    {
                        var connection = _legacyUnitOfWork.Accounts.GetConnectionString(account.Id);
                        if (connection == null)
                            throw new Exception("Failed to connect to the legacy database");

                        // Must run before Offices(), which reads from the connection set here.
                        _legacyUnitOfWork.SetConnection(connection);
                        var offices = _legacyUnitOfWork.Offices();

                        // Active accounts are added or updated. Inactive ones are only updated if
                        // they already exist, passing false and a date one day before now.
                        if (account.IsActive)
                        {
                            if (!_onboardingService.AddLegacyAccountOrUpdate(account, offices))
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
                            if (!_onboardingService.UpdateLegacyAccountIfExist(account.Slug, false, DateTime.UtcNow.AddDays(-1), offices))
                            {
                                Trace.TraceInformation(string.Format("Failed udpate account {0}", account.Name));
                            }
                            else
                            {
                                Trace.TraceInformation(account.Name);
                            }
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
        /// Must only be used for migrating database.  This will return the account 5.0 slug betwen account 4.0.
        /// So 'slug1' account 4.0 might return 'slug1particular' (gartanor will now be renamed to be more specific to office particular)
        /// </summary>
        /// <param name="slug">account 4.0 organisation slug</param>
        /// <returns></returns>
        public Bralario.Models.Legacy.Account GetAccountByVersion4Slug(string slug)
        {
            // Returns null when no legacy account has this slug. Otherwise returns the account
            // with its manager email and office list replaced.
            var legacyAccounts = _legacyUnitOfWork.Accounts.FindAll().ToList();

            var version4Account = legacyAccounts.Where(s => s.Slug == slug).FirstOrDefault();
            if (version4Account != null)
            {
                // Defaults to the signed-in user's email. The primary claim email replaces it only
                // when the user has a number of emails other than one.
                version4Account.AccountManager1 = _unitOfWork.CurrentUser.UserEmail;

                var accountManagerEmails = this.userIdentityService.GetEmailsByUserName(_unitOfWork.CurrentUser.UserName);
                //Account version 4.0 only has one account manager
                //version 5.0 will have multiple account managers so take the primary one for now
                if (accountManagerEmails != null && accountManagerEmails.Count() != 1)
                {
                    // With no emails, or none flagged primary, the default set above is kept.
                    var accountManagerPrimary = accountManagerEmails.FirstOrDefault(l => l.IsPrimary);
                    if (accountManagerPrimary != null)
                    {
                        version4Account.AccountManager1 = accountManagerPrimary.ClaimEmail;
                    }
                }


                Models.Legacy.AccountConnection connection = _legacyUnitOfWork.Accounts.GetConnectionString(version4Account.Id);
                if (connection == null)
                    throw new Exception("Failed to connect to the legacy database");

                // Offices() reads from this account's connection, so the connection must be set
                // first.
                _legacyUnitOfWork.SetConnection(connection);
                version4Account.Offices = _legacyUnitOfWork.Offices()
                    .Select(o =>
                        {
                            var office = new Bralario.Models.Admin.Legacy.Office { Id = o.Id };
                            // For gartanor each office becomes its own practice, named after the
                            // office alone with the office name appended to the slug. Here o.Name
                            // is used without a null check, unlike the line above.
                            if (version4Account.Slug == "gartanor")
                            {
                                //the gartanor account needs a better NAME and slug
                                //based upon the particular offices.
                                office.Name = o.Name ?? "";
                                // The office name is appended to the account slug before
                                // normalising, so each office gets its own slug.
                                office.Slug = version4Account.Slug + o.Name.GenerateSlug();
                            }
                            else if (office.Id == 0)
                            {
                                //no offices exist therefore no need to change slug or name
                                office.Name = version4Account.Name;
                                // An office id of 0 keeps the account's own name and slug
                                // unchanged.
                                office.Slug = version4Account.Slug;
                            }
                            else
                            {
                                //its a normal account with offices
                                office.Name = version4Account.Name + " " + o.Name;
                                office.Slug = version4Account.Slug + o.Name.GenerateSlug();
                            }

                            //6.0 new restraints on Practice name / Slug.  Cut down to fit these new constraints
                            office.Slug = office.Slug.GenerateSlug().Replace(" ", "").Replace("-", "");
                            // After spaces and hyphens are stripped, a slug longer than 50
                            // characters keeps only its first 50; a 62-character slug becomes 50.
                            if (office.Slug.Length > 50)
                                office.Slug = office.Slug.Substring(0, 50);
                            return office;
                        })
                        .ToList();
            }
            return version4Account;
        }

        private System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        public void ProcessQueue()
        {
            // A null result means nothing is queued, and the call does nothing.
            var monitor = this.migrationQueue.Pop();
            if (monitor != null)
            {
                bool isRetryableError;
                // Sets isRetryableError when a failure is worth another attempt. Successes and
                // non-retryable failures are not requeued here.
                this.MigrateSubscription(monitor.SubscriptionId, monitor.OrganisationId, monitor.Section, out isRetryableError);
                //push back on to queue if migration fails as it could be an inivisible error such as a can't connect
                if (isRetryableError && monitor.RetryCount < LegacyAccountService.MAX_RETRIES)
                {
                    if (monitor.Section != null)
                        TraceLogger.LogTrace("Requeuing migration section: " + monitor.Section);
                    // Requeues the same section with the count one higher. A message first pushed
                    // with count 0 can come back until its count reaches MAX_RETRIES.
                    ProcesssNextSection(monitor.SubscriptionId, monitor.OrganisationId, monitor.Section, monitor.RetryCount + 1);
                }              
            }
        }

        /// <summary>
        /// Queues one migration section for a later ProcessQueue call. New sections start with a
        /// retry count of 0; retries pass a higher count.
        /// </summary>
        public void ProcesssNextSection(long subscriptionId, long organisationId, string section, int retryCount = 0)
        {
            this.migrationQueue.Push(new MigrationMessage
            {
                SubscriptionId = subscriptionId,
                OrganisationId = organisationId,
                Section = section,
                RetryCount = retryCount
            });
        }
    }
}
