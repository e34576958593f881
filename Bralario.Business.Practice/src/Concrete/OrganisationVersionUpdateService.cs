/*
 * Upgrades each organisation's data one version step at a time, up to version 12. UpdateAll loads
 * all organisations. For each one below 12, it runs the single step chosen by the current version
 * number, then raises that number by one through UpdateVersionNumber, so an organisation at
 * version 0 needs twelve runs of UpdateAll to finish. A failing step is logged and leaves the
 * version unchanged, so the same step runs again next time. The shared unit of work is reset after
 * every organisation, whether its step succeeded or not.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Models;
using System;
using Bralario.Business.Common.Abstract;
using Bralario.Business.Admin.Abstract;
using Bralario.Infrastructure;
using Bralario.Logging;
using System.Linq;
using System.Data.SqlClient;
using System.Data.Entity;

namespace Bralario.Business.Practice.Concrete
{
    public class OrganisationVersionUpdateService : IOrganisationVersionUpdateService
    {
        /// <summary>
        /// Services the upgrade steps call into. All are set once in the constructor, and most are
        /// used by only the one switch case that needs them.
        /// </summary>
        private IDatabaseUnitOfWork _dbUnitOfWork;
        private IPortalDataMigrationService _portalDataMigrationService;
        private IFixProjectNumberingService _fixProjectNumberingService;
        private IProjectTemplateService _projectTemplateService;
        private ICreateAutomaticBudgetsService _createAutomaticBudgetService;
        private IFixContactCalendarsService _fixContactCalendarsService;
        private IUpgradeRateGroupsForV4OrganisationsService _upgradeRateGroupsForVersion4Service;
        private readonly IUpgradeResourcingRecalculationService _upgradeResourcingRecalculationService;
        private readonly IRateService _ratesService;
        private readonly IForecastService _forecastService;
        private readonly IOfficeService _officeService;
        private readonly INumberingService _numberingService;
        private readonly IProjectTypesService _projectTypesService;
        private readonly IProjectContactService _projectContactsService;
        private readonly IProjectsService _projectsService;

        public OrganisationVersionUpdateService(IDatabaseUnitOfWork dbUnitOfWork,
                                                IPortalDataMigrationService portalDataMigrationService,
                                                IFixProjectNumberingService fixProjectNumberingService,
                                                ICreateAutomaticBudgetsService createAutomaticBudgetsService,
                                                IFixContactCalendarsService fixContactCalendarsService,
                                                IUpgradeRateGroupsForV4OrganisationsService upgradeRateGroupsForVersion4Service,
                                                IUpgradeResourcingRecalculationService upgradeResourcingRecalculationService,
                                                IForecastService forecastService,
                                                IProjectTemplateService projectTemplateService,
                                                IOfficeService officeService,
                                                IRateService ratesService,
                                                INumberingService numberingService,
                                                IProjectTypesService projectTypesService,
                                                IProjectContactService projectContactsService,
                                                IProjectsService projectsService)
        {
            this._dbUnitOfWork = dbUnitOfWork;
            this._portalDataMigrationService = portalDataMigrationService;
            this._fixProjectNumberingService = fixProjectNumberingService;
            this._createAutomaticBudgetService = createAutomaticBudgetsService;
            this._fixContactCalendarsService = fixContactCalendarsService;
            this._projectTemplateService = projectTemplateService;
            this._upgradeRateGroupsForVersion4Service = upgradeRateGroupsForVersion4Service;
            this._upgradeResourcingRecalculationService = upgradeResourcingRecalculationService;
            this._ratesService = ratesService;
            this._forecastService = forecastService;
            this._officeService = officeService;
            this._numberingService = numberingService;
            this._projectTypesService = projectTypesService;
            this._projectContactsService = projectContactsService;
            this._projectsService = projectsService;
        }

        /// <summary>
        /// Re-reads the organisation by id, then raises its Version by one and saves at once. The
        /// check against 12 stops the number from going past the last version: 5 becomes 6, but 12
        /// stays 12.
        /// </summary>
        private void UpdateVersionNumber(long organisationId)
        {
            var org = _dbUnitOfWork.Organisations.GetById(organisationId);
            if (org.Version < 12)
            {
                org.Version++;
                _dbUnitOfWork.SaveChanges();
            }
        }

        /// <summary>
        /// Runs at most one upgrade step per organisation, in the order the repository returns
        /// them. Organisations already at 12 or above only get their version logged.
        /// </summary>
        public void UpdateAll()
        {
            var orgEnumerator = _dbUnitOfWork.Organisations.All();
            // Times the whole pass over every organisation; the 12 in the message matches the
            // version limit checked below.
            var m = new MeasureDuration($"MeasureDuration upgrading org All. Version: {12} ", true);
            m.Start();
            // ToList reads all organisations before the loop, so the per-organisation steps and
            // their SaveChanges calls don't run while that query is still being enumerated.
            orgEnumerator.ToList().ForEach(eachOrg =>
            {
                TraceLogger.LogTrace($"Current version -> [{eachOrg.Id}]-[{eachOrg.Name}]  -> {eachOrg.Version}");
                // Version 12 is the last one, so organisations at or above it skip the step, the
                // per-organisation timer and the reset entirely.
                if (eachOrg.Version < 12)
                {
                    TraceLogger.LogTrace($"Start upgrading org -> [{eachOrg.Id}]-[{eachOrg.Name}]");

                    // Set only in the catch block and used only in the final log line for this
                    // organisation.
                    var hasErrors = false;
                    var sw = new MeasureDuration($"MeasureDuration upgrading org -> [{eachOrg.Id}]-[{eachOrg.Name}]", true);
                    // The 600 timeout is applied before each organisation's step. Case 6 also sets
                    // its own command timeout on the database for its raw SQL.
                    _dbUnitOfWork.ChangeTimeout(600);
                    try
                    {
                        // The current version selects exactly one step. A value with no case here,
                        // such as a negative number, runs nothing but is still incremented below.
                        switch (eachOrg.Version)
                        {
                            case 0:
                                //migrate portal data
                                _portalDataMigrationService.MigrateData(eachOrg.Id);
                                break;

                            case 1:
                                //Update numbering fields
                                _fixProjectNumberingService.FixNumberingsForProjects(eachOrg.Id);
                                break;

                            case 2:
                                //Fix contact calendars with zero end dates
                                _fixContactCalendarsService.FixCalendarsWithZeroEndDates(eachOrg.Id);
                                //create automatic budgets
                                _createAutomaticBudgetService.CreateAutomaticBudgetsForExistingProjects(eachOrg.Id);
                                break;

                            case 3:
                                //Upgrade rate groups
                                _upgradeRateGroupsForVersion4Service.UpgradeRateGroupsFromVersion4(eachOrg.Id, false);
                                break;

                            // Auto-budget flags on non-proposal projects are cleared first, so the
                            // forced recalculation that follows already sees them switched off.
                            case 4:
                                _upgradeResourcingRecalculationService.SetAutoBudgetFalseForNonProposalProjects(eachOrg.Id);
                                _upgradeResourcingRecalculationService.ForceRecalcForcastsAndResourcing(eachOrg.Id);
                                break;
                            // Every organisation gets the contingency rate. The resourcing
                            // recalculation runs only when the organisation is active and its
                            // subscription is active and not expired; other organisations still
                            // move on to version 6 without it.
                            case 5:
                                _ratesService.OnboardForecastContingencyRate(eachOrg.Id);
                                if (eachOrg.IsActive && eachOrg.Subscription.IsActive && !eachOrg.Subscription.Expired)
                                {
                                    _upgradeResourcingRecalculationService.SetAutoBudgetFalseForNonProposalProjects(eachOrg.Id);
                                    _forecastService.RecalculateProjectResourcing(eachOrg.Id, true, WellKnownConstants.ResourcingRecalculationSource.FixProjects, false);
                                }
                                break;
                            // Only active organisations do this work. An inactive one still
                            // advances to version 7 with no office created, so it never comes back
                            // to this step.
                            case 6:
                                //default offices
                                if (eachOrg.IsActive)
                                {

                                    _numberingService.RestoreDefaultNumbering(eachOrg.Id);
                                    _projectTypesService.RestoreDefault(eachOrg.Id);
                                    _projectTemplateService.FixNumberingForTemplateProject(eachOrg.Id);
                                    //Create office and populate data for projects, contacts, phases, stages, tasks, transactions, invoices and invoice stages
                                    Office office;

                                    // update everything that has null office id

                                    if (_dbUnitOfWork.Offices.HasNoDefaultOffice(eachOrg.Id))
                                    {
                                        // With no default office, one is built from the
                                        // organisation, created and saved straight away, so it
                                        // exists in the database before the SQL below refers to
                                        // office.Id.
                                        var newOffice = _dbUnitOfWork.Offices.OnBoardingDefaultOffice(eachOrg);
                                        office = _dbUnitOfWork.Offices.Create(newOffice);
                                        _dbUnitOfWork.SaveChanges();
                                    }
                                    else
                                    {
                                        // An existing default office is reused, so a rerun of this
                                        // step doesn't create a second one.
                                        office = _dbUnitOfWork.Offices.GetDefaultOffice(eachOrg.Id);
                                    }
                                   

                                    // The commands below bind the organisation and office ids as
                                    // parameters. Only the table name goes into the SQL text
                                    // through string.Format, and each time it is one of the
                                    // literal names written here.
                                    var parameters = new[]
                                    {
                                        new SqlParameter("@OrgId", eachOrg.Id),
                                        new SqlParameter("@OfficeId", office.Id)
                                    };
                                    // The raw SQL over whole tables gets a 300-second command
                                    // timeout, set back to 30 once the staff office inserts are
                                    // done.
                                    _dbUnitOfWork.Database.CommandTimeout = 300;

                                    // Each statement of this form gives the organisation's rows
                                    // with no office the chosen office. Rows that already have an
                                    // office keep it, so running the statement again changes
                                    // nothing further.
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Projects"), parameters);
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Phases"), parameters);
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Stages"), parameters);
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Tasks"), parameters);

                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Transactions"), parameters);

                                    // Transactions also carry a StaffOfficeId column, which is
                                    // filled with the same office in the same way.
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT StaffOfficeId FROM {0} WHERE OrganisationId = @OrgId AND StaffOfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET StaffOfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND StaffOfficeId IS NULL
        END
        ", "Transactions"), parameters);

                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "Invoices"), parameters);
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "InvoiceStages"), parameters);
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(string.Format(@"
        IF EXISTS(SELECT OfficeId FROM {0} WHERE OrganisationId = @OrgId AND OfficeId IS NULL)
        BEGIN
            UPDATE {0}
            SET OfficeId = @OfficeId
            WHERE OrganisationId = @OrgId AND OfficeId IS NULL
        END
        ", "TaskRateStaffs"), parameters);
                                    // Adds a default StaffOffices row for the chosen office for
                                    // every staff contact of the organisation that has no
                                    // StaffOffices row yet. It inserts one row per contact through
                                    // a cursor, and contacts that already have any StaffOffices
                                    // row are left alone.
                                    _dbUnitOfWork.Database.ExecuteSqlCommand(@"
            DECLARE @contactId BIGINT;
            DECLARE @insert_cursor AS CURSOR;
            SET @insert_cursor = CURSOR FOR
            SELECT Id FROM Contacts
            WHERE OrganisationId = @OrgId AND IsStaff = 1 AND Id NOT IN (SELECT ContactId FROM StaffOffices WHERE OrganisationId = @orgId);

            OPEN @insert_cursor;
            FETCH NEXT FROM @insert_cursor INTO @contactId

            PRINT N'executing insert cursor';

            WHILE @@FETCH_STATUS = 0
            BEGIN
                INSERT INTO STAFFOFFICES (OfficeId, OrganisationId, IsDefault, ContactId)
                VALUES(@OfficeId, @orgId, 1, @contactId)
                FETCH NEXT FROM @insert_cursor INTO @contactId
            END
            CLOSE @insert_cursor
            DEALLOCATE @insert_cursor
        ", new[]
                                    {
                                        new SqlParameter("@OrgId", eachOrg.Id),
                                        new SqlParameter("@OfficeId", office.Id)
                                    });
                                    _dbUnitOfWork.Database.CommandTimeout = 30;
                                    // The template migration runs last in this step, after the
                                    // default numbering, project types and offices are in place.
                                    _projectTemplateService.MigrateWBTemplateToProjectTemplate(eachOrg.Id);
                                }
                                break;
                            // Scoped to this organisation: zero exchange rates on projects and
                            // invoices become 1.0, and a zero exchange rate type on projects
                            // becomes 10. Any other values are left as they are.
                            case 7:
                                var parameters2 = new[]
                                {
                                    new SqlParameter("@OrganisationId", eachOrg.Id)
                                };
                                _dbUnitOfWork.Database.ExecuteSqlCommand("UPDATE dbo.Projects SET ExchangeRate = 1.0 WHERE ExchangeRate = 0.0 AND OrganisationId = @OrganisationId", parameters2);
                                _dbUnitOfWork.Database.ExecuteSqlCommand("UPDATE dbo.Projects SET ExchangeRateType = 10 WHERE ExchangeRateType = 0 AND OrganisationId = @OrganisationId", parameters2);
                                _dbUnitOfWork.Database.ExecuteSqlCommand("UPDATE dbo.Invoices SET ExchangeRate = 1.0 WHERE ExchangeRate = 0.0 AND OrganisationId = @OrganisationId", parameters2);
                                // Runs after the exchange rate updates, within the same version
                                // step.
                                _projectContactsService.UpdateProjectContactProjectManagerDuplicate(eachOrg.Id);
                                break;

                            // Versions 8, 9 and 11 each run the same full financial recalculation.
                            // An active organisation with an active, unexpired subscription gets
                            // it at each of those steps, while any other organisation just
                            // advances.
                            case 8:
                                if (eachOrg.IsActive && eachOrg.Subscription.IsActive && !eachOrg.Subscription.Expired)
                                {
                                    _projectsService.RecalculateAllFinancials(eachOrg.Id, true, true, true);
                                }
                                break;
                            case 9:
                                if (eachOrg.IsActive && eachOrg.Subscription.IsActive && !eachOrg.Subscription.Expired)
                                {
                                    _projectsService.RecalculateAllFinancials(eachOrg.Id, true, true, true);
                                }
                                break;

                            // Runs for every organisation, with no activity or subscription check.
                            case 10:
                                _upgradeResourcingRecalculationService.CreateStageResourcingSummaryTable(eachOrg.Id);
                                _dbUnitOfWork.SecurityLevels.AddAssistantAdminSecurityLevel(eachOrg.Id);
                                break;

                            case 11:
                                {
                                    if (eachOrg.IsActive && eachOrg.Subscription.IsActive && !eachOrg.Subscription.Expired)
                                    {
                                        _projectsService.RecalculateAllFinancials(eachOrg.Id, true, true, true);
                                    }
                                }
                                break;
                        }

                        // Reached only when the step finished without throwing, so a failed step
                        // leaves the version as it was and runs again on the next UpdateAll.
                        UpdateVersionNumber(eachOrg.Id);
                        // Commits anything else still tracked by the unit of work.
                        // UpdateVersionNumber saves only when it actually changed the version.
                        _dbUnitOfWork.SaveChanges();
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and swallowed, so one organisation's failure doesn't
                        // stop the rest of the loop.
                        hasErrors = true;
                        TraceLogger.LogError(string.Format("Error upgrading org -> [{0}]-[{1}] From Version {2}. [Exception]{3}",
                                                         eachOrg.Id, eachOrg.Name, eachOrg.Version, ex.CreateExceptionString()));
                    }
                    finally
                    {
                        // Reset runs after every organisation, success or failure, before the next
                        // organisation uses the same unit of work.
                        _dbUnitOfWork.Reset();
                    }


                    TraceLogger.LogTrace($"Done upgrading org -> [{eachOrg.Id}]-[{eachOrg.Name}] - Any Errors - {hasErrors}");
                    // Stops this organisation's timer; the outer timer keeps running until every
                    // organisation has been handled.
                    sw.Stop();
                }
            });
            m.Stop();
        }
    }
}
