/*
 * Imports project-contact rows from a spreadsheet table in stages. CreateJob or Parse turns each
 * DataRow into an ImportProjectContactRow through ConvertToEntities. That step reads cells by
 * ExcelColumnAttribute and resolves project, contact, personnel and role against master records
 * loaded once per call, then flags errors and skipped rows before storing them in the imports
 * repository under JobType. SelectContacts and DeselectContacts change the Skipped flag on stored
 * rows. Import then reads the rows back, creates ProjectContact entities in batches of COMMIT_SIZE
 * and writes the new database ids back onto the rows. Failed rows can be copied into a DataTable
 * for download, and AuditLogImportResult records the outcome.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using C = Bralario.L10n.Strings;
using ContactType = Bralario.Infrastructure.Models.ContactTypeEnum;

namespace Bralario.Business.Practice.Concrete.Projects
{
    /// <summary>
    /// The project-name cache is a field that Import rebuilds at its start, so its contents last
    /// for one Import call only.
    /// </summary>
    public class ImportProjectContactService : IImportProjectContactService
    {
        /// <summary>
        /// Job type key under which these rows are stored in the imports repository. It is separate
        /// from ImportProjectsService.JobType, which holds the linked project rows.
        /// </summary>
        public const string JobType = "IMPORT_PROJECT_CONTACTS";
        /// <summary>
        /// Used both as the number of created project contacts saved per SaveChanges batch in
        /// Import and as the page size when paging contacts and projects into the master records.
        /// </summary>
        public const int COMMIT_SIZE = 100;

        private IImportsRepository _importsRepository;
        private IDatabaseUnitOfWork _dbUnitOfWork;
        private Dictionary<string, long> _projectNameAndIdMap = new Dictionary<string, long>();
        private Dictionary<string, Contact> _contactNameAndContactMap = new Dictionary<string, Contact>();
        /// <summary>
        /// Maps trimmed, lower-cased project names to database ids. Only names that were found are
        /// cached, so a missing name is queried again each time it appears.
        /// </summary>
        private Dictionary<string, long> _projectNameAndIdCache;
        private IUserIdentityService _userIdentityService;
        private ITableUnitOfWork _tableUnitOfWork;

        public ImportProjectContactService(IDatabaseUnitOfWork dbUnitOfWork, IUserIdentityService userIdentityService, ITableUnitOfWork tableUnitOfWork, IImportsRepository importsRepository)
        {
            _dbUnitOfWork = dbUnitOfWork;
            _userIdentityService = userIdentityService;
            _tableUnitOfWork = tableUnitOfWork;
            _importsRepository = importsRepository;
        }

        /// <summary>
        /// Returns an empty string, without creating a job, for a null or empty table. Otherwise
        /// the rows are parsed and the repository's job id is returned. importProjectJobId names
        /// the project import job whose rows the contacts may refer to.
        /// </summary>
        public string CreateJob(long organisationId, long loggedInUserId, string importProjectJobId, DataTable tableWithProjectContacts)
        {
            if (tableWithProjectContacts == null || tableWithProjectContacts.Rows == null || tableWithProjectContacts.Rows.Count == 0)
                return string.Empty;

            var parseResult = ConvertToEntities(organisationId, loggedInUserId, importProjectJobId, tableWithProjectContacts);

            return _importsRepository.CreateJob(JobType, organisationId, loggedInUserId, parseResult, importProjectJobId);
        }

        /// <summary>
        /// Parses into the existing job named by importProjectJobId instead of creating one. The
        /// table is not checked for null or empty here the way CreateJob checks it.
        /// </summary>
        public void Parse(long organisationId, long loggedInUserId, string importProjectJobId, DataTable tableWithProjectContacts)
        {
            var parseResult = ConvertToEntities(organisationId, loggedInUserId, importProjectJobId, tableWithProjectContacts);

            _importsRepository.UploadParsedRecords(JobType, importProjectJobId, organisationId, loggedInUserId, parseResult);
        }

        public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
        {
            return _importsRepository.GetJobStatistics<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType);
        }

        public IPagingList<ImportProjectContactRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria)
        {
            return _importsRepository.GetPaged<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType, criteria);
        }

        /// <summary>
        /// Rows with errors are reported as failed and are not written back. Skipped rows get a
        /// "Skipped" error and are written back, and rows whose project is not yet in the database
        /// fail. ImportedCount grows only when a batch is saved. Example: 250 creatable rows are
        /// saved after 100, after 200 and in a final save of 50, so ImportedCount ends at 250.
        /// </summary>
        public ImportProjectContactsResult Import(long organisationId, long loggedInUserId, string jobId)
        {
            var result = new ImportProjectContactsResult();

            var records = _importsRepository.GetAll<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType);
            // Reset before the empty check, so every call starts with an empty cache.
            _projectNameAndIdCache = new Dictionary<string, long>();

            if (records == null || records.Count == 0)
                return result;

            var recordsToUpdate = new List<ImportProjectContactRow>();

            // Pairs each row with its created entity, so the database id assigned on save can be
            // copied back after the final commit.
            var tempAndActualObjectMap = new Dictionary<ImportProjectContactRow, ProjectContact>();

            var committedCount = 0;

            records.ForEach(eachImportProjectContactRow => {

                // Rows with errors were already marked Skipped during parsing. They are counted as
                // failed but not added to recordsToUpdate, so their stored state is left
                // unchanged.
                if (eachImportProjectContactRow.HasError)
                {
                    result.FailedRecords.Add(eachImportProjectContactRow);
                    return;
                }

                if (eachImportProjectContactRow.Skipped)
                {
                    // The added message is stored with the row when recordsToUpdate is written
                    // back at the end.
                    eachImportProjectContactRow.Errors.Add("Skipped");
                    result.FailedRecords.Add(eachImportProjectContactRow);
                    recordsToUpdate.Add(eachImportProjectContactRow);
                    return;
                }

                var projectContact = Map(organisationId, eachImportProjectContactRow);

                // Map returns ProjectId 0 when no database project has this row's project name,
                // for example when the linked project row has not been imported yet.
                if (projectContact.ProjectId == 0)
                {
                    eachImportProjectContactRow.Errors.Add("Cannot import the project contact as project has not been imported. Import the project and try again.");
                    result.FailedRecords.Add(eachImportProjectContactRow);
                    recordsToUpdate.Add(eachImportProjectContactRow);
                    return;
                }

                var created = _dbUnitOfWork.ProjectContacts.CreateForImport(organisationId, projectContact.ProjectId, projectContact);
                tempAndActualObjectMap.Add(eachImportProjectContactRow, created);

                // The pre-increment counts this row before the comparison, so the save happens on
                // the 100th creation rather than the 101st.
                if (++committedCount >= COMMIT_SIZE)
                {
                    Commit();
                    result.ImportedCount += committedCount;
                    committedCount = 0;
                }

            });

            // Saves the rest of the last partial batch. It runs even when nothing is pending, and
            // committedCount then adds zero.
            Commit();
            result.ImportedCount += committedCount;

            // Ids are read only after every commit has run, so each created entity has been
            // through SaveChanges.
            foreach (var eachMapItem in tempAndActualObjectMap)
            {
                eachMapItem.Key.DatabaseId = eachMapItem.Value.Id;
                recordsToUpdate.Add(eachMapItem.Key);
            }

            // One write covers skipped rows, rows without a project, and imported rows carrying
            // their DatabaseId.
            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, recordsToUpdate);

            return result;
        }

        /// <summary>
        /// Returns null, not an empty table, when the result is null or has no failed records.
        /// </summary>
        public DataTable GetTableWithErrorRecords(ImportProjectContactsResult result)
        {
            DataTable table = null;

            if (result != null && result.FailedRecords != null && result.FailedRecords.Count > 0)
            {
                table = CopyRowsToDataTable(result.FailedRecords);
            }

            return table;
        }

        /// <summary>
        /// Marks the matching stored rows as skipped whatever their errors. Ids that match no row
        /// are ignored, and if nothing matches the method returns without writing.
        /// </summary>
        public void DeselectContacts(long organisationId, long loggedInUserId, string jobId, List<long> contactIds)
        {
            var contacts = _importsRepository.GetById<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType, contactIds, false).ToList();

            if (contacts == null || contacts.Count == 0)
                return;

            contacts.ToList().ForEach(c => c.Skipped = true);

            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, contacts);
        }

        /// <summary>
        /// Only matching rows without errors are un-skipped, and rows with errors stay skipped. If
        /// any selected row belongs to a project import row that is itself skipped, a
        /// ValidationException is thrown and nothing is updated.
        /// </summary>
        public void SelectContacts(long organisationId, long loggedInUserId, string jobId, List<long> contactIds)
        {
            var contacts = _importsRepository.GetById<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType, contactIds, false).ToList();

            if (contacts == null || contacts.Count == 0)
                return;

            var selectedContacts = contacts.Where(c => !c.HasError).ToList();
            // Only negative ParentId values are checked. SetProjectId copies ParentId from either
            // a database project or a project import row, and the code treats the negative ones as
            // project import rows that need the skipped check.
            var projectIds = selectedContacts.Where(r => r.ParentId != null && r.ParentId < 0).Select(r => r.ParentId.Value).ToList();

            if (projectIds.Count > 0)
            {
                var projects = _importsRepository.GetById<ImportProjectRow>(organisationId, loggedInUserId, jobId, ImportProjectsService.JobType, projectIds, false);
                var hasSkipped = projects.Where(r => r.Skipped).Any();

                if (hasSkipped)
                    throw new ValidationException("Cannot select a contact record for a skipped project record");
            }

            selectedContacts.ForEach(c => c.Skipped = false);

            _importsRepository.Update(organisationId, loggedInUserId, jobId, JobType, selectedContacts);
        }

        /// <summary>
        /// The skipped count comes from the stored job statistics, while the error and imported
        /// counts come from the in-memory result. For that reason it belongs after Import, with
        /// ResultFileName set if the error-file path should be recorded.
        /// </summary>
        public void AuditLogImportResult(long organisationId, string slug, long loggedInUserId, string jobId, ImportProjectContactsResult result)
        {
            var statistics = _importsRepository.GetJobStatistics<ImportProjectContactRow>(organisationId, loggedInUserId, jobId, JobType);
            var userFullName = _userIdentityService.GetUserFullName(_dbUnitOfWork.CurrentUser.UserName);

            var audit = new ImportAudit
            {
                AuditDateTime = DateTime.UtcNow,
                ImportTypeId = (int)ImportTypes.ProjectsImport,
                JobId = jobId,
                NumberOfErrorRecords = result.FailedRecords.Count(),
                NumberOfImportedRecords = result.ImportedCount,
                NumberOfSkippedRecords = statistics.SkippedRecordCount,
                OrganisationId = organisationId,
                Tag = string.Empty,
                UserFullname = userFullName,
                Username = _dbUnitOfWork.CurrentUser.UserName,
                PathToErrorRecordsFile = result.ResultFileName
            };

            _tableUnitOfWork.ImportAudit.Add(audit);
        }

        /// <summary>
        /// Called by Import for each batch and once at the end. The ids Import reads from the
        /// created entities afterwards depend on SaveChanges having run here before Reset.
        /// </summary>
        private void Commit()
        {
            _dbUnitOfWork.SaveChanges();
            _dbUnitOfWork.Reset();
        }

        /// <summary>
        /// Returns 0 when no project has the name. The query uses the trimmed, lower-cased name, so
        /// " Project A " and "project a" share the cache key "project a".
        /// </summary>
        private long GetProjectIdByName(long organisationId, string name)
        {
            var formattedName = name.TrimAndLower();

            if (_projectNameAndIdCache.ContainsKey(formattedName))
                return _projectNameAndIdCache[formattedName];

            var found = _dbUnitOfWork.Projects.GetByName(organisationId, formattedName);

            if (found != null)
            {
                _projectNameAndIdCache.Add(formattedName, found.Id);
                return found.Id;
            }
            else
                return 0;
        }

        /// <summary>
        /// Builds the entity from ids resolved during parsing, except ProjectId. ProjectId is
        /// looked up again by name because the row's stored id may be the negative temporary id of
        /// a project import row that has since been imported. A RoleId of 0 becomes a null role.
        /// </summary>
        private ProjectContact Map(long organisationId, ImportProjectContactRow eachImportProjectContactRow)
        {
            var projectContact = new ProjectContact
            {
                OrganisationId = organisationId,
                ContactId = eachImportProjectContactRow.ContactId,
                PersonnelContactId = eachImportProjectContactRow.PersonnelId,
                ContactRoleId = eachImportProjectContactRow.RoleId != 0 ? eachImportProjectContactRow.RoleId : (long?)null,
                IsPrimary = eachImportProjectContactRow.IsPrimaryContact,
                IsInvoice = eachImportProjectContactRow.IsInvoiceContact,
                IsCareOf = eachImportProjectContactRow.IsCareOfInvoiceContact
            };

            projectContact.ProjectId = GetProjectIdByName(organisationId, eachImportProjectContactRow.ProjectName);
            projectContact.IsActive = true;

            return projectContact;
        }

        /// <summary>
        /// Order matters: SetContactId fills ContactId and ContactTypeId, which SetPersonnelId and
        /// the existence check read. Rows with per-row errors are marked Skipped before
        /// SkipIfProjectHasErrors runs. The cross-row checks wait until every row is parsed because
        /// they compare rows with each other.
        /// </summary>
        private List<ImportProjectContactRow> ConvertToEntities(long organisationId, long loggedInUserId, string importProjectJobId, DataTable table)
        {
            var parseResult = new List<ImportProjectContactRow>();
            var masterRecords = LoadAllMasterRecords(organisationId, loggedInUserId, importProjectJobId);

            var properties = GetPropertiesWithExcelColumnAttribute();

            // Gives each row a temporary negative id: -1, -2, -3 and so on, one step per DataRow.
            int fTempId = 0;

            var tableColumns = new List<DataColumn>();

            if (table.Columns != null)
            {
                foreach (DataColumn c in table.Columns)
                {
                    tableColumns.Add(c);
                }
            }

            foreach (DataRow eachRow in table.Rows)
            {
                var importProjectContactRow = new ImportProjectContactRow();

                // fTempId is decremented first and the row takes the new value, so the first row
                // gets -1.
                importProjectContactRow.Id = 
                    fTempId = fTempId - 1;

                properties.ForEach(p =>
                {
                    var propertyAttribute = p.GetCustomAttribute<ExcelColumnAttribute>();
                    var columnName = propertyAttribute.ColumnName;
                    // Columns are matched by name, ignoring case and surrounding spaces, and the
                    // first match is used.
                    var tableColumn = tableColumns.Where(eachColumn => eachColumn.ColumnName != null && eachColumn.ColumnName.TrimAndLower() == columnName.TrimAndLower()).FirstOrDefault();
                    
                    // A missing column or a DBNull cell leaves the property null.
                    var excelValue = tableColumn == null || eachRow[tableColumn.ColumnName] is DBNull ? null : eachRow[tableColumn.ColumnName];

                    // Only string properties are trimmed. Any other property receives the raw cell
                    // object through SetValue, so its type must fit the property.
                    if (p.PropertyType == typeof(string) && excelValue != null)
                    {
                        excelValue = excelValue.ToString().Trim();
                    }

                    p.SetValue(importProjectContactRow, excelValue);
                });

                SetProjectId(ref importProjectContactRow,  masterRecords);
                SetContactId(ref importProjectContactRow, masterRecords);
                SetPersonnelId(ref importProjectContactRow, masterRecords);
                SetRole(ref importProjectContactRow, masterRecords);
                SetProjectRoles(ref importProjectContactRow, masterRecords);
                CheckIfProjectContactAlreadyExists(importProjectContactRow, masterRecords);

                // This catches errors from the per-row checks. Errors added later by the cross-row
                // checks are caught by SkipAllWithErrors at the end.
                if (importProjectContactRow.HasError)
                    importProjectContactRow.Skipped = true;

                SkipIfProjectHasErrors(importProjectContactRow, masterRecords);

                parseResult.Add(importProjectContactRow);
            }

            // ValidateUniquePrimaryContact only adds errors; the Skipped flag for those rows comes
            // from SkipAllWithErrors.
            ValidateUniquePrimaryContact(parseResult, masterRecords);
            CheckForDuplicates(parseResult);
            // Must run after the error checks because it looks for contact rows with errors. It
            // also writes changed rows back to the project import job.
            SkipProjects(organisationId, loggedInUserId, importProjectJobId, parseResult, masterRecords);
            SkipAllWithErrors(parseResult);

            return parseResult;
        }

        private void SkipAllWithErrors(List<ImportProjectContactRow> parseResult)
        {
            parseResult.Where(eachRow => eachRow.HasError).ToList().ForEach(eachRow => {
                eachRow.Skipped = true;
            });
        }

        /// <summary>
        /// Only rows that point at a project import row are affected. A row linked to an existing
        /// database project (positive ProjectId) returns at once.
        /// </summary>
        private void SkipIfProjectHasErrors(ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            if (importProjectContactRow.ProjectId > 0)
                return;

            var erredProject = masterRecords.ProjectsToBeImported.Where(p => p.Id == importProjectContactRow.ProjectId).FirstOrDefault();

            if (erredProject == null)
                return;

            if (erredProject.HasError)
            {
                importProjectContactRow.Errors.Add(C.ImportProjects_ProjectContactCannotBeImported);
                importProjectContactRow.Skipped = true;
            }
        }

        /// <summary>
        /// Groups rows by project, contact and personnel names, ignoring case and surrounding
        /// spaces, and marks every row in any group of two or more. Personnel names filled in by
        /// SetPersonnelId count here. Example: " Alpha"/"Jones" and "alpha"/"JONES" with blank
        /// personnel both get the error, not just the second.
        /// </summary>
        private void CheckForDuplicates(List<ImportProjectContactRow> parseResult)
        {
            var duplicateQuery = from eachParseResult in parseResult
                                 group eachParseResult by new
                                 {
                                     ProjectName = eachParseResult.ProjectName.TrimAndLower(),
                                     ContactName = eachParseResult.ContactName.TrimAndLower(),
                                     PersonnelName = eachParseResult.PersonnelName.TrimAndLower()
                                 } into grouped
                                 select new
                                 {
                                     Count = grouped.Count(),
                                     Records = grouped.Select(s => s).ToList()
                                 };

            foreach (var result in duplicateQuery)
            {
                if (result.Count > 1)
                {
                    result.Records.ForEach(r => {
                        r.Skipped = true;
                        r.Errors.Add("The project contact can only be added once to the project. Duplicate project contact records exist in the excel.");
                    });
                }
            }
        }

        /// <summary>
        /// Compares the resolved ids against existing project contacts and only adds an error;
        /// ConvertToEntities then marks the row skipped. A negative ProjectId for a project still
        /// to be imported matches no database record.
        /// </summary>
        private void CheckIfProjectContactAlreadyExists(ImportProjectContactRow row, MasterRecords masterRecords)
        {
            var existing = masterRecords.ProjectContactsForImportUsage.Where(pc => pc.ProjectId == row.ProjectId && pc.ContactId == row.ContactId && pc.PersonnelContactId == row.PersonnelId).FirstOrDefault();
            if (existing != null)
                row.Errors.Add("The project contact already exists for this project. The same contact cannot be added twice to the same project.");
        }

        /// <summary>
        /// For each project id, negative temporary ones included, every new primary row gets the
        /// error when more than one new row is primary or the database already has a primary for
        /// that project. Example: a single new primary row fails if the project already has a
        /// primary, and passes otherwise.
        /// </summary>
        private void ValidateUniquePrimaryContact(List<ImportProjectContactRow> parseResult, MasterRecords masterRecords)
        {
            parseResult
                .Where(r => r.ProjectId != 0)
                .Select(r => r.ProjectId)
                .Distinct()
                .ToList()
                .ForEach(pId =>
                {
                    var newPrimary = parseResult.Where(r => r.ProjectId == pId && r.IsPrimaryContact).ToList();
                    var existingPrimary = masterRecords.ProjectContactsForImportUsage.Where(p => p.ProjectId == pId && p.IsPrimary).FirstOrDefault();

                    if (newPrimary.Count > 1 || existingPrimary != null)
                    {
                        newPrimary.ForEach(pc => pc.Errors.Add(C.OnlyOnePrimaryContactPossibleForEachProject));
                    }
                });
        }

        /// <summary>
        /// Reflects over the public properties of the row type. This runs once per
        /// ConvertToEntities call and once per row in CopyRowToDataTable.
        /// </summary>
        private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
        {
            var type = new ImportProjectContactRow();
            return type.GetType().GetProperties().Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
        }

        /// <summary>
        /// Finds project import rows that are not yet skipped and have at least one contact row
        /// with an error. Each one is marked skipped with an error, every contact row with the same
        /// project name is skipped, and the changed project rows are saved to the project import
        /// job. The contact rows are saved by the caller with the rest of parseResult.
        /// </summary>
        private void SkipProjects(long organisationId, long loggedInUserId, string importProjectJobId, List<ImportProjectContactRow> importRows, MasterRecords masterRecords)
        {
            // The join gives one result per erroneous contact row, so a project with three such
            // rows appears three times before Distinct.
            var projects = (from eachContactImportRow in importRows
                            join eachProjectToImport in masterRecords.ProjectsToBeImported
                                on eachContactImportRow.ProjectId equals eachProjectToImport.Id
                            where eachContactImportRow.ProjectId < 0 && eachContactImportRow.HasError && !eachProjectToImport.Skipped
                            select eachProjectToImport)
                            .Distinct()
                            .ToList();

            if (projects == null || projects.Count == 0)
                return;

            projects.ForEach(eachProject =>
            {
                eachProject.Skipped = true;
                eachProject.Errors.Add("The linked project contacts has errors. Due to this the project cannot be imported.");
                // Matching by name, ignoring case but not surrounding spaces, reaches every
                // contact row of the project, including rows without errors.
                var rows = importRows.Where(eachProjectContactRow => String.Compare(eachProjectContactRow.ProjectName, eachProject.Name, true) == 0);
                foreach (var row in rows)
                {
                    row.Skipped = true;
                }
            });

            _importsRepository.Update(organisationId, loggedInUserId, importProjectJobId, ImportProjectsService.JobType, projects);
        }

        /// <summary>
        /// A blank flag becomes false. A non-blank value other than yes, y, no or n adds an error
        /// and leaves the flag unchanged.
        /// </summary>
        private void SetProjectRoles(ref ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            var formattedIsPrimary = ConvertToBool(importProjectContactRow.PrimaryContact);

            if (!string.IsNullOrWhiteSpace(importProjectContactRow.PrimaryContact) && formattedIsPrimary == null)
                importProjectContactRow.Errors.Add(C.PrimaryContactInvalidShouldBeYesOrNo);
            else
                importProjectContactRow.IsPrimaryContact = formattedIsPrimary != null && (bool)formattedIsPrimary ? true : false;


            var formattedIsInvoice = ConvertToBool(importProjectContactRow.InvoiceContact);

            if (!string.IsNullOrEmpty(importProjectContactRow.InvoiceContact) && formattedIsInvoice == null)
                importProjectContactRow.Errors.Add(C.InvoiceContactInvalidShouldBeYesOrNo);
            else
                importProjectContactRow.IsInvoiceContact = formattedIsInvoice != null && (bool)formattedIsInvoice ? true : false;


            var formattedIsInvoiceCareOf = ConvertToBool(importProjectContactRow.CareOfInvoiceContact);

            if (!string.IsNullOrWhiteSpace(importProjectContactRow.CareOfInvoiceContact) && formattedIsInvoiceCareOf == null)
                importProjectContactRow.Errors.Add(C.CareOfInvoiceContactInvalidShouldBeYesOrNo);
            else
                importProjectContactRow.IsCareOfInvoiceContact = (formattedIsInvoiceCareOf != null) && (bool)formattedIsInvoiceCareOf == true ? true : false;
        }

        /// <summary>
        /// A blank role falls back to the first role marked IsDefault. A missing default or an
        /// unknown role name adds the same invalid-role error. Names are compared ignoring case and
        /// surrounding spaces.
        /// </summary>
        private void SetRole(ref ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            var formattedRole = importProjectContactRow.Role.TrimAndLower();

            if (string.IsNullOrWhiteSpace(formattedRole))
            {
                var role = masterRecords.Roles.Where(r => r.IsDefault == true).FirstOrDefault();

                if (role != null)
                    importProjectContactRow.RoleId = role.Id;
                else
                    importProjectContactRow.Errors.Add(C.ImportProjects_ContactRoleIsInvalid);

                return;
            }

            var foundRole = masterRecords.Roles.Where(r => r.Name.TrimAndLower() == formattedRole).FirstOrDefault();

            if (foundRole != null)
                importProjectContactRow.RoleId = foundRole.Id;
            else
                importProjectContactRow.Errors.Add(C.ImportProjects_ContactRoleIsInvalid);
        }

        /// <summary>
        /// Relies on SetContactId having set ContactId and ContactTypeId. For a company, a blank
        /// personnel name or the localised manager name makes the company its own personnel. Any
        /// other name must match a child contact whose ParentContactId is the company.
        /// </summary>
        private void SetPersonnelId(ref ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            var contactId = importProjectContactRow.ContactId;

            // contact Id should always be set, but added just in case
            if (contactId <= 0)
                return;

            var formattedContactName = importProjectContactRow.ContactName.TrimAndLower();
            var formattedPersonnelName = importProjectContactRow.PersonnelName.TrimAndLower();
            ContactItemForImport foundPersonnel = null;

            if (importProjectContactRow.ContactTypeId == (long)ContactType.Organisation)
            {
                // the manager
                if (string.IsNullOrWhiteSpace(formattedPersonnelName) || (formattedPersonnelName == C.TheManager.ToLower()))
                {
                    importProjectContactRow.PersonnelName = C.TheManager;
                    importProjectContactRow.PersonnelId = importProjectContactRow.ContactId;
                    return;
                }

                // Personnel are contacts whose parent is this company; if several share the name,
                // the first in the list wins.
                foundPersonnel = masterRecords.Contacts.Where(c =>
                {
                    if (c.ParentContactId != null && c.ParentContactId.Value == contactId && c.Name.TrimAndLower() == formattedPersonnelName)
                        return true;

                    return false;
                }).FirstOrDefault();

                if (foundPersonnel != null)
                    importProjectContactRow.PersonnelId = foundPersonnel.Id;
                else
                    importProjectContactRow.Errors.Add(string.Format(C.ProjectContactPersonnelDoesNotExist, formattedPersonnelName));
            }
            else
            {
                // individual
                if (formattedContactName == formattedPersonnelName)
                    importProjectContactRow.PersonnelId = importProjectContactRow.ContactId;
                else if (importProjectContactRow.ContactTypeId == (long)ContactType.Individual)
                {
                    // A blank personnel name for an individual copies the contact name into
                    // PersonnelName, so duplicate checks compare the filled-in name.
                    if (string.IsNullOrWhiteSpace(formattedPersonnelName))
                    {
                        importProjectContactRow.PersonnelName = importProjectContactRow.ContactName;
                        importProjectContactRow.PersonnelId = importProjectContactRow.ContactId;
                        return;
                    }

                    // then - personnel name
                    foundPersonnel = masterRecords.Contacts.Where(c =>
                    {
                        if (c.ParentContactId != null && c.ParentContactId.Value == contactId && c.Name.TrimAndLower() == formattedPersonnelName)
                            return true;

                        return false;
                    }).FirstOrDefault();

                    if (foundPersonnel != null)
                        importProjectContactRow.PersonnelId = foundPersonnel.Id;
                    else
                        importProjectContactRow.Errors.Add(string.Format(C.ProjectContactPersonnelDoesNotExist, formattedPersonnelName));
                }
            }
        }

        /// <summary>
        /// Takes the first contact of any type whose name matches, then rejects it if it is neither
        /// a company nor an individual. A same-named contact of another type earlier in the list
        /// therefore causes an error. On any error ContactId keeps its previous value, and
        /// SetPersonnelId returns when it is not positive.
        /// </summary>
        private void SetContactId(ref ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            if (string.IsNullOrWhiteSpace(importProjectContactRow.ContactName))
            {
                importProjectContactRow.Errors.Add("Project contact name cannot be blank");
                return;
            }

            var formattedContactName = importProjectContactRow.ContactName.TrimAndLower();
            var companyOrIndividual = masterRecords.Contacts.Where(c => c.Name.TrimAndLower() == formattedContactName).FirstOrDefault();

            if (companyOrIndividual == null)
            {
                importProjectContactRow.Errors.Add(string.Format(C.ProjectContactCompanyOrIndividualDoesNotExist, formattedContactName));
                return;
            }

            if (companyOrIndividual.ContactTypeId != (long)ContactType.Organisation && companyOrIndividual.ContactTypeId != (long)ContactType.Individual)
            {
                importProjectContactRow.Errors.Add("Contact name should be of a company or an individual");
                return;
            }

            importProjectContactRow.ContactId = companyOrIndividual.Id;
            importProjectContactRow.ContactTypeId = companyOrIndividual.ContactTypeId;
        }

        /// <summary>
        /// Database projects are searched before project import rows, so a name present in both
        /// links to the database project. ParentId and ProjectId both take the found id. Example: a
        /// name found only among the import rows takes that row's Id, which SkipIfProjectHasErrors
        /// and SkipProjects then match.
        /// </summary>
        private void SetProjectId(ref ImportProjectContactRow importProjectContactRow, MasterRecords masterRecords)
        {
            if (string.IsNullOrWhiteSpace(importProjectContactRow.ProjectName))
            {
                importProjectContactRow.Errors.Add("The project name cannot be blank. Please enter a unique project name and try again.");
                return;
            }

            var formattedProjectName = importProjectContactRow.ProjectName.TrimAndLower();
            var project = masterRecords.Projects.Where(p => p.Name.ToLower() == formattedProjectName).FirstOrDefault();

            if (project != null)
            {
                importProjectContactRow.ParentId = project.Id;
                importProjectContactRow.ProjectId = project.Id;
                return;
            }

            var importProject = masterRecords.ProjectsToBeImported.Where(p => p.Name.TrimAndLower() == formattedProjectName).FirstOrDefault();

            if (importProject != null)
            {
                importProjectContactRow.ParentId = importProject.Id;
                importProjectContactRow.ProjectId = importProject.Id;
                return;
            }

            importProjectContactRow.Errors.Add("A matching 'project name' has not been found in Synergy. The project must exist in Synergy with the same name, or be listed in the 'projects' tab of the Excel file.");
        }

        /// <summary>
        /// Loaded once per ConvertToEntities call so that the per-row lookups run in memory.
        /// Project contacts are reduced to the four fields the checks compare.
        /// </summary>
        private MasterRecords LoadAllMasterRecords(long organisationId, long loggedInUserId, string importProjectImportId)
        {
            var masterRecords = new MasterRecords
            {
                ProjectsToBeImported = _importsRepository.GetAll<ImportProjectRow>(organisationId, loggedInUserId, importProjectImportId, ImportProjectsService.JobType),
                Roles = _dbUnitOfWork.Roles.GetAll(organisationId).ToList(),
                ProjectContactsForImportUsage = _dbUnitOfWork.ProjectContacts.All(organisationId).Select(x => new ProjectContactForImport
                {
                    ProjectId = x.ProjectId,
                    ContactId = x.ContactId,
                    PersonnelContactId = x.PersonnelContactId,
                    IsPrimary = x.IsPrimary
                }).ToList(),
                Projects = GetAllProjects(organisationId),
                Contacts = GetAllContacts(organisationId)
            };

            return masterRecords;
        }

        /// <summary>
        /// Reads every page in turn and stops on a null or empty page or when HasNext is false.
        /// Page is advanced before HasNext is checked.
        /// </summary>
        private List<ContactItemForImport> GetAllContacts(long organisationId)
        {
            var all = new List<ContactItemForImport>();
            var loopNext = true;
            var criteria = new PagingCriteria
            {
                Page = 1,
                PageSize = COMMIT_SIZE
            };

            while (loopNext)
            {
                var paged = _dbUnitOfWork.Contacts.GetForImport(organisationId, criteria);

                if (paged == null || paged.Items == null || paged.Items.Count == 0)
                    loopNext = false;
                else
                {
                    all.AddRange(paged.Items.ToList());
                    criteria.Page++;

                    if (!paged.HasNext)
                        loopNext = false;
                }
            }

            return all;
        }
        /// <summary>
        /// Uses the same paging loop as GetAllContacts, over project headers.
        /// </summary>
        private List<ProjectHeader> GetAllProjects(long organisationId)
        {
            var loopNext = true;
            var criteria = new ProjectCriteria
            {
                Page = 1,
                PageSize = COMMIT_SIZE
            };
            var allProjects = new List<ProjectHeader>();

            while (loopNext)
            {
                var paged = _dbUnitOfWork.Projects.GetPaged(criteria, organisationId);

                if (paged == null || paged.Items == null || paged.Items.Count == 0)
                    loopNext = false;
                else
                {
                    allProjects.AddRange(paged.Items.ToList());
                    criteria.Page++;

                    if (!paged.HasNext)
                        loopNext = false;
                }
            }

            return allProjects;
        }

        /// <summary>
        /// Returns null both for blank and for unrecognised values, so callers tell the two apart
        /// by checking the raw string. Example: " Yes " gives true and "maybe" gives null.
        /// </summary>
        private bool? ConvertToBool(string val)
        {
            if (string.IsNullOrWhiteSpace(val))
                return null;

            var formattedVal = val.TrimAndLower();

            if (formattedVal == "yes" || formattedVal == "y")
                return true;

            if (formattedVal == "no" || formattedVal == "n")
                return false;

            return null;
        }

        /// <summary>
        /// Lookup data shared by the parsing steps of one ConvertToEntities call.
        /// </summary>
        private class MasterRecords
        {
            public List<ProjectHeader> Projects { get; set; }
            public List<ImportProjectRow> ProjectsToBeImported { get; set; }
            public List<ContactItemForImport> Contacts { get; set; }
            public List<Role> Roles { get; set; }
            public List<ProjectContact> ProjectContacts { get; set; }
            public List<ProjectContactForImport> ProjectContactsForImportUsage { get; set; }
        }

        private DataTable CopyRowsToDataTable(List<ImportProjectContactRow> projectContactRows)
        {
            var table = GetEmptyTable();

            projectContactRows.ForEach(row => {
                CopyRowToDataTable(table, row);
            });

            return table;
        }

        /// <summary>
        /// A skipped row without errors shows the localised skipped text; otherwise its errors are
        /// joined with commas. Values go into columns named after the properties, and properties
        /// with no such column are left out.
        /// </summary>
        private void CopyRowToDataTable(DataTable table, ImportProjectContactRow importRow)
        {
            var properties = GetPropertiesWithExcelColumnAttribute();

            var eachDataRow = table.NewRow();

            if (importRow.Skipped && !importRow.HasError)
                eachDataRow["Errors"] = C.Skipped;
            else if (importRow.Errors != null)
                eachDataRow["Errors"] = string.Join(",", importRow.Errors);

            foreach (var eachProperty in properties)
            {
                var column = table.Columns[eachProperty.Name];

                if (column != null)
                {
                    eachDataRow[column] = eachProperty.GetValue(importRow);
                }
            }

            table.Rows.Add(eachDataRow);
        }

        /// <summary>
        /// Column names are the property names, so CopyRowToDataTable can find them, and the
        /// captions hold the localised headings. The Errors column comes first.
        /// </summary>
        private DataTable GetEmptyTable()
        {
            var columnIds = new Dictionary<string, string>()
            {
                { "Errors", C.Errors },
                { "ProjectName", C.ImportProjectContactColumn_ProjectName },
                { "ContactName", C.ImportProjectContactColumn_ContactName },
                { "PersonnelName", C.ImportProjectContactColumn_PersonnelName },
                { "Role", C.ImportProjectContactColumn_Role },
                { "PrimaryContact", C.ImportProjectContactColumn_PrimaryContact },
                { "InvoiceContact", C.ImportProjectContactColumn_InvoiceContact },
                { "CareOfInvoiceContact", C.ImportProjectContactColumn_CareOfInvoiceContact }
            };

            var table = new DataTable();

            foreach (var eachColumn in columnIds)
            {
                AddColumn(table, eachColumn.Key, eachColumn.Value);
            }

            return table;
        }

        private void AddColumn(DataTable table, string columnId, string localisedName)
        {
            table.Columns.Add(columnId);
            table.Columns[columnId].Caption = localisedName;
        }

    }
}
