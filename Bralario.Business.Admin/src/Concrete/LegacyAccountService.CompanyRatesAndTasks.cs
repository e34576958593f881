/*
 * Copies company-level data from a legacy account into an organisation: project work-breakdown
 * ordering, tasks, rate groups, phases, company details and logos, financial controls, rates,
 * salutations and contact categories. Most steps use KeyTranslation records, which pair a legacy
 * id with a new id for a named table. A row that already has a translation is skipped, so a step
 * can run again without duplicating data. Tasks and phases look up the translations for projects,
 * stages and offices, and they throw if a needed translation or record is not there. Salutations
 * keep no translations; they are matched by name instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;
using Bralario.Models.Models.Legacy;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Recomputes work-breakdown positions for every project in the organisation through the
        /// generic migrateRows helper, which receives a progress label and a per-row action.
        /// </summary>
        private void migrateWorkbreakdown(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            // Projects numbered "<office>" or "internal" are left out, so their work breakdown
            // keeps its current positions.
            List<Project> projects = _unitOfWork.Projects.All(organisationId)
                .Where(p => p.Number != "<office>" && p.Number != "internal")
                .ToList();

            migrateRows<Project>(projects, connection, "re-ordering projects", project =>
            {
                // Positions are recalculated per project, with the project's EnablePhases flag
                // passed in. Changes are saved after each project rather than once at the end.
                _unitOfWork.WorkBreakdown.UpdatePositions(project.OrganisationId, project.Id, project.EnablePhases);
                _unitOfWork.SaveChanges();
            }, () => { }, false, 30);
        }

        /// <summary>
        /// Builds new tasks from the legacy task items. Each task is attached to the stage that its
        /// legacy stage id translates to, and that stage must belong to the project that the legacy
        /// project id translates to.
        /// </summary>
        private void migrateTasks(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Admin.Legacy.Item> tasks = _legacyUnitOfWork.Tasks();
            // Both translation lists are loaded once, before the loop. Every item is then matched
            // in memory against these snapshots.
            List<KeyTranslation> projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            List<KeyTranslation> stageKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToList();

            // For each legacy task without a translation, the callback builds the task and returns
            // the key. The new id in the returned key links the legacy task to the new one.
            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(tasks, connection, "task", (item, key) =>
            {
                // A missing project translation stops the migration of this item with an exception
                // naming the task and the legacy project id.
                KeyTranslation projectKey = projectKeys.Where(k => k.LegacyId == item.ProjectId).FirstOrDefault();
                if (projectKey == null)
                {
                    throw new Exception(string.Format("Task: Project not found -> {0} > {1}", item.Name, item.ProjectId));
                }

                KeyTranslation stageKey = stageKeys.Where(k => k.LegacyId == item.StageId).FirstOrDefault();
                if (stageKey == null)
                {
                    throw new Exception(string.Format("Task: Stage not found -> {0} > {1}", item.Name, item.StageId));
                }

                // A stage translation can exist while the stage row itself is gone. This check
                // reports that case separately, with the translated stage id.
                Stage stage = _unitOfWork.Stages.GetById(organisationId, stageKey.KeylongValue);
                if (stage == null)
                {
                    throw new Exception(string.Format("Task: Stage record not found -> {0} > {1}", item.Name, stageKey.KeylongValue));
                }

                // Checks that the legacy task's project and stage still agree after translation.
                // For example, if project 12 maps to 340 but the translated stage has ProjectId
                // 341, the task is rejected and not filed under the wrong project.
                if (stage.ProjectId != projectKey.KeylongValue)
                {
                    throw new Exception(string.Format("Task: Stage.Project Link is not correct -> {0} > {1}.{2}", item.Name, projectKey.KeylongValue, stageKey.KeylongValue));
                }

                // Project, office and stage all come from the stage record, so the task sits in
                // the same office as its stage. Only the name and the two flags come from the
                // legacy item.
                Task task = _unitOfWork.Tasks.Create(organisationId, stage, newTask =>
                {
                    newTask.Project = stage.Project;
                    newTask.OfficeId = stage.OfficeId;
                    newTask.Stage = stage;
                    newTask.Name = item.Name;
                    newTask.IsUtilised = item.BoolValue;
                    newTask.IsActive = item.IsActive;
                });
                _unitOfWork.SaveChanges();

                // The saved task's id is stored in the key handed in by migrateMissingRows.
                key.KeylongValue = (int)task.Id;
                return key;
            }, null, false, true);
        }

        /// <summary>
        /// Creates one rate group for each legacy rate group that has no translation yet, using the
        /// legacy decimal value as the initial percentage.
        /// </summary>
        private void migrateRateGroups(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Admin.Legacy.Item> rateGroups = _legacyUnitOfWork.RateGroups();

            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(rateGroups, connection, "rategroups", (item, key) =>
            {
                // Every group is created with AdjustmentMethod 1, whatever the legacy data holds.
                RateGroup rateGroup = _unitOfWork.RateGroups.CreateRateGroup(organisationId, new RateGroupEntry
                {
                    Description = item.Description,
                    AdjustmentMethod = 1,
                    InitialPercent = item.DecimalValue
                });
                // The active flag and the audit fields are set on the returned entity after
                // creation, so the saved row carries the legacy created and updated values.
                rateGroup.IsActive = item.IsActive;
                rateGroup.CreatedDate = item.CreatedUTC;
                rateGroup.CreatedBy = item.CreatedBy;
                rateGroup.UpdatedDate = item.UpdatedUTC;
                rateGroup.UpdatedBy = item.UpdatedBy;
                _unitOfWork.SaveChanges();

                key.KeylongValue = rateGroup.Id;
                return key;
            }, null, false, true);
        }

        /// <summary>
        /// Passes the organisation to the rate group upgrade service, with the flag argument set to
        /// true.
        /// </summary>
        private void upgradeRateGroups(long organisationId)
        {
            upgradeRateGroupService.UpgradeRateGroupsFromVersion4(organisationId, true);
        }

        /// <summary>
        /// Creates new phases from the legacy phase items. Each phase's project comes from the
        /// legacy IntValue and its office from the legacy OfficeId, both through translations.
        /// </summary>
        private void migratePhases(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Admin.Legacy.Item> phases = _legacyUnitOfWork.Phases();
            List<KeyTranslation> projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            List<KeyTranslation> officeKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("office", organisationId).ToList();

            migrateMissingRows<Bralario.Models.Admin.Legacy.Item>(phases, connection, "phases", (item, key) =>
            {
                // Here the legacy project id is read from IntValue, not from a ProjectId field.
                KeyTranslation projectKey = projectKeys.Where(k => k.LegacyId == item.IntValue).FirstOrDefault();
                if (projectKey == null)
                {
                    throw new Exception(string.Format("Project Phase: Project not found -> {0}", item.IntValue));
                }

                // A phase whose office has no translation fails with its own message, which is
                // separate from the project message.
                KeyTranslation officeKey = officeKeys.Where(k => k.LegacyId == item.OfficeId).FirstOrDefault();
                if (officeKey == null)
                {
                    throw new Exception(string.Format("Failed to lookup phase office {0}", item.OfficeId));
                }

                // Name, note, active flag and audit fields come straight from the legacy item.
                // Project and office ids come from the two translations found above.
                Phase phase = _unitOfWork.Phases.Create(organisationId, s =>
                {
                    s.Name = item.Name;
                    s.ProjectId = projectKey.KeylongValue;
                    s.OfficeId = officeKey.KeylongValue;
                    s.Note = item.Description;
                    s.IsActive = item.IsActive;
                    s.CreatedDate = item.CreatedUTC;
                    s.CreatedBy = item.CreatedBy;
                    s.UpdatedDate = item.UpdatedUTC;
                    s.UpdatedBy = item.UpdatedBy;
                });
                _unitOfWork.SaveChanges();

                // Once a project has a phase, its EnablePhases flag is turned on.
                // SuppressTimestampUpdate is set only around this save and reset straight after.
                _unitOfWork.SuppressTimestampUpdate = true;
                _unitOfWork.Projects.Update(organisationId, projectKey.KeylongValue, p =>
                {
                    p.EnablePhases = true;
                });
                _unitOfWork.SaveChanges();
                _unitOfWork.SuppressTimestampUpdate = false;

                // The new phase id goes into the key returned to migrateMissingRows.
                key.KeylongValue = (int)phase.Id;
                return key;
            }, null, false, true);
        }

        /// <summary>
        /// Copies the legacy company record into the organisation's details and uploads its logos.
        /// This runs only once per organisation: the work happens only when the "organisation"
        /// table has no translation with legacy id 1.
        /// </summary>
        private void migrateCompany(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            Bralario.Models.Admin.Legacy.Company import = _legacyUnitOfWork.Company.Get(connection);
            KeyTranslation organisationKey = _legacyUnitOfWork.KeyTransations.GetAllForTable("organisation", organisationId)
                .ToList()
                .Where(k => k.LegacyId == 1)
                .FirstOrDefault();

            // The translation is created at the end of this block, so it marks the company step as
            // done. Until it is written, a later run repeats the whole block.
            if (organisationKey == null)
            {
                organisationKey = new KeyTranslation { LegacyId = 1, Table = "organisation", OrganisationId = organisationId };

                // The lock date stays null unless the lock setting reads "Y" and the date setting
                // parses. A null is still written to TransactionLockDate, which clears any earlier
                // value.
                DateTime? lockDate = null;
                connection.SynergyParameter("SYSTEM_SETTING_TIMESHEET_LOCK", row =>
                {
                    if (row.StringValue("dValue") == "Y")
                    {
                        // The date parameter is read only from inside the lock-flag callback, so
                        // the date is ignored while locking is off.
                        connection.SynergyParameter("SYSTEM_SETTING_TIMESHEET_LOCK_DATE", dateRow =>
                        {
                            DateTime parsedDate;
                            if (DateTime.TryParse(dateRow.StringValue("dValue"), out parsedDate))
                            {
                                lockDate = parsedDate;
                            }
                        });
                    }
                });

                // The comma flag is true only when the legacy setting is exactly "Y". Any other
                // value, or no row, leaves it false.
                bool commaAfterTown = false;
                connection.SynergyParameter("SYNERGY_SETTING_ADDRESS_COMMA_TOWN", row =>
                {
                    if (row.StringValue("dValue") == "Y")
                    {
                        commaAfterTown = true;
                    }
                });

                // The slug is captured inside the update callback and used afterwards for the
                // report logo path. This relies on UpdateById having run the callback before it
                // returns.
                string slug = "";
                _unitOfWork.Organisations.UpdateById(organisationId, o =>
                {
                    o.ABN = import.ABN;
                    o.ACN = import.ACN;
                    o.TradingAs = import.TradingAs;
                    // Phones and Address are created when null, so the property assignments below
                    // do not fail on a new organisation.
                    if (o.Phones == null)
                    {
                        o.Phones = new Bralario.Infrastructure.Models.Phones();
                    }
                    o.Phones.Phone = import.Phone;
                    o.Phones.Phone2 = import.Work;
                    o.Phones.Phone3 = import.Other;
                    // The email goes through prepareEmail, but the other contact fields are copied
                    // as they are.
                    o.Email = prepareEmail(import.Email);
                    o.Website = import.Website;
                    if (o.Address == null)
                    {
                        o.Address = new Bralario.Models.Address();
                    }
                    o.Address.Address1 = import.Address1;
                    o.Address.Address2 = import.Address2;
                    o.Address.Town = import.Town;
                    o.Address.State = import.State;
                    o.Address.ZipCode = import.Postcode;
                    slug = o.Slug;
                    o.TransactionLockDate = lockDate;
                    o.AddCommaAfterSuburbTown = commaAfterTown;
                    // A time zone is filled in only when none is set, so an existing choice is
                    // kept.
                    if (string.IsNullOrEmpty(o.TimeZoneId))
                    {
                        o.TimeZoneId = "AUS Eastern Standard Time";
                    }
                });
                _unitOfWork.SaveChanges();

                // The logo is uploaded only when both the image object and its bytes are present.
                // Each upload name contains a new GUID, so a repeated upload never reuses a blob
                // name. For example, organisation 42 gives "42/synergy-alt-<guid>.jpg".
                if (import.CompanyLogo != null && import.CompanyLogo.Data != null)
                {
                    byte[] logoData = import.CompanyLogo.Data;
                    IBlobSet logoSet = context.ContactLogoSet();
                    string logoName = string.Format("{0}/{1}-{2}{3}", organisationId, "synergy-alt", Guid.NewGuid().ToString(), ".jpg");
                    Bralario.Infrastructure.Models.FileDetails logoDetails = logoSet.UploadFromBytes("synergy-alt.gif", logoName, logoData, "image/jpg");
                    _unitOfWork.Organisations.UpdateLogo(organisationId, logoDetails.UniqueName);
                    _unitOfWork.SaveChanges();
                }

                if (import.ReportLogo != null && import.ReportLogo.Data != null)
                {
                    byte[] reportLogoData = import.ReportLogo.Data;
                    IBlobSet reportLogoSet = context.ReportLogoSet();
                    // The report logo path starts with the organisation slug, not its numeric id,
                    // and sits in a reportLogo folder in a separate blob set.
                    string reportLogoName = string.Format("{0}/reportLogo/image-{1}{2}", slug, Guid.NewGuid().ToString(), ".jpg");
                    Bralario.Infrastructure.Models.FileDetails reportLogoDetails = reportLogoSet.UploadFromBytes("synergy-alt-report.gif", reportLogoName, reportLogoData, "image/jpg");
                    _unitOfWork.Organisations.UpdateReportLogo(organisationId, reportLogoDetails.UniqueName);
                    _unitOfWork.SaveChanges();
                }

                // The key stores KeylongValue 1 and is created only after all updates and uploads
                // are done.
                organisationKey.KeylongValue = 1;
                _legacyUnitOfWork.KeyTransations.Create(organisationKey);
            }
        }

        /// <summary>
        /// Turns each legacy financial history row without a translation into a FinancialControl,
        /// copying the factors, week counts and annual totals field by field.
        /// </summary>
        private void migrateFinancialControls(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Legacy.FinancialHistory> import = _legacyUnitOfWork.FinancialHistory.FindAll(connection);
            List<KeyTranslation> keys = _legacyUnitOfWork.KeyTransations.GetAllForTable("financialhistory", organisationId).ToList();

            import.ForEach(history =>
            {
                KeyTranslation key = keys.Where(k => k.LegacyId == history.Id).FirstOrDefault();
                if (key == null)
                {
                    key = new KeyTranslation { LegacyId = history.Id, Table = "financialhistory", OrganisationId = organisationId };

                    FinancialControl control = new FinancialControl
                    {
                        Super = history.SuperFact,
                        OverheadFactor = history.OHFact,
                        TargetProfit = history.COFact,
                        AvailabilityFactor = history.AVFact,
                        UtilisationFactor = history.UTFact,
                        HoursPerWeek = history.Hours,
                        HolidayLoading = history.Loading,
                        HolidayWeeks = history.Holiday,
                        PublicHolidayWeeks = history.Public,
                        SickLeaveWeeks = history.Sick,
                        LongServiceWeeks = history.Service,
                        TotalWeeks = history.TotalWeeks,
                        AnnualPracticeCost = history.TotalPracticeCost,
                        AnnualStaffSalaries = history.TotalChargeSalaries,
                        AnnualCasualStaffAllowance = history.TotalPTAllowance,
                        AvailableWeeks = history.WorkingWeeks,
                        EffectiveDate = history.FromDate
                    };

                    // The control made from the first row of the imported list gets a fixed Start
                    // value. Position is taken from the order FindAll returned, so if that first
                    // row was already migrated, no control created in this run gets it.
                    if (import.IndexOf(history) == 0)
                    {
                        control.Start = 19010101;
                    }

                    FinancialControl created = _unitOfWork.FinancialControls.Create(organisationId, control);
                    _unitOfWork.SaveChanges();

                    // The created control's id is saved as a translation straight after its own
                    // save. A failure partway through keeps the rows already done.
                    key.KeylongValue = created.Id;
                    _legacyUnitOfWork.KeyTransations.Create(key);
                }
            });
        }

        /// <summary>
        /// Turns legacy rates into new rates, reusing a matching rate when one exists, and records
        /// a translation either way.
        /// </summary>
        private void migrateRates(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            // Rates with type 1000000006 are left out entirely, so they never get a translation.
            List<Bralario.Models.Legacy.Rate> import = _legacyUnitOfWork.Rates.FindAll(connection)
                .Where(r => r.RateTypeID != 1000000006)
                .ToList();
            // The existing rates are a snapshot taken before the loop. Rates created during this
            // loop are not added to it.
            List<Rate> existing = _unitOfWork.Rates.All(organisationId).ToList();
            List<KeyTranslation> keys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rates", organisationId).ToList();

            import.ForEach(legacyRate =>
            {
                KeyTranslation key = keys.Where(k => k.LegacyId == legacyRate.Id).FirstOrDefault();
                if (key == null)
                {
                    // The legacy markup is multiplied by 100. For example, 0.25 becomes 25.
                    RateEntry rateEntry = new RateEntry
                    {
                        Name = legacyRate.Name,
                        Value = legacyRate.Charge,
                        Sort = legacyRate.Sort,
                        Markup = legacyRate.Markup * 100m,
                        Color = legacyRate.Color,
                        Cost = legacyRate.Cost,
                        OHCost = legacyRate.OHCost,
                        IsActive = legacyRate.Active
                    };

                    // Maps each legacy rate type id to a new type id. Any type not listed leaves
                    // TypeId as the RateEntry initialiser set it.
                    switch (legacyRate.RateTypeID)
                    {
                        case 1000000000:
                            rateEntry.TypeId = 1;
                            break;
                        case 1000000001:
                            rateEntry.TypeId = 20;
                            break;
                        case 1000000002:
                            rateEntry.TypeId = 30;
                            break;
                        case 1000000003:
                            rateEntry.TypeId = 40;
                            break;
                        case 1000000004:
                            rateEntry.TypeId = 2;
                            break;
                        case 1000000005:
                            rateEntry.TypeId = 7;
                            break;
                        case 1000000009:
                            rateEntry.TypeId = 6;
                            break;
                    }

                    key = new KeyTranslation { LegacyId = legacyRate.Id, Table = "rates", OrganisationId = organisationId };

                    // An existing rate counts as a match only when both the name and the mapped
                    // type are equal. A match gets just a translation, and no new rate is created.
                    Rate rate = existing.Where(r => r.Name == legacyRate.Name && r.TypeId == rateEntry.TypeId).FirstOrDefault();
                    if (rate != null)
                    {
                        key.KeylongValue = (int)rate.Id;
                        _legacyUnitOfWork.KeyTransations.Create(key);
                        return;
                    }

                    // The entry's value, mark-up, cost and overhead cost go to the rate's variations.
                    rateEntry.IsSyncToConnect = true;
                    rate = _unitOfWork.Rates.Create(organisationId, rateEntry);
                    // Audit fields are copied from the legacy rate, and the save runs with
                    // SuppressTimestampUpdate turned on.
                    rate.CreatedDate = legacyRate.CreatedUTC;
                    rate.CreatedBy = legacyRate.CreatedBy;
                    rate.UpdatedDate = legacyRate.UpdatedUTC;
                    rate.UpdatedBy = legacyRate.UpdatedBy;
                    _unitOfWork.SuppressTimestampUpdate = true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    key.KeylongValue = (int)rate.Id;
                    _legacyUnitOfWork.KeyTransations.Create(key);
                }
            });
        }

        /// <summary>
        /// Adds legacy salutations whose description does not match the name of any salutation that
        /// existed before the loop. No translations are recorded for them.
        /// </summary>
        private void migrateSalutations(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Legacy.Salutation> import = _legacyUnitOfWork.Salutations.FindAll(connection);
            List<Salutation> existing = _unitOfWork.Salutations.GetAll(organisationId).ToList();

            import.ForEach(legacySalutation =>
            {
                if (existing.Where(r => r.Name == legacySalutation.Description).FirstOrDefault() == null)
                {
                    ISalutationsRepository salutations = _unitOfWork.Salutations;
                    // The legacy description becomes the salutation's name, and the legacy active
                    // flag is kept.
                    Salutation salutation = new Salutation { IsActive = legacySalutation.Active, Name = legacySalutation.Description };
                    salutation.OrganisationId = organisationId;
                    salutations.Create(salutation);
                    _unitOfWork.SaveChanges();
                }
            });
        }

        /// <summary>
        /// Turns legacy categories into contact roles. Existing roles are reused by name.
        /// Afterwards one active role is made the staff default and, in some cases, the general
        /// default.
        /// </summary>
        private void migrateCategories(Bralario.Models.Legacy.AccountConnection connection, long organisationId)
        {
            List<Bralario.Models.Legacy.Category> import = _legacyUnitOfWork.Categories.FindAll(connection);
            List<Role> roles = _unitOfWork.Roles.GetAll(organisationId).ToList();
            List<KeyTranslation> keys = _legacyUnitOfWork.KeyTransations.GetAllForTable("categories", organisationId).ToList();
            // This is set only when this run creates a role that ends up as the default. Matching
            // an existing "client" role never sets it.
            bool defaultAssigned = false;

            import.ForEach(category =>
            {
                KeyTranslation key = keys.Where(k => k.LegacyId == category.Id).FirstOrDefault();
                if (key == null)
                {
                    key = new KeyTranslation { LegacyId = category.Id, Table = "categories", OrganisationId = organisationId };

                    // Roles are matched by exact name against the snapshot loaded before the loop.
                    Role role = roles.Where(r => r.Name == category.Name).FirstOrDefault();
                    if (role != null)
                    {
                        key.KeylongValue = (int)role.Id;
                        _legacyUnitOfWork.KeyTransations.Create(key);
                        return;
                    }

                    IRolesRepository rolesRepository = _unitOfWork.Roles;
                    Role newRole = new Role { IsActive = category.Active, Name = category.Name };
                    newRole.OrganisationId = organisationId;
                    // A new role becomes the default when its name is "client" in any letter case,
                    // for example "Client" or "CLIENT". Every created role is a contact role and
                    // not a staff role.
                    newRole.IsDefault = category.Name.ToLower() == "client";
                    newRole.IsStaff = false;
                    newRole.IsContact = true;
                    newRole.IsStaffDefault = false;
                    role = rolesRepository.Create(newRole);
                    _unitOfWork.SaveChanges();

                    key.KeylongValue = (int)role.Id;
                    _legacyUnitOfWork.KeyTransations.Create(key);

                    if (role.IsDefault)
                    {
                        defaultAssigned = true;
                    }
                }
            });

            // Roles are read again here, so roles created above are included. The first active
            // role in name order is chosen; for example, with active roles "Client" and
            // "Supplier", "Client" is chosen.
            Role firstRole = _unitOfWork.Roles.GetAll(organisationId)
                .Where(s => s.IsActive)
                .OrderBy(t => t.Name)
                .FirstOrDefault();
            if (firstRole != null)
            {
                firstRole.IsStaffDefault = true;
                // The chosen role also becomes the default, but only when no "client" role was
                // created in this run.
                if (!defaultAssigned)
                {
                    firstRole.IsDefault = true;
                }
            }
        }
    }
}
