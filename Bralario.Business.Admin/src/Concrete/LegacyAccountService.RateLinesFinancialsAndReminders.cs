/*
 * Copies legacy rate lines, reminders and project folder templates into the current model for one
 * organisation, then recalculates invoice status, project financials and statistics and builds any
 * missing folder structures. Each migrate method first loads the legacy rows and the
 * key-translation lists that map legacy ids to new ids. It then passes a per-row callback and a
 * label to the shared helpers migrateMissingRows or migrateRows. A migrateMissingRows callback
 * either sets the new id on the supplied key and returns it, or returns null when it does not
 * convert the row. The unit of work's SuppressTimestampUpdate and SuppressAPITasks flags are
 * switched on around saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Models.Models.Legacy;
using AccountConnection = Bralario.Models.Legacy.AccountConnection;



namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Turns each legacy rate line into a rate variation, translating its rate, project, stage
        /// and rate group ids through key lists loaded once before the loop.
        /// </summary>
        private void migrateRateLines(AccountConnection connection, long organisationId)
        {
            var lines = _legacyUnitOfWork.RateLines();
            // These lists are materialised once, so translations recorded after this point are not
            // seen by the lookups below.
            var rateKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rates", organisationId).ToList();
            var rateGroupKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("rategroups", organisationId).ToList();
            var projectsKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var stagesKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectdetails", organisationId).ToList();
            migrateMissingRows(lines,
                connection,
                "ratesall",
                (item, key) =>
                {
                    // A missing rate translation aborts the run with an exception, because a
                    // variation cannot exist without its rate.
                    var rateKey = rateKeys.Where(b => b.LegacyId == item.RateId).FirstOrDefault();
                    if (rateKey == null)
                        throw new Exception(string.Format("Import Rate Variation: Rate not found -> {0} > {1}", item.Id, item.RateId));
                    long projectId = 0;
                    // A project id of 0 means the line is not tied to a project, and projectId
                    // stays 0. A nonzero id with no translation records the key with value 1 and
                    // returns before any variation is created.
                    if (item.ProjectId != 0)
                    {
                        var projectKey = projectsKeys.Where(b => b.LegacyId == item.ProjectId).FirstOrDefault();
                        if (projectKey == null)
                        {
                            key.KeylongValue = 1;
                            return key;
                        }
                        projectId = projectKey.KeylongValue;
                    }

                    long stageId = 0;
                    // Stages follow the same rule as projects: 0 means no stage, and an
                    // untranslated stage records the key with value 1 and creates nothing.
                    if (item.StageId != 0)
                    {
                        var stageKey = stagesKeys.Where(b => b.LegacyId == item.StageId).FirstOrDefault();
                        if (stageKey == null)
                        {
                            key.KeylongValue = 1;
                            return key;
                        }
                        stageId = stageKey.KeylongValue;
                    }

                    long rateGroupId = 0;
                    // Only rate group ids above 1 are translated, so legacy values 0 and 1 both
                    // map to 0. An untranslated group above 1 throws, unlike an untranslated
                    // project or stage.
                    if (item.RateGroupId > 1)
                    {
                        var rateGroupKey = rateGroupKeys.Where(b => b.LegacyId == item.RateGroupId).FirstOrDefault();
                        if (rateGroupKey == null)
                            throw new Exception(string.Format("Import Rate Variation: Rate group not found -> {0} > {1}", item.Id, item.RateGroupId));
                        rateGroupId = rateGroupKey.KeylongValue;
                    }

                    var newGenericRateVariation = _unitOfWork.RateVariations.Create(organisationId, v =>
                        {
                            v.RateId = rateKey.KeylongValue;
                            v.ProjectId = projectId;
                            v.RateGroupId = rateGroupId;
                            v.StageId = stageId;
                            v.Cost = item.Cost;
                            v.OverheadCost = item.OHCost;
                            v.Value = item.Charge;
                            v.Markup = item.Markup;
                            // Start becomes 19010101 when the line is the first one and has
                            // neither project nor stage, or when it has no start date. Otherwise
                            // the start date is converted with DateToInt. For example, IsFirst
                            // with ProjectId 5 uses the real start date.
                            if (item.IsFirst && projectId == 0 && stageId == 0)
                                v.Start = 19010101;
                            else
                                v.Start = item.Start == null ? 19010101 : item.Start.GetValueOrDefault(DateTime.UtcNow).DateToInt();
                            // End becomes 99999999 when the line is the last one or has no end
                            // date, so open-ended lines share one value.
                            if (item.IsLast || item.End == null)
                                v.End = 99999999;
                            else
                                v.End = item.End.GetValueOrDefault(DateTime.UtcNow).DateToInt();
                            v.CreatedDate = item.CreatedUTC;
                            v.CreatedBy = item.CreatedBy;
                            v.UpdatedDate = item.UpdatedUTC;
                            v.UpdatedBy = item.UpdatedBy;
                            v.IsActive = item.IsActive;
                        }
                    );

                    // The suppression flag is set only for this save, so the created and updated
                    // values copied from the legacy row are written as given.
                    _unitOfWork.SuppressTimestampUpdate = true;
                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    // The key's value is taken from the new variation's Id, read after
                    // SaveChanges.
                    key.KeylongValue = newGenericRateVariation.Id;
                    return key;
                },
                () => { },
                false);
        }



        /// <summary>
        /// Recalculates invoice status, then builds automatic budgets, then recalculates projects.
        /// Unless isFastMigration is set, it also updates project, contact and staff statistics and
        /// creates missing folder structures from templates. The budget step runs between the
        /// invoice pass and the project pass.
        /// </summary>
        private void migrateProjectFinancials(AccountConnection connection, long organisationId, bool isFastMigration)
        {
            // Only invoices with type "I" are recalculated. The list is loaded without tracking,
            // and each one is reloaded with tracking inside the callback so that
            // UpdateInvoiceStatus changes are saved.
            var invoices = _unitOfWork.Invoices.GetInvoicesByOrganisationId(organisationId).Where(i => i.InvoiceType == "I").ToList();
            migrateRows(invoices,
                connection,
                "Re-calculating Invoice Status",
                i =>
                {
                    var measure = new MeasureDuration("Re-calculating invoice", false);

                    // Get invoice with tracking

                    var invoice = _unitOfWork.Invoices.GetByIdWithTracking(organisationId, i.Id);
                    measure.Progress("Invoices Retrieved");

                    // An invoice that cannot be reloaded is skipped without saving.
                    if (invoice != null)
                    {
                        _unitOfWork.SuppressAPITasks = true;
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.Invoices.UpdateInvoiceStatus(invoice);
                        _unitOfWork.SaveChanges();
                    }

                    // The timestamp flag is cleared whether or not the invoice was found.
                    _unitOfWork.SuppressTimestampUpdate = false;
                    measure.Stop();
                },
                () => { },
                false);

            updateStatus(connection.SubscriptionId, "Processing creation of automatic budget, forecast and resources");
            // Automatic budgets, forecasts and resources are created for existing projects before
            // the project pass that follows.
            _createAutomaticBudgetsService.CreateAutomaticBudgetsForExistingProjects(organisationId);

            // Projects numbered "<office>" or "internal" are excluded from recalculation and
            // folder creation.
            var projects = _unitOfWork.Projects.All(organisationId).Where(p => p.Number != "<office>" && p.Number != "internal").ToList();
            // Type 1 templates are loaded once for all projects. Type 1 is also the type
            // migrateProjectFolderTemplates gives to templates that are not sub-project folders.
            var folderTemplates = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, 1).ToList();
            migrateRows(
                projects,
                connection,
                "Re-calculating Projects",
                project =>
                {
                    var measure = new MeasureDuration("Re-calculating project", false);
                    _unitOfWork.SuppressAPITasks = true;
                    _unitOfWork.SuppressTimestampUpdate = true;
                    // Financials are saved before statistics, so the statistics step works with
                    // the recalculated values.
                    _unitOfWork.Projects.CalculateFinancials(project.OrganisationId, project.Id);
                    _unitOfWork.SaveChanges();
                    measure.Progress("Project Financials completed");
                    // Fast migration stops after financials and skips both statistics and folder
                    // creation.
                    if (!isFastMigration)
                    {
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.Projects.UpdateStatistics(organisationId, project.Id);
                        _unitOfWork.SaveChanges();
                        // Folders are built only when the project has none, so running this again
                        // does not duplicate an existing structure.
                        if (!_unitOfWork.Folders.HasAny(organisationId, project.Id, null, null))
                        {
                            var folders = _unitOfWork.FolderTemplate.BuildFolderStructure(folderTemplates, project.Id, null, null);
                            _unitOfWork.FolderTemplate.BuildStructure(folders);
                            _unitOfWork.SaveChanges();
                        }
                    }
                    _unitOfWork.SuppressTimestampUpdate = false;
                    measure.Stop();
                },
                () => { },
                false);

            if (!isFastMigration)
            {
                // Only contacts not flagged as staff are processed here; staff are handled by the
                // next block. Their folders use type 4 templates.
                var contacts = _unitOfWork.Contacts.GetAll(organisationId).Where(p => p.IsStaff == false).ToList();
                var folderContactTemplates = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, 4).ToList();
                migrateRows(
                    contacts,
                    connection,
                    "Re-calculating Contacts",
                    contact =>
                    {
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.Contacts.UpdateStatistics(organisationId, contact.Id);
                        _unitOfWork.SaveChanges();
                        _unitOfWork.SuppressTimestampUpdate = false;
                        // The existence check is scoped to the contact id alone, with the project
                        // and staff arguments passed as null.
                        if (!_unitOfWork.Folders.HasAny(organisationId, null, contact.Id, null))
                        {
                            var folders = _unitOfWork.FolderTemplate.BuildFolderStructure(folderContactTemplates, null, contact.Id, null);
                            _unitOfWork.FolderTemplate.BuildStructure(folders);
                            _unitOfWork.SaveChanges();
                        }
                        _unitOfWork.SuppressTimestampUpdate = false;
                    },
                    () => { },
                    false);
            }

            if (!isFastMigration)
            {
                var staffs = _unitOfWork.Staff.All(organisationId).ToList();
                // Staff folders use type 2 templates. This migrateRows call, unlike the others,
                // passes an extra argument of 30.
                var folderStaffTemplates = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, 2).ToList();
                migrateRows(
                    staffs,
                    connection,
                    "Re-calculating Staff",
                    staff =>
                    {
                        _unitOfWork.SuppressTimestampUpdate = true;
                        _unitOfWork.Staff.UpdateStatistics(organisationId, staff.Id);
                        _unitOfWork.SaveChanges();
                        _unitOfWork.SuppressTimestampUpdate = false;
                        if (!_unitOfWork.Folders.HasAny(organisationId, null, null, staff.Id))
                        {
                            var folders = _unitOfWork.FolderTemplate.BuildFolderStructure(folderStaffTemplates, null, null, staff.Id);
                            _unitOfWork.FolderTemplate.BuildStructure(folders);
                            _unitOfWork.SaveChanges();
                            _unitOfWork.SuppressTimestampUpdate = false;
                        }
                    },
                    () => { },
                    false,
                    30);
            }
        }

        /// <summary>
        /// Converts legacy reminders into to-dos linked to their migrated parent. Only reminders
        /// whose parent is a note produce a to-do; every other case returns null.
        /// </summary>
        private void migrateReminders(AccountConnection connection, long organisationId)
        {
            var messages = _legacyUnitOfWork.Reminders.FindAll(connection);
            var staff = _legacyUnitOfWork.Employees();
            var staffKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("employees", organisationId).ToList();
            var projectKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projects", organisationId).ToList();
            var noteKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("notes", organisationId).ToList();
            var contractKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("contracts", organisationId).ToList();

            migrateMissingRows(messages,
                connection,
                "reminders",
                (item, key) =>
                {
                    // Reminders whose assigned employee has no translation are not converted.
                    var staffKey = staffKeys.Where(b => b.LegacyId == item.StaffId).FirstOrDefault();
                    if (staffKey == null)
                        return null;

                    KeyTranslation parentKey = null;
                    // Parent type 3 is looked up among project keys, 4 among contract keys and 5
                    // among note keys. Any other type leaves parentKey null, and the row returns
                    // null on the next check.
                    switch (item.ParentTypeId)
                    {
                        case 3: // Project
                            parentKey = projectKeys.Where(b => b.LegacyId == item.ParentId).FirstOrDefault();
                            break;
                        case 4: // Contract
                            parentKey = contractKeys.Where(b => b.LegacyId == item.ParentId).FirstOrDefault();
                            break;
                        case 5: // Notes
                            parentKey = noteKeys.Where(b => b.LegacyId == item.ParentId).FirstOrDefault();
                            break;
                    }
                    if (parentKey == null)
                        return null;

                    _unitOfWork.SuppressTimestampUpdate = true;
                    if (item.ParentTypeId != 5)    // Notes
                        return null;

                    var createdToDo = _unitOfWork.ToDos.Create(organisationId, newToDo =>
                    {
                        newToDo.OrganisationId = organisationId;


                        // A present reminder date is converted from the organisation's timezone to
                        // UTC. A missing date falls back to the current UTC time through
                        // GetValueOrDefault.
                        if (item.ReminderDate != null)
                            newToDo.DueDate = item.ReminderDate.Value.ToUtcTime(item.OrganisationTimezone);
                        else
                            newToDo.DueDate = item.ReminderDate.GetValueOrDefault(DateTime.UtcNow);

                        newToDo.Subject = "Migrated from V4";
                        newToDo.Text = item.ReminderText;

                        // Set Created By
                        long createdByStaffId = 0;
                        // The creator is found by matching the legacy employee's OperatorId to the
                        // reminder's CreatedBy, then translating that employee's Id through
                        // staffKeys.
                        staff
                        .Where(x => x.OperatorId == item.CreatedBy)
                        .IfFirstExistsThen(
                            (stf) =>
                            {
                                var createdByKey = staffKeys.Where(b => b.LegacyId == stf.Id).FirstOrDefault();
                                if (createdByKey != null)
                                    createdByStaffId = createdByKey.KeylongValue;
                            });
                        // Without a match or translation, the assigned staff member also becomes
                        // the creator. For example, a CreatedBy that no employee carries gives
                        // ContactId equal to AssignedContactId.
                        if (createdByStaffId == 0)
                            createdByStaffId = staffKey.KeylongValue;

                        newToDo.ContactId = createdByStaffId;
                        newToDo.AssignedContactId = staffKey.KeylongValue;
                        // An inactive legacy reminder is migrated as a completed to-do.
                        newToDo.Completed = !item.IsActive;

                        newToDo.CreatedDate = item.CreatedUTC;
                        newToDo.CreatedBy = item.CreatedBy;
                        newToDo.UpdatedDate = item.UpdatedUTC;
                        newToDo.UpdatedBy = item.UpdatedBy;
                    });

                    // The link uses the translated note key, since only notes reach this point. It
                    // is created before the single SaveChanges, which persists both the to-do and
                    // its link.
                    _unitOfWork.ToDoLinks.CreateToDoLink(organisationId, createdToDo.Id, true, null, null, null, parentKey.KeylongValue, null, null, null, null);

                    _unitOfWork.SaveChanges();
                    _unitOfWork.SuppressTimestampUpdate = false;

                    key.KeylongValue = createdToDo.Id;
                    return key;
                },
                () => { },
                false);
        }

        /// <summary>
        /// Migrates legacy project folder templates. When none exist, it onboards default templates
        /// instead, but only if the organisation has no type 1 template yet.
        /// </summary>
        private void migrateProjectFolderTemplates(AccountConnection connection, long organisationId)
        {
            var messages = _legacyUnitOfWork.ProjectFolders();
            var accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
            // Security levels must already be imported, because every template needs one and the
            // lookup below depends on this list.
            if (accessLevels.Count == 0)
                throw new Exception("Access levels have not been imported into the database");
            if (messages.Count == 0) // On board the folders
            {
                // Defaults are onboarded only when no type 1 template exists and
                // GetUserSecurityLevel returns a level. Otherwise nothing is created.
                var _folderTemplate = _unitOfWork.FolderTemplate.GetAllTemplates(organisationId, 1).FirstOrDefault();
                if (_folderTemplate == null)
                {
                    var _fullControlSecurityLevel = _unitOfWork.SecurityLevels.GetUserSecurityLevel(organisationId);
                    if (_fullControlSecurityLevel != null)
                        _unitOfWork.FolderTemplate.onBoard(organisationId, _fullControlSecurityLevel.Id, true, false, false);
                }
            }
            else
            {
                migrateMissingRows(messages,
                    connection,
                    "projectfoldertemplate",
                    (item, key) =>
                    {
                        var itm = new FolderTemplate()
                        {
                            OrganisationId = organisationId,
                            Name = item.Name,
                            IsDefaultEmailFolder = item.IsEmailDefaultIn
                        };

                        // Sub-project folders get template type 5 and all others type 1, the type
                        // the project pass in migrateProjectFinancials loads.
                        if (item.IsSubProjectFolder)
                            itm.FolderTermplateType = 5;
                        else
                            itm.FolderTermplateType = 1;

                        // FindByBaseOrNoAccess maps the legacy access level id. A null result
                        // aborts the run with an exception naming the id.
                        var _folderTemplateAccesssLevel = accessLevels.FindByBaseOrNoAccess(item.AccessLevelId);
                        if (_folderTemplateAccesssLevel == null)
                            throw new Exception(string.Format("Cannot find security level {0}", item.AccessLevelId));
                        itm.SecurityLevelId = _folderTemplateAccesssLevel.Id;


                        if (item.ParentId != 0)
                        {
                            // Parent translations are fetched for each row with a ParentId,
                            // instead of once up front as in the other methods. A parent without a
                            // translation leaves ParentFolderId unset, so the template is created
                            // at the top level.
                            var _folderTemplateParentKeys = _legacyUnitOfWork.KeyTransations.GetAllForTable("projectfoldertemplate", organisationId);
                            var _parentKey = _folderTemplateParentKeys.Where(b => b.LegacyId == item.ParentId).FirstOrDefault();
                            if (_parentKey != null)
                                itm.ParentFolderId = _parentKey.KeylongValue;
                        }

                        itm.CreatedDate = item.CreatedUTC;
                        itm.CreatedBy = item.CreatedBy;
                        itm.UpdatedDate = item.UpdatedUTC;
                        // An empty or null UpdatedBy falls back to CreatedBy.
                        itm.UpdatedBy = string.IsNullOrEmpty(item.UpdatedBy) ? item.CreatedBy : item.UpdatedBy;

                        var _newFolderTemplate = _unitOfWork.FolderTemplate.Create(itm);
                        _unitOfWork.SaveChanges();

                        key.KeylongValue = _newFolderTemplate.Id;
                        return key;
                    },
                    () =>
                    {
                        // This second callback, empty in every other call here, reloads the access
                        // level list that the row callback searches.
                        accessLevels = _unitOfWork.SecurityLevels.All(organisationId).ToList();
                    }, false);
            }
        }

        private void migrateWorkbreakdownTemplates(AccountConnection connection, long organisationId)
        {
            // Template projects are onboarded only when the organisation has none, so repeated
            // runs do not add duplicates.
            if (!_unitOfWork.Projects.HasTemplateProjects(organisationId))
            {
                _unitOfWork.Projects.OnBoardProjectTemplates(organisationId);
                _unitOfWork.SaveChanges();
            }
        }

    }
}
