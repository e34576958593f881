/*
 * Runs the staff spreadsheet import for one organisation in stages, which share state through the
 * imports repository (keyed by JobType and job id) and through the job fields on the organisation
 * record. A file upload stores the bytes, marks the job UPLOAD_COMPLETE on the organisation and
 * posts to the organisation's Parse route. Parse turns a DataTable into ImportStaffRow objects,
 * validates each one and stores them under the job. Select and Deselect then change the Skipped
 * flags, and QueueImport checks licences and posts to the Import route. Import creates staff
 * contacts manager-first, tags them and queues a resourcing recalculation, and failed or skipped
 * rows can be written back to a DataTable for an error spreadsheet.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Identity.Abstract;
using Address = Bralario.Models.Address;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Principal;

namespace Bralario.Business.Practice.Concrete
{
	public class ImportStaffsService : IImportStaffsService
	{
		/// <summary>
		/// Job type key passed to every repository call, so that the rows, statistics and results
		/// of staff jobs are stored apart from other kinds of import.
		/// </summary>
		public const string JobType = "IMPORT_STAFF";

		private readonly IImportsRepository _importsRepository;

		private readonly IDatabaseUnitOfWork _unitOfWork;

		private readonly IPracticeDbContext _db;

		private readonly IUserIdentityService _userIdentityService;

		private readonly IRateService _rateService;

		private readonly ITableUnitOfWork _tableUnitOfWork;

		private readonly IApiTaskImportsRepository _apiTaskRepositoryImports;

		private readonly IStaffService _staffService;

		private readonly IOfficeService _officeService;

		private static string[] tagSplitChars = new[] { "," };

		/// <summary>
		/// Day-first layouts tried with the invariant culture before the culture-dependent fallback
		/// in ValidateStartDate and ValidateEndDate. With them, a value like 3/7/yyyy is read as
		/// day 3 of month 7 whatever the server culture is, and full month names separated by
		/// hyphens also parse.
		/// </summary>
		private static string[] _allowedDateformats = new[]
		{
			"d/M/yyyy", "dd/M/yyyy", "d/MM/yyyy", "dd/MM/yyyy",
			"d-MMMM-yyyy", "dd-MMMM-yyyy"
		};

		/// <summary>
		/// Layout used when parsed dates are written back to the error spreadsheet, so day 5 of
		/// month 3 is written as 5/03 followed by the four-digit year.
		/// </summary>
		private static string _dateFormatForErrorXls = "d/MM/yyyy";

		/// <summary>
		/// Set by Parse and read by ValidateDefaultProjectNumber and
		/// ValidateLookupValuesShouldBeEnterCorrectly, so those validators depend on Parse having
		/// loaded it on this instance first.
		/// </summary>
		private Subscription _subscription;

		/// <summary>
		/// ImportStaffRow properties that hold fractions in the sheet but are shown as percentages.
		/// CopyRowToDataTable multiplies them by 100, and GetEmptyTable gives their columns the
		/// decimal type.
		/// </summary>
		private string[] _propertiesInPercentage = new[] { "CostSuper", "CostAvailability", "CostOverheadAdjustment", "TargetUtilisation" };

		/// <summary>
		/// Rows from the most recent Parse on this instance, returned by GetImportStaffRows; null
		/// until Parse has run.
		/// </summary>
		private List<ImportStaffRow> importStaffRows;

		/// <summary>
		/// Per-instance cache filled by GetCurrentFinancialControl; the cost and calendar defaults
		/// for every imported row come from it.
		/// </summary>
		private FinancialControl _currentFinancialControl;

		/// <summary>
		/// Maps each Phones property name to its localised spreadsheet header. FillPhones looks the
		/// key up by reflection, so every key must be an exact Phones property name or GetProperty
		/// returns null.
		/// </summary>
		private readonly Dictionary<string, string> phonePropAndColumnMap = new Dictionary<string, string>()
		{
			{"Mobile", Strings.ImportContactColumn_Mobilephone},
			{"Phone", Strings.ImportContactColumn_Phone},
			{"Phone2", Strings.ImportContactColumn_Workphone},
			{"Phone3", Strings.ImportContactColumn_Otherphone},
			{"SkypeName", Strings.ImportContactColumn_SkypeID},
			{"LinkedIn", Strings.ImportContactColumn_LinkedInID},
			{"Twitter", Strings.ImportContactColumn_TwitterID},
		};

		/// <summary>
		/// Home address headers, read by Parse into the row's StreetAddress with type id 10. The
		/// keys are Address property names, which GetAddress sets by reflection.
		/// </summary>
		private readonly Dictionary<string, string> homeAddressPropAndColumnMap = new Dictionary<string, string>()
		{
			{ "Address1", Strings.ImportStaffColumn_Homeaddressaddress1 },
			{ "Address2", Strings.ImportStaffColumn_Homeaddressaddress2 },
			{ "Town", Strings.ImportStaffColumn_HomeaddressTownSuburb  },
			{ "State", Strings.ImportStaffColumn_HomeaddressStateCounty },
			{ "ZipCode", Strings.ImportStaffColumn_HomeaddressPostCode },
			{ "Country", Strings.ImportStaffColumn_HomeaddressCountry },
		};

		/// <summary>
		/// Other-address headers, read by Parse into OtherAddress with type id 40; same key rule as
		/// the home map.
		/// </summary>
		private readonly Dictionary<string, string> otherAddressPropAndColumnMap = new Dictionary<string, string>()
		{
			{ "Address1", Strings.ImportContactColumn_Otheraddressaddress1 },
			{ "Address2", Strings.ImportContactColumn_OtheraddressAddress2 },
			{ "Town", Strings.ImportContactColumn_Otheraddresssuburbtown },
			{ "State", Strings.ImportContactColumn_OtheraddressState },
			{ "ZipCode", Strings.ImportContactColumn_OtheraddressPostcode },
			{ "Country", Strings.ImportContactColumn_OtheraddressCountry },
		};

		/// <summary>
		/// Postal address headers, read by Parse into PostalAddress with type id 30.
		/// </summary>
		private readonly Dictionary<string, string> postalAddressPropAndColumnMap = new Dictionary<string, string>()
		{
			{ "Address1", Strings.ImportStaffColumn_PostalAddressAddress1 },
			{ "Address2", Strings.ImportStaffColumn_PostalAddressAddress2 },
			{ "Town", Strings.ImportStaffColumn_PostalAddressSuburbTown },
			{ "State", Strings.ImportStaffColumn_PostalAddressStateCounty },
			{ "ZipCode", Strings.ImportStaffColumn_PostalAddressPostCode },
			{ "Country", Strings.ImportStaffColumn_PostalAddressCountry }
		};

		/// <summary>
		/// Work address headers, which Parse reads into BillingAddress with type id 20.
		/// </summary>
		private readonly Dictionary<string, string> workAddressPropAndColumnMap = new Dictionary<string, string>()
		{
			{ "Address1", Strings.ImportStaffColumn_workaddressaaddress1 },
			{ "Address2", Strings.ImportStaffColumn_workaddressaaddress2 },
			{ "Town", Strings.ImportStaffColumn_workaddressSuburbTown },
			{ "State", Strings.ImportStaffColumn_workaddressStateCounty },
			{ "ZipCode", Strings.ImportStaffColumn_workaddressPostCode },
			{ "Country", Strings.ImportStaffColumn_workaddressCountry }
		};

		/// <summary>
		/// Only stores collaborators; per-organisation state such as _subscription and the
		/// financial-control cache is filled later by Parse and GetCurrentFinancialControl.
		/// </summary>
		public ImportStaffsService(
			IImportsRepository importsRepository,
			IDatabaseUnitOfWork unitOfWork,
			IUserIdentityService userIdentityService,
			Business.Admin.Abstract.ISubscriptionsService subscriptionsService,
			IRateService rateService,
			ISecurityLevelService securityLevelService,
			ITableUnitOfWork tableUnitOfWork,
			IApiTaskImportsRepository apiTaskRepositoryImport,
			IStaffService staffService,
			IOfficeService officeService,
			IPracticeDbContext db)
		{
			_importsRepository = importsRepository;
			_unitOfWork = unitOfWork;
			_userIdentityService = userIdentityService;
			_tableUnitOfWork = tableUnitOfWork;
			_apiTaskRepositoryImports = apiTaskRepositoryImport;
			_rateService = rateService;
			_staffService = staffService;
			_officeService = officeService;
			_db = db;
		}

		/// <summary>
		/// Adds one audit entry for a finished job. The error count comes from the result's
		/// FailedRecords and the imported count and tag from the result, while the skipped count
		/// comes from the repository's statistics for the job, so the job's rows must still be
		/// readable when this runs.
		/// </summary>
		public void AuditLogImportResult(long organisationId, string slug, long loggedInUserId, string jobId, ImportStaffsResult result)
		{
			var jobStatistics = _importsRepository.GetJobStatistics<ImportStaffRow>(organisationId, loggedInUserId, jobId, JobType);

			// The current user's full name and user name are both taken from the unit of work, so
			// the audit records whoever is running the call.
			var currentUserFullname = _userIdentityService.GetUserFullName(_unitOfWork.CurrentUser.UserName);

			var audit = new ImportAudit()
			{
				AuditDateTime = DateTime.UtcNow,
				ImportTypeId = (int)ImportTypes.StaffsImport,
				JobId = jobId,
				NumberOfErrorRecords = result.FailedRecords.Count(),
				NumberOfImportedRecords = result.ImportedCount,
				NumberOfSkippedRecords = jobStatistics.SkippedRecordCount,
				OrganisationId = organisationId,
				Tag = result.Tag,
				UserFullname = currentUserFullname,
				Username = _unitOfWork.CurrentUser.UserName,
				PathToErrorRecordsFile = result.ResultFileName
			};

			_tableUnitOfWork.ImportAudit.Add(audit);
		}

		/// <summary>
		/// Loads every audit that matches the criteria and converts each UTC timestamp to the
		/// current user's time zone as a "G" (general date and time) string, then pages the list in
		/// memory.
		/// </summary>
		public IPagingList<ImportAudit> GetPagedAudits(long organisationId, ImportAuditCriteria criteria)
		{
			var importAudits = _tableUnitOfWork.ImportAudit.GetAuditsByCriteria(organisationId, criteria).ToList();

			IList<ImportAudit> formattedResults = new List<ImportAudit>();

			importAudits.ForEach(a => { a.AuditDateTimeString = a.AuditDateTime.AsLocalTime(_unitOfWork.CurrentUser.TimezoneId)
				.ToString("G"); formattedResults.Add(a); return; });

			// The audits were changed in place by the loop above, so the paged list carries the
			// formatted strings.
			return importAudits.ToPagingList(criteria);
		}

		/// <summary>
		/// Synchronous path: the table is parsed and validated straight away and the rows are
		/// stored with a new job. A null or empty table returns an empty string and creates no job.
		/// </summary>
		public string CreateJob(long organisationId, long loggedInUserId, DataTable tableWithStaffs)
		{
			if (tableWithStaffs == null || tableWithStaffs.Rows == null || tableWithStaffs.Rows.Count == 0)
			{
				return string.Empty;
			}

			var staffs = Parse(organisationId, tableWithStaffs);

			return _importsRepository.CreateJob(ImportStaffsService.JobType, organisationId, loggedInUserId, staffs);
		}

		/// <summary>
		/// Asynchronous path: the raw file bytes are stored under a new job, and parsing is
		/// requested through the organisation's Parse route instead of running here.
		/// </summary>
		public string CreateJob(long organisationId, long loggedInUserId, byte[] fileContent)
		{
			var jobId = _importsRepository.CreateJob(ImportStaffsService.JobType, organisationId, loggedInUserId, fileContent);

			// The organisation is loaded only for its slug, which forms the route posted below.
			var organisation = _unitOfWork.Organisations.GetById(organisationId);
			// Recording this job id on the organisation is what lets GetJobStatus and
			// UpdateJobStatus recognise the job later; a newer upload replaces it.
			SetJobStatusInDb(organisationId, jobId, "UPLOAD_COMPLETE", String.Empty);

			_apiTaskRepositoryImports.Post($"/Api/v2/Organisation/{organisation.Slug}/ImportStaffs/Parse?jobId={jobId}", null);

			return jobId;
		}

		/// <summary>
		/// Rows that passed validation but are marked skipped, either by the SkipOrImport column or
		/// by Deselect. Rows with errors are left out, even though Parse marks them skipped as
		/// well.
		/// </summary>
		public List<ImportStaffRow> GetSkippedStaffs(long organisationId, long loggedInUserId, string jobId)
		{
			return _importsRepository.GetAll<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType).Where(x => x.HasError == false && x.Skipped == true).ToList();
		}



		/// <summary>
		/// Sets Skipped on one row and saves it to the job. The job's rows are read before the
		/// update, so the subordinate search below sees the flags as they stood when this call
		/// began.
		/// </summary>
		private void ToggleStaffSelect(long organisationId, long loggedInUserId, string jobId, ImportStaffRow staff, bool skipped)
		{

			IEnumerable<ImportStaffRow> importStaffRows = _importsRepository.GetAll<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType);


			// Upper-cased so that the comparison with each row's ReportsTo below ignores case.
			var email = staff.Email.ToUpperInvariant();
			staff.Skipped = skipped;
			_importsRepository.Update(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType,
				new List<ImportStaffRow>() { staff });

			if (skipped)
			{
				// Skipping cascades: every error-free row not already skipped whose ReportsTo equals
				// this row's email, excluding this row by UniqueID, is skipped too, and so are their
				// own subordinates in turn. Selecting a row does not cascade.
				foreach (var subordinate in importStaffRows.Where(x => x.HasError == false && x.Skipped == false && x.UniqueID.ToUpperInvariant() != staff.UniqueID.ToUpperInvariant() && !String.IsNullOrEmpty(x.ReportsTo) && email == x.ReportsTo.ToUpperInvariant()).ToList())
				{
					ToggleStaffSelect(organisationId, loggedInUserId, jobId, subordinate, skipped);
				}
			}
		}

		/// <summary>
		/// Marks the given job rows as skipped, and each one cascades through ToggleStaffSelect.
		/// For example, if B reports to A and C reports to B, deselecting A skips A, then B, then
		/// C.
		/// </summary>
		public void Deselect(long organisationId, long loggedInUserId, string jobId, List<long> staffIdsToSelect)
		{
			List<ImportStaffRow> staffsToDeselect = _importsRepository.GetById<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType, staffIdsToSelect, false).ToList();
			if (staffsToDeselect == null && staffsToDeselect.Count == 0)
			{
				return;
			}
			foreach (var c in staffsToDeselect)
			{
				ToggleStaffSelect(organisationId, loggedInUserId, jobId, c, true);

			}
		}

		/// <summary>
		/// Returns the stored error spreadsheet for the key saved in the result's ResultFileName.
		/// </summary>
		public byte[] GetExcelWithErrorRecords(long organisationId, string resultFileKey)
		{
			return _importsRepository.DownloadExcelWithErrorRecords(organisationId, resultFileKey);
		}

		/// <summary>
		/// Returns the workbook stored under this job by the upload path.
		/// </summary>
		public byte[] GetJobExcel(long organisationId, string jobId, long loggedInUserId)
		{
			return _importsRepository.GetImportExcel(ImportStaffsService.JobType, jobId, organisationId, loggedInUserId);
		}

		/// <summary>
		/// Repository totals for the job's rows; AuditLogImportResult takes its skipped count from
		/// the same call.
		/// </summary>
		public ImportJobStatistics GetJobStatistics(long organisationId, long loggedInUserId, string jobId)
		{
			return _importsRepository.GetJobStatistics<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType);
		}

		/// <summary>
		/// Only the organisation's current staff job has a status. The requested id is compared
		/// with the one recorded by CreateJob, and any other id, including an older job, yields
		/// null.
		/// </summary>
		public ImportJobStatus GetJobStatus(long organisationId, string jobId)
		{
			var organisation = _unitOfWork.Organisations.GetById(organisationId);

			if (organisation.ImportStaffsJobId == jobId)
			{
				return new ImportJobStatus()
				{
					Id = jobId,
					Error = organisation.ImportStaffsJobError,
					Status = organisation.ImportStaffsJobStatus
				};
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Pages the job's stored rows with the contact-import criteria type, as the repository
		/// provides.
		/// </summary>
		public IPagingList<ImportStaffRow> GetPaged(long organisationId, long loggedInUserId, string jobId, ImportContactsCriteria criteria)
		{
			return _importsRepository.GetPaged<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType, criteria);
		}

		/// <summary>
		/// Reads back the trimmed result written by SaveResult.
		/// </summary>
		public ImportStaffsResult GetResult(long organisationId, string jobId)
		{
			return _importsRepository.GetImportResult<ImportStaffsResult>(organisationId, jobId, ImportStaffsService.JobType);
		}

		/// <summary>
		/// Returns null when there are no failed rows, so callers must handle a missing table.
		/// Otherwise every failed row, skipped ones included, is copied into a table laid out by
		/// GetEmptyTable.
		/// </summary>
		public DataTable GetTableWithErrorRecords(ImportStaffsResult result)
		{
			DataTable errorTable = null;

			if (result != null && result.FailedRecords != null && result.FailedRecords.Count != 0)
			{
				errorTable = CopyRowsToDataTable(result.FailedRecords);
			}
			return errorTable;
		}

		/// <summary>
		/// Sort the imported staff member list based on their management hierarchy and then import the staff members accordingly
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="loggedInUserId"></param>
		/// <param name="jobId"></param>
		/// <returns></returns>
		public ImportStaffsResult Import(long organisationId, long loggedInUserId, string jobId)
		{
			// FailedRecords collects every row that is not imported: rows that have errors or are
			// skipped are added at once, and rows that fail or are left waiting below are added
			// later.
			var result = new ImportStaffsResult();

			var finalRecords = _importsRepository.GetAll<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType);

			// Sort the imported staffs based on the hierarchy of reportsTo email address
			var staffsListSortedBasedOnReportToHierarchy = new List<Contact>();

			// One tag text built from the user's local date is applied to every contact created in
			// this run.
			result.Tag = GetTag();

			result.FailedRecords.AddRange(finalRecords
				.Where(r => r.HasError == true || r.Skipped == true).ToList());

			// Working list of importable rows; it shrinks as rows are saved or fail, which drives
			// the pass loop below.
			var validRecordsToImport = finalRecords
				.Where(r => r.HasError == false && r.Skipped == false).ToList();

			// Before importing staff members first sort them based on their Reports-To
			// to ensure that ReportTo-Id in the contact record is not null.
			int listLengthBeforeSortProcess = 0;

			// sort importing staff in the right hierarchy - from  most superior level to the low superior level in 2nd run, third in 3rd run
			// to ensure there will be no ReportId errors since superiors are saved first and the users are saved next
			_staffService.IsDataImportMode = true;

			// Repeated passes over the remaining rows. A row is saved only when its ReportsTo
			// email resolves to staff in the database, so managers are created before their
			// reports. For example, with A reporting to an existing manager, B to A and C to B, A
			// can be saved first, B in the same or a later pass, then C. The loop ends when a pass
			// removes nothing or no rows remain.
			do
			{
				listLengthBeforeSortProcess = validRecordsToImport.Count();

				for (int i = 0; i < validRecordsToImport.Count(); i++)
				{
					var excelRow = validRecordsToImport[i];

					// The superior is looked up in the database by ReportsTo on each attempt, not
					// among the spreadsheet rows.
					var superior = _unitOfWork.Staff.GetByEmail(organisationId, excelRow.ReportsTo);

					// A row that names its own email as ReportsTo goes ahead even when no superior
					// exists and gets a null ReportsToId. Any other row whose superior is not yet
					// in the database stays in the list for the next pass.
					if (!string.Equals(excelRow.Email, excelRow.ReportsTo, StringComparison.OrdinalIgnoreCase) && superior == null)
					{
						// Staff Detail in excel have superior not aspecified in the list , still it's referenced
						// So we skipped(not imported) this staff detail 
						continue;
					}
					// A null return means the staff service did not create the contact; the row is
					// then recorded as failed and not retried.
					var staffToSave = ImportStaffFromRow(excelRow, organisationId, superior?.Id);

					if (staffToSave != null)
					{
						staffsListSortedBasedOnReportToHierarchy.Add(staffToSave);
						result.ImportedCount += 1;
					}
					else
					{
						result.FailedRecords.Add(excelRow);
					}

					// Saved and failed rows both leave the working list, so the count comparison
					// in the loop condition sees progress in either case.
					validRecordsToImport.Remove(excelRow);
				}

			} while (listLengthBeforeSortProcess != validRecordsToImport.Count() && validRecordsToImport.Count() != 0); // if loop executed so that no staffs are ckecked , So exit the loop 

			// Rows still waiting for a superior that was never saved are reported as failed.
			result.FailedRecords.AddRange(validRecordsToImport);

			// Tags are added only after all passes, and only to contacts actually created, and
			// they are persisted by one SaveChanges.
			AddTagsToImportedStaffMembers(organisationId, result.Tag, staffsListSortedBasedOnReportToHierarchy); // Finally add import tag to all import staff list

			// The recalculation is queued once per import, not once per staff member.
			CalculateResourceConfigForOrg(organisationId);

			return result;
		}

		/// <summary>
		/// Turns API tasks back on for the unit of work, registers the organisation for a
		/// resourcing recalculation with the staff-import source, and saves so that the
		/// registration is persisted.
		/// </summary>
		private void CalculateResourceConfigForOrg(long organisationId)
		{
			_unitOfWork.SuppressAPITasks = false;
			_db.CallbackHandler.AddToOrganisationListForRecalculateResourcing(organisationId, WellKnownConstants.ResourcingRecalculationSource.ImportStaff);
			_unitOfWork.SaveChanges();
		}

		/// <summary>
		/// Used for the asynchronous path: parses and validates the table and stores the rows under
		/// an existing job. With isTest set, the rows are still parsed and kept for
		/// GetImportStaffRows but are not uploaded. A licence ValidationException from parsing
		/// propagates to the caller.
		/// </summary>
		public void Parse(long organisationId, long loggedInUserId, string jobId, DataTable tableWithStaffs, bool isTest = false)
		{
			var staffs = Parse(organisationId, tableWithStaffs);

			if (!isTest)
			{
				_importsRepository.UploadParsedRecords<ImportStaffRow>(ImportStaffsService.JobType, jobId, organisationId, loggedInUserId, staffs);
			}
		}

		/// <summary>
		/// Checks before importing the staff, checks the staff to import doesnot exceed the license count
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="loggedInUserId"></param>
		/// <param name="jobId"></param>
		public void QueueImport(long organisationId, long loggedInUserId, string jobId)
		{
			var organisation = _unitOfWork.Organisations.GetById(organisationId);

			var subscription = _unitOfWork.Subscriptions.GetById(organisation.SubscriptionId);

			// The repository returns a marker for the job. An empty marker, IMPORT_END or
			// IMPORT_ERROR rejects the request with a ValidationException before anything is
			// posted.
			var staffImportJobId = _importsRepository.ValidateJobId(organisationId, (int)ImportTypes.StaffsImport, jobId);

			if (String.IsNullOrEmpty(staffImportJobId) || staffImportJobId == "IMPORT_END" || staffImportJobId == "IMPORT_ERROR")
			{
				throw new ValidationException("Invalid job id");
			}
			// Trial subscriptions skip the licence check. For others the count is taken again from
			// the stored rows, so that Select and Deselect changes made since Parse are included.
			if (!subscription.IsTrial)
			{
				var recordsToUpload = _importsRepository.GetAll<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType).Where(r => r.Skipped == false && r.HasError == false).Count();

				ValidateStaffLicensesLimitReached(organisationId, subscription.Staff, recordsToUpload);
			}
			// The import itself is requested through the organisation's Import route, not run
			// here.
			_apiTaskRepositoryImports.Post($"/Api/v2/Organisation/{organisation.Slug}/ImportStaffs/Import?jobId={jobId}", null);
		}

		/// <summary>
		/// Persists a copy holding only the counts, the error file name and the tag; the
		/// FailedRecords list is not part of the saved copy.
		/// </summary>
		public void SaveResult(long organisationId, string jobId, ImportStaffsResult result)
		{
			var resultToSave = new ImportStaffsResult
			{
				ImportedCount = result.ImportedCount,
				ResultFileName = result.ResultFileName,
				SkippedCount = result.SkippedCount,
				Tag = result.Tag
			};
			_importsRepository.SaveImportResult(organisationId, jobId, ImportStaffsService.JobType, resultToSave);
		}

		/// <summary>
		/// Marks the given rows as not skipped. A reselected subordinate whose manager is still
		/// skipped finds no superior in Import unless the manager is already in the database, and
		/// then ends up in FailedRecords.
		/// </summary>
		public void Select(long organisationId, long loggedInUserId, string jobId, List<long> staffIdsToSelect)
		{
			var staffsToSelect = _importsRepository.GetById<ImportStaffRow>(organisationId, loggedInUserId, jobId, ImportStaffsService.JobType, staffIdsToSelect, false).ToList();

			if (staffsToSelect == null && staffsToSelect.Count == 0)
			{
				return;
			}
			foreach (var c in staffsToSelect)
			{
				ToggleStaffSelect(organisationId, loggedInUserId, jobId, c, false);

			}
		}

		/// <summary>
		/// Saves the status and error only when the id matches the organisation's current staff
		/// job; other ids change nothing. The return value is null in both cases.
		/// </summary>
		public ImportJobStatus UpdateJobStatus(long organisationId, string jobId, string jobStatus, string error)
		{
			var organisation = _unitOfWork.Organisations.GetById(organisationId);

			if (organisation.ImportStaffsJobId == jobId)
			{
				organisation.ImportStaffsJobError = error;
				organisation.ImportStaffsJobStatus = jobStatus;
				_unitOfWork.SaveChanges();
			}

			return null;
		}

		/// <summary>
		/// Stores the error workbook under the job and returns the repository's string for it.
		/// </summary>
		public string UploadErrorExcelToBlob(long organisationId, string jobId, byte[] workbook)
		{
			return _importsRepository.SaveErrorRecordExcel<ImportStaffRow>(organisationId, jobId, ImportStaffsService.JobType, workbook);
		}

		/// <summary>
		/// Rows from the last Parse on this instance, or null if Parse has not run.
		/// </summary>
		public List<ImportStaffRow> GetImportStaffRows()
		{
			return importStaffRows;
		}
		/// <summary>
		/// This function validates and parases the values provided in the staff import excell file
		/// </summary>
		/// <param name="organisationId"> organization id </param>
		/// <param name="table"> dataTable with the list of staffs to import</param>
		/// <returns></returns>
		private List<ImportStaffRow> Parse(long organisationId, DataTable table)
		{
			var organisation = _unitOfWork.Organisations.GetById(organisationId);
			// Cached on the instance because the validators called later in this method read the
			// subscription's product type.
			this._subscription = _unitOfWork.Subscriptions.GetById(organisation.SubscriptionId);

			//Loop staff rows
			var parsedStaffs = new List<ImportStaffRow>();

			// Salutations are loaded once per parse and reused for the title match on every row.
			var allSalutations = _unitOfWork.Salutations.GetAll(organisationId).ToList();

			// Each property in this list is filled from the sheet column named in its
			// ExcelColumnAttribute.
			var propertiesInRow = GetPropertiesWithExcelColumnAttribute();

			// Rows get ids -1, -2, -3 and so on in file order, so each row has a distinct id
			// within the job before any contact exists.
			var dummyRowIdSequence = 0;


			// Read Column headers from the excel
			var tableColumns = new List<DataColumn>();
			// The columns are copied into a list once, so the per-property header search below can
			// use LINQ.
			if (table.Columns != null)
			{
				foreach (DataColumn eachColumn in table.Columns)
				{
					tableColumns.Add(eachColumn);
				}
			}

			foreach (DataRow eachRow in table.Rows)
			{
				var importStaffRow = new ImportStaffRow();
				importStaffRow.Id = --dummyRowIdSequence;

				// For each attributed property, the header is found by passing both names through
				// TrimAndLower before comparing them. A missing column or a DBNull cell leaves the
				// property null.
				propertiesInRow.ForEach(p =>
				{
					var columnName = p.GetCustomAttribute<ExcelColumnAttribute>().ColumnName;

					var matchedColumn =
						tableColumns.Where(eachColumn => eachColumn.ColumnName != null
						&& eachColumn.ColumnName.TrimAndLower() == columnName.TrimAndLower()).FirstOrDefault();

					var valueToStore = matchedColumn == null || eachRow[matchedColumn.ColumnName] is DBNull ? null : eachRow[matchedColumn.ColumnName];

					/* Use can enter the staff row values anything with extra spaces , so  before validation , need to trim the value right
					away so that we can have the trimmed value saved in DB for consistency */
					if (p.PropertyType == typeof(string) && valueToStore != null)
					{
						valueToStore = valueToStore.ToString().Trim();
					}
					// The cell object is assigned as it is. Strings are trimmed first; for other
					// property types, a cell whose type does not match the property makes SetValue
					// throw.
					p.SetValue(importStaffRow, valueToStore);
				});

				// The title, phones and the four addresses have their own header maps and are read
				// outside the attribute loop.
				ValidateAssignTitle(eachRow, allSalutations, ref importStaffRow);

				FillPhones(eachRow, ref importStaffRow);

				importStaffRow.StreetAddress = GetAddress(eachRow, 10, homeAddressPropAndColumnMap);
				importStaffRow.OtherAddress = GetAddress(eachRow, 40, otherAddressPropAndColumnMap);
				importStaffRow.PostalAddress = GetAddress(eachRow, 30, postalAddressPropAndColumnMap);
				importStaffRow.BillingAddress = GetAddress(eachRow, 20, workAddressPropAndColumnMap);

				// A SkipOrImport value that contains "skip" in any case, such as "Skip" or "SKIP
				// THIS", marks the row as skipped before validation.
				if (!string.IsNullOrWhiteSpace(importStaffRow.SkipOrImport))
				{
					if (importStaffRow.SkipOrImport.ToLowerInvariant().Contains("skip"))
					{
						importStaffRow.Skipped = true;
					}
				}

				parsedStaffs.Add(importStaffRow);
			}
			// staff unique identifier event if sysId is left empty
			var staffEmailsInExcelFile = parsedStaffs.Select(x => !string.IsNullOrEmpty(x.Email) ? x.Email.ToUpperInvariant() : string.Empty).ToList();

			// Upper-cased emails and unique ids from every row, including rows that will be
			// skipped or have errors, are used to find duplicates within the file; blank values
			// become empty strings.
			var staffUniqueIdsInExcelFile = parsedStaffs.Select(x => !string.IsNullOrEmpty(x.UniqueID) ? x.UniqueID.ToUpperInvariant() : string.Empty).ToList();

			// Existing staff from the database are used for the uniqueness checks and as valid
			// ReportsTo targets.
			var existingStaff = _unitOfWork.Contacts.GetAllStaff(organisationId);

			// First validation pass. Each validator appends to the row's Errors and none stops the
			// others, so one row can collect several messages.
			foreach (var parsedStaffRow in parsedStaffs)
			{
				ValidateMandatoryFields(parsedStaffRow);
				ValidateStartDate(parsedStaffRow);
				ValidateEndDate(parsedStaffRow);
				ValidateEmailShouldUnique(staffEmailsInExcelFile, existingStaff, parsedStaffRow);
				ValidateFieldsShouldBeEmailFormat(parsedStaffRow);
				ValidateUniqueIDShouldUnique(staffUniqueIdsInExcelFile, existingStaff, parsedStaffRow);
				ValidateValueCannotBeNegative(parsedStaffRow);
				ValidateLookupValuesShouldBeEnterCorrectly(organisationId, parsedStaffRow);
				ValidateDefaultProjectNumber(organisationId, parsedStaffRow);
				ValidateOffice(organisationId, parsedStaffRow);
			}

			// Built after the first pass, so only rows that are still error-free and not skipped
			// count as managers in the file. A row that reports to someone whose own row failed
			// therefore needs that person to exist in the database already.
			var emailsOfNotSkippedStaffs = parsedStaffs.Where(x => !x.HasError && !x.Skipped).Select(x => x.Email.ToUpperInvariant()).ToList();

			foreach (var parsedStaffRow in parsedStaffs)
			{
				ValidateReportsToShouldExisting(emailsOfNotSkippedStaffs, existingStaff, parsedStaffRow);
			}


			// The licence check throws a ValidationException before any row is returned, so a file
			// over the limit aborts the whole parse.
			if (!this._subscription.IsTrial)
			{
				var recordsToUpload = parsedStaffs.Where(x => x.HasError == false && x.Skipped == false).ToList().Where(r => r.Skipped == false && r.HasError == false).Count();

				ValidateStaffLicensesLimitReached(organisationId, _subscription.Staff, recordsToUpload);
			}

			// Skipped is recomputed from scratch: any row with an error is skipped, and otherwise
			// only a SkipOrImport containing "skip" keeps the row skipped. This is the state that
			// Select and Deselect later change.
			parsedStaffs.ForEach(x => { x.Skipped = x.HasError || (!string.IsNullOrWhiteSpace(x.SkipOrImport) && x.SkipOrImport.ToLowerInvariant().Contains("skip")); });

			// Kept for GetImportStaffRows, for example after a test parse.
			importStaffRows = parsedStaffs;

			return parsedStaffs;
		}

		/// <summary>
		/// Validates whether only allowed staff count is reached or not
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="permissibleStaffCount"></param>
		/// <param name="recordsToUpload"></param>
		/// <exception cref="ValidationException"></exception>
		private void ValidateStaffLicensesLimitReached(long organisationId, long permissibleStaffCount, long recordsToUpload)
		{
			// The sum of active staff and rows to import must not exceed the licence count. With
			// 10 licences, 8 active staff and 5 rows, the sum is 13, which is over 10, so the
			// message asks for |10 − 13| = 3 more licences. Reaching the limit exactly passes.
			var staffActiveTotal = _unitOfWork.Staff.GetActiveTotal(organisationId);

			if (staffActiveTotal + recordsToUpload > permissibleStaffCount)
			{
				var staffLeftToAdd = Math.Abs((permissibleStaffCount) - (staffActiveTotal + recordsToUpload));

				throw new ValidationException(string.Format("Your current subscription has {0} licenses. You have consumed {1}/{2} licenses. To continue importing staff, please add {3} more licenses.", permissibleStaffCount, staffActiveTotal, permissibleStaffCount, staffLeftToAdd));
			}
		}

		/// <summary>
		/// Check the email should be in the email format
		/// </summary>
		/// <param name="parsedStaffRow"></param>
		private void ValidateFieldsShouldBeEmailFormat(ImportStaffRow parsedStaffRow)
		{
			// Both addresses go through TrimAndLower before the format check, and blanks are left
			// to the mandatory-field check. Each invalid address adds one message that shows the
			// normalised value.
			var email = parsedStaffRow.Email.TrimAndLower();
			var email2 = parsedStaffRow.Email2.TrimAndLower();

			var emailsToValidate = new List<string>();

			if (!string.IsNullOrWhiteSpace(email) && !email.IsValidEmail())
			{
				emailsToValidate.Add(email);
			}
			if (!string.IsNullOrWhiteSpace(email2) && !email2.IsValidEmail())
			{
				emailsToValidate.Add(email2);
			}

			foreach (var emailToValidate in emailsToValidate)
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaff_EmailAddressIncorrect, emailToValidate));
			}
		}

		/// <summary>
		/// Start date should be a valid date, if not add an error
		/// </summary>
		/// <param name="parsedStaffRow"></param>
		private void ValidateStartDate(ImportStaffRow parsedStaffRow)
		{
			// The exact day-first layouts are tried first with the invariant culture, and only if
			// none matches does DateTime.TryParse use the current culture. A blank value adds no
			// error here, because the mandatory check reports it.
			if (!string.IsNullOrEmpty(parsedStaffRow.StartDate))
			{
				DateTime date;
				if (DateTime.TryParseExact(parsedStaffRow.StartDate, _allowedDateformats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
					|| DateTime.TryParse(parsedStaffRow.StartDate, out date))
				{
					parsedStaffRow.ParsedStartDate = date;
				}
				else
				{
					parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffStartDateIsIncorrect, parsedStaffRow.StartDate));
				}
			}
		}

		/// <summary>
		/// EndDate should be a valid date, if not add an error
		/// </summary>
		/// <param name="parsedStaffRow"></param>
		private void ValidateEndDate(ImportStaffRow parsedStaffRow)
		{
			if (!string.IsNullOrEmpty(parsedStaffRow.EndDate))
			{
				DateTime date;
				// EndDate is optional, so a blank value leaves no termination date. A value that
				// matches neither the exact layouts nor the culture parse adds an error.
				if (DateTime.TryParseExact(parsedStaffRow.EndDate, _allowedDateformats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
					|| DateTime.TryParse(parsedStaffRow.EndDate, out date))
				{
					parsedStaffRow.ParsedEndDate = date;
				}
				else
				{
					parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffStartDateIsIncorrect, parsedStaffRow.EndDate));
				}
			}
		}

		/// <summary>
		/// True for a blank office or for "primary office" in any case. Such rows get no OfficeId
		/// here and receive the importing user's default office in ImportStaffFromRow.
		/// </summary>
		private bool SetPrimaryOffice(string office)
		{
			return string.IsNullOrEmpty(office) || office.ToUpper() == "primary office".ToUpper();
		}

		/// <summary>
		/// Validate office string , where Office can be either "PRIMARY OFFICE" or "BRISBANE" or "SYDNEY"(Primary office config)
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateOffice(long organisationId, ImportStaffRow parsedStaffRow)
		{
			if (!SetPrimaryOffice(parsedStaffRow.Office))
			{
				var office = parsedStaffRow.Office;
				// Any other name must equal an existing office name, ignoring case; the first
				// match supplies OfficeId.
				var matchedOffice = _officeService.GetOffices(organisationId).FirstOrDefault(x => x.Name.ToUpper() == office.ToUpper());

				if (matchedOffice == null)
				{
					parsedStaffRow.Errors.Add("The office " + parsedStaffRow.Office + " entered in the Excel file is not existing.");
				}
				else
				{
					parsedStaffRow.OfficeId = matchedOffice.Id;
				}
			}
		}

		/// <summary>
		/// Validate whether the defaultProjectNumber is existing based on prefix or not
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateDefaultProjectNumber(long organisationId, ImportStaffRow parsedStaffRow)
		{

			if (!String.IsNullOrEmpty(parsedStaffRow.DefaultProjectNumberPrefix))
			{
				// Only Solo and Professional products check the prefix. For other product types
				// the column is ignored, and GetDefualtProjectNumberId returns null for them as
				// well.
				if (_subscription.ProductTypeId == (long)WellKnownConstants.ProductType.Solo ||
				_subscription.ProductTypeId == (long)WellKnownConstants.ProductType.Professional)
				{
					var projectNumberings = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Project");

					// A prefix is accepted when any project numbering rule has the same prefix,
					// ignoring case.
					if (!projectNumberings.Any(x => x.Prefix.ToUpperInvariant() == parsedStaffRow.DefaultProjectNumberPrefix.ToUpperInvariant()))
					{
						parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffProjectNumberPrefixNotExistInSynergy, parsedStaffRow.DefaultProjectNumberPrefix));
					}
				}
			}
		}

		/// <summary>
		/// VAlidate security access level , job title , rate , salary type should valid or may enter as empty(since it's optional)
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateLookupValuesShouldBeEnterCorrectly(long organisationId, ImportStaffRow parsedStaffRow)
		{
			if (!string.IsNullOrEmpty(parsedStaffRow.SecurityAccessLevel))
			{
				var securityLevels = _unitOfWork.SecurityLevels.GetAccessLevelsOnly(organisationId);

				// Both names are trimmed and lowercased before comparison. When nothing matches,
				// the message lists every available level name in quotes.
				var foundSecurityLevel = securityLevels.Where(r => r.Name.Trim().ToLowerInvariant() == parsedStaffRow.SecurityAccessLevel.ToLowerInvariant().Trim()).FirstOrDefault();

				if (foundSecurityLevel == null)
				{
					var securityLevelNames = String.Join(", ", securityLevels.Select(x => "'" + x.Name.ToLowerInvariant().Trim() + "'"));
					parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffSecurityLevelNotInSynergy, parsedStaffRow.SecurityAccessLevel, securityLevelNames) ?? "");
				}
				else
				{
					parsedStaffRow.SecurityLevelId = foundSecurityLevel.Id;
				}
			}
			// Workaround For Professional And Flat Price
			if (!string.IsNullOrEmpty(parsedStaffRow.SalaryType))
			{
				IGrouping<string, KeyValuePair<long, string>> foundStaffType = null;

				// For the two flat-price product types only the SetCost staff type is accepted.
				// Any other value leaves foundStaffType null and adds the flat-price message
				// instead of the list of valid types.
				var applyFilter = this._subscription.ProductTypeId == (long)WellKnownConstants.ProductType.ProfessionalFlatPrice ||
					this._subscription.ProductTypeId ==(long)WellKnownConstants.ProductType.FlatPrice ;

				// Grouping the allowed id/name pairs by name lets a name be matched without case,
				// with its id read later as the Key of the group's first pair.
				var staffTypes = WellKnownConstants.AllowedStaffTypesForImporting.ToLookup(x => x.Value);

				if (applyFilter)
				{

					if (parsedStaffRow.SalaryType.ToUpperInvariant() == Strings.SetCost.ToUpperInvariant())
					{
						foundStaffType = staffTypes.Where(x => x.Key.ToUpperInvariant() == Strings.SetCost.ToUpperInvariant()).FirstOrDefault();
					}
				}
				else
				{
					foundStaffType = staffTypes.Where(x => x.Key.ToUpperInvariant() == parsedStaffRow.SalaryType.ToUpperInvariant()).FirstOrDefault();
				}

				if (foundStaffType == null)
				{
					if (applyFilter)
					{
						parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffProfessionalSubscriptionOnlyAllowHourlyCost));
					}
					else
					{
						var staffTypeNames = String.Join(", ", staffTypes.Select(x => "'" + x.Key.ToLowerInvariant() + "'"));
						parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffSalaryTypeNotInSynergy, parsedStaffRow.SalaryType, staffTypeNames) ?? "");
					}

				}
				else
				{
					// The staff type id chosen here decides which branch GetStaffCostFromRow
					// takes.
					parsedStaffRow.StaffTypeId = foundStaffType.First().Key;
				}
			}

			if (!string.IsNullOrEmpty(parsedStaffRow.DefaultRate))
			{
				// The rate is matched by name, ignoring case. Its id becomes the single default
				// rate built in GetStaffRatesFromRow.
				var foundRate = _rateService.FindStaffRates(organisationId).Where(x => x.Name.ToUpperInvariant() == parsedStaffRow.DefaultRate.ToUpperInvariant()).FirstOrDefault();

				if (foundRate == null)
				{
					parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffPrimaryRateTypeNotInSynergy, parsedStaffRow.DefaultRate));
				}
				else
				{
					parsedStaffRow.RateId = foundRate.Id;
				}
			}
		}

		/// <summary>
		/// Numeric values, when entered, should be valid numbers and should not be negative
		/// </summary>
		/// <param name="parsedStaffRow"></param>
		private void ValidateValueCannotBeNegative(ImportStaffRow parsedStaffRow)
		{
			// A blank field passes. Anything else must parse as a decimal with the invariant
			// culture and NumberStyles.Float and must be zero or more. So "12.5" passes, while
			// "-1", "abc" and "1,200" fail, the last because Float does not allow group
			// separators.
			Func<string, bool> isInvalidOrNegative = s =>
			{
				decimal number;
				return !string.IsNullOrEmpty(s)
					&& (!decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out number) || number < 0m);
			};

			// Each pair holds the raw value and the localised column name that the error message
			// shows.
			var numericFields = new List<KeyValuePair<string, string>>()
			{
				new KeyValuePair<string, string>(parsedStaffRow.SalaryPackage, Strings.ImportStaffColumn_SalaryPackage),
				new KeyValuePair<string, string>(parsedStaffRow.CostExtras, Strings.ImportStaffColumn_CostExtras),
				new KeyValuePair<string, string>(parsedStaffRow.CostSuper, Strings.ImportStaffColumn_CostSuper),
				new KeyValuePair<string, string>(parsedStaffRow.CostAvailability, Strings.ImportStaffColumn_CostAvailability),
				new KeyValuePair<string, string>(parsedStaffRow.CostOverheadAdjustment, Strings.ImportStaffColumn_CostOverheadAdjustment),
				new KeyValuePair<string, string>(parsedStaffRow.TargetUtilisation, Strings.ImportStaffColumn_TargetUtilisation),
				new KeyValuePair<string, string>(parsedStaffRow.CostHoursPerYear, Strings.ImportStaffColumn_CostHoursPerYear),
				new KeyValuePair<string, string>(parsedStaffRow.CalendarHoursMonday, Strings.ImportStaffColumn_CalendarHoursMonday),
				new KeyValuePair<string, string>(parsedStaffRow.CalendarHoursTuesday, Strings.ImportStaffColumn_CalendarHoursTuesday),
				new KeyValuePair<string, string>(parsedStaffRow.CalendarHoursWednesday, Strings.ImportStaffColumn_CalendarHoursWednesday),
				new KeyValuePair<string, string>(parsedStaffRow.CalendarHoursThursday, Strings.ImportStaffColumn_CalendarHoursThursday),
				new KeyValuePair<string, string>(parsedStaffRow.CalendarHoursFriday, Strings.ImportStaffColumn_CalendarHoursFriday),
			};

			foreach (var numericField in numericFields.Where(f => isInvalidOrNegative(f.Key)))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffTheNumberShouldNotBeNegative, numericField.Value));
			}
		}

		/// <summary>
		/// Mandatory fields should have value and should not be empty
		/// </summary>
		/// <param name="parsedStaffRow"></param>
		/// <returns></returns>
		private void ValidateMandatoryFields(ImportStaffRow parsedStaffRow)
		{
			// Ten columns must be non-blank, and a cell holding only whitespace counts as missing.
			// Each missing column adds its own message naming the localised header.
			Func<string, bool> filterInValidFiles = s => string.IsNullOrEmpty(s) || string.IsNullOrWhiteSpace(s);

			if (filterInValidFiles(parsedStaffRow.FirstName))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_FirstName));
			}
			if (filterInValidFiles(parsedStaffRow.LastName))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_LastName));
			}
			if (filterInValidFiles(parsedStaffRow.UniqueID))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_UniqueID));
			}
			if (filterInValidFiles(parsedStaffRow.SecurityAccessLevel))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_SecurityAccessLevel));
			}
			if (filterInValidFiles(parsedStaffRow.Email))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_Email));
			}
			if (filterInValidFiles(parsedStaffRow.ReportsTo))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_ReportsTo));
			}
			if (filterInValidFiles(parsedStaffRow.StartDate))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_StartDate));
			}
			if (filterInValidFiles(parsedStaffRow.DefaultRate))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_PersonDefaultRate));
			}
			if (filterInValidFiles(parsedStaffRow.SalaryType))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_SalaryType));
			}
			if (filterInValidFiles(parsedStaffRow.SalaryPackage))
			{
				parsedStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_MissingMandatoryField, Strings.ImportStaffColumn_SalaryPackage));
			}
		}

		/// <summary>
		/// UniqueID //staff sys id should be unique irrespective of contact deleted or not , so check it against all staffs not skipped and all staffs from DB 
		/// </summary>
		/// <param name="notSkippedUniqueIDs"></param>
		/// <param name="existingStaffs"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateUniqueIDShouldUnique(IEnumerable<string> notSkippedUniqueIDs, IList<Contact> existingStaffs, ImportStaffRow parsedStaffRow)
		{
			if (!string.IsNullOrEmpty(parsedStaffRow.UniqueID))
			{
				// The per-file list holds every row's upper-cased id, including the current row,
				// so a count above one means another row shares the id.
				if (notSkippedUniqueIDs.Where(x => x == parsedStaffRow.UniqueID.ToUpperInvariant()).Count() > 1)
				{
					parsedStaffRow.Errors.Add(
						string.Format(Strings.ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameUniqueId, parsedStaffRow.UniqueID));
				}
				// Existing staff are compared on StaffId, ignoring case and skipping blank ones,
				// which is where GetContactFromRow stores UniqueID.
				if (existingStaffs.Where(x => !string.IsNullOrEmpty(x.StaffId)).Select(x => x.StaffId.ToUpperInvariant()).Contains(parsedStaffRow.UniqueID.ToUpperInvariant()))
				{
					parsedStaffRow.Errors.Add(
						string.Format(Strings.ImportStaffAnotherStaffAlreadyExistsWithSameUniqueId, parsedStaffRow.UniqueID));
				}
			}
		}

		/// <summary>
		/// Email should be unique irrespective of contact deleted or not , so check it against all staffs not skipped and all staffs from DB 
		/// </summary>
		/// <param name="staffEmailsInExcelFile"></param>
		/// <param name="existingStaffs"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateEmailShouldUnique(IEnumerable<string> staffEmailsInExcelFile, IList<Contact> existingStaffs, ImportStaffRow parsedStaffRow)
		{
			if (!string.IsNullOrEmpty(parsedStaffRow.Email))
			{
				// Existing staff emails are compared upper-cased, so an email that differs only in
				// case is still a duplicate.
				if (existingStaffs.Select(x => x.Email.ToUpperInvariant()).Contains(parsedStaffRow.Email.ToUpperInvariant()))
				{
					parsedStaffRow.Errors.Add(
						string.Format(Strings.ImportStaffAnotherStaffAlreadyExistsWithSameEmail, parsedStaffRow.Email));

				}
				// As with unique ids, the row's own email is in the list, so only a count above
				// one counts as a duplicate.
				if (staffEmailsInExcelFile.Where(x => x == parsedStaffRow.Email.ToUpperInvariant()).Count() > 1)
				{
					parsedStaffRow.Errors.Add(
						string.Format(Strings.ImportStaffAnotherStaffAlreadyUsedByAnotherStaffInExcelWithSameEmail, parsedStaffRow.Email));
				}
			}
		}

		/// <summary>
		/// Rerport to should be notSkipped , it should exist in current excel or alreay existing in the DB irrespective of it's delete status
		/// </summary>
		/// <param name="notSkippedStaffNames"></param>
		/// <param name="existingStaffs"></param>
		/// <param name="parsedStaffRow"></param>
		private void ValidateReportsToShouldExisting(IEnumerable<string> notSkippedStaffNames, IList<Contact> existingStaffs, ImportStaffRow parsedStaffRow)
		{
			if (!string.IsNullOrEmpty(parsedStaffRow.ReportsTo))
			{
				// Passes when the upper-cased ReportsTo is the email of a valid row in the file or
				// of any existing staff record. A row that names itself passes only if it is
				// valid, since only then is its own email in the list.
				if (!notSkippedStaffNames.Contains(parsedStaffRow.ReportsTo.ToUpperInvariant()))
				{
					// Check for ReportTo in DB
					if (!existingStaffs.Select(x => x.Email.ToUpperInvariant()).Contains(parsedStaffRow.ReportsTo.ToUpperInvariant()))
					{
						parsedStaffRow.Errors.Add(
							string.Format(Strings.TheStaffReportToNotExisting, parsedStaffRow.ReportsTo));
					}
				}
			}
		}

		/// <summary>
		/// Fills the phone related properties
		/// </summary>
		/// <param name="eachRow"> excel row data </param>
		/// <param name="importStaffRow">The parsed row data from the excel</param>
		private void FillPhones(DataRow eachRow, ref ImportStaffRow importStaffRow)
		{
			// Each mapped column is read as a string and set on a fresh Phones object, which then
			// replaces the row's Phones.
			var phones = new Phones();

			foreach (var eachMapValue in phonePropAndColumnMap)
			{
				var modelProperty = eachMapValue.Key;
				var modelExcelHeader = eachMapValue.Value;

				string modelPropertyValue = eachRow.StringValue(modelExcelHeader);

				var phoneProperty = phones.GetType().GetProperty(modelProperty);

				// A MaxLength attribute on the Phones property sets the limit. A longer value,
				// such as 25 characters against a limit of 20, adds an error naming the column and
				// leaves the property unset, so the row fails during validation.
				var maxLengthAttribute = phoneProperty.GetCustomAttribute(typeof(MaxLengthAttribute)) as MaxLengthAttribute;

				// If there is  maxlength attribute and null and empty is assigned then its staight go for DB - so we need to handle it here
				if ((maxLengthAttribute != null) && modelPropertyValue.Length > maxLengthAttribute.Length)
				{
					importStaffRow.Errors.Add(string.Format(Strings.ImportStaffError_FieldExceedsMaxLength, phonePropAndColumnMap[modelProperty], maxLengthAttribute.Length));
				}
				else
				{

					phoneProperty.SetValue(phones, modelPropertyValue);
				}
			}
			importStaffRow.Phones = phones;
		}

		/// <summary>
		/// Gets the address out of each excel row
		/// </summary>
		/// <param name="eachRow">excel row data</param>
		/// <returns></returns>
		private ContactAddress GetAddress(DataRow eachRow, int addressTypeId, Dictionary<string, string> map)
		{
			// Builds a ContactAddress of the given type and fills every mapped field by
			// reflection. It is created even when all cells are blank, so every row carries four
			// addresses.
			var address = new ContactAddress();

			address.Address = new Address();

			address.ContactAddressTypeId = addressTypeId;

			foreach (var eachMapValue in map)
			{
				var modelProperty = eachMapValue.Key;
				var modelExcelHeader = eachMapValue.Value;

				string modelPropertyValue = eachRow.StringValue(modelExcelHeader);

				address.Address.GetType().GetProperty(modelProperty).SetValue(address.Address, modelPropertyValue);
			}
			return address;
		}

		/// <summary>
		/// Fills the title column in the exfront page
		/// </summary>
		/// <param name="row">excel row data</param>
		/// <param name="allTitles">list of titles</param>
		/// <param name="importStaffRow">The parsed row data from the excel</param>
		private void ValidateAssignTitle(DataRow row, List<Salutation> allTitles, ref ImportStaffRow importStaffRow)
		{
			var assignedTitle = row.StringValue(Strings.ImportStaffColumn_Title);

			if (string.IsNullOrWhiteSpace(assignedTitle))
				return;

			// Blank titles are allowed; otherwise the trimmed, lowercased title must equal a
			// lowercased salutation name, and the match supplies SalutationId.
			var matchedTitle = allTitles.Where(t => t.Name.ToLowerInvariant() == assignedTitle.Trim().ToLowerInvariant()).FirstOrDefault();

			if (matchedTitle == null)
			{
				importStaffRow.Errors.Add(string.Format(Strings.ImportStaffTitleDoesNotExistInSynergy, assignedTitle));
				return;
			}

			importStaffRow.SalutationId = matchedTitle.Id;
		}

		private void SetJobStatusInDb(long organisationId, string jobId, string jobStatus, string error)
		{
			// Makes the given job the organisation's current staff job and saves at once,
			// replacing any earlier job id, status and error.
			var organisation = _unitOfWork.Organisations.GetById(organisationId);
			organisation.ImportStaffsJobId = jobId;
			organisation.ImportStaffsJobStatus = jobStatus;
			organisation.ImportStaffsJobError = error;
			_unitOfWork.SaveChanges();
		}

		private DataTable CopyRowsToDataTable(List<ImportStaffRow> projectRows)
		{
			// Each failed row becomes one table row, in the order of the list.
			var table = GetEmptyTable();

			projectRows.ForEach(row => CopyRowToDataTable(table, row));

			return table;
		}

		private void CopyRowToDataTable(DataTable table, ImportStaffRow importRow)
		{
			// Cells are found by property name, so only properties whose names are keys in
			// GetEmptyTable are copied.
			var rowPropertiesWithAttribute_ExcelColumn = GetPropertiesWithExcelColumnAttribute();
			var dr = table.NewRow();

			// Error-free skipped rows show the localised Skipped text; rows with errors show their
			// messages joined by commas.
			if (importRow.Skipped && !importRow.HasError)
			{
				dr["Errors"] = Strings.Skipped;
			}
			else if (importRow.Errors != null)
			{
				dr["Errors"] = String.Join(",", importRow.Errors);
			}

			foreach (var property in rowPropertiesWithAttribute_ExcelColumn)
			{
				var tableColumn = table.Columns[property.Name];
				if (tableColumn != null)
				{
					//For propertis like CostSuper is displayed in % so this conditon is here
					if (_propertiesInPercentage.Any(a => a == property.Name))
					{
						// Fractions are shown as percentages rounded to two places, so "0.095"
						// becomes 9.5. A blank value leaves the cell empty, and a value that fails
						// to parse shows as 0.
						var numberObj = property.GetValue(importRow);

						if (numberObj != null && !string.IsNullOrEmpty(numberObj.ToString()))
						{
							decimal percentage = this.GetDecimalValueFromString(numberObj.ToString()) * 100;
							percentage = decimal.Round(percentage, 2);
							dr[tableColumn] = percentage;
						}
					}
					else
					{
						dr[tableColumn] = property.GetValue(importRow);
					}
				}
			}
			if (importRow.Phones != null)
			{
				// Phone properties are copied to columns of the same name, such as Mobile or
				// Phone2.
				var phonesWithAttribute_ExcelColumn = importRow.Phones.GetType().GetProperties();
				foreach (var property in phonesWithAttribute_ExcelColumn)
				{
					var tableColumn = table.Columns[property.Name];
					if (tableColumn != null)
					{
						dr[tableColumn] = property.GetValue(importRow.Phones);
					}
				}
			}

			// The Address1 to Address4 prefixes select the street, work, postal and other column
			// groups in GetEmptyTable. Each Address property name is appended to the prefix, so
			// the postal town lands in "Address3Town".
			var addresses = new Dictionary<string, ContactAddress>();
			addresses.Add("Address1", importRow.StreetAddress);
			addresses.Add("Address2", importRow.BillingAddress);
			addresses.Add("Address3", importRow.PostalAddress);
			addresses.Add("Address4", importRow.OtherAddress);
			foreach (var address in addresses)
			{
				if (address.Value != null)
				{
					var addressesWithAttribute_ExcelColumn = importRow.StreetAddress.Address.GetType().GetProperties();
					foreach (var property in addressesWithAttribute_ExcelColumn)
					{
						var tableColumn = table.Columns[address.Key + property.Name];
						if (tableColumn != null)
						{
							dr[tableColumn] = property.GetValue(address.Value.Address);
						}
					}
				}
			}
			// Parsed dates overwrite the raw StartDate and EndDate text copied above and are
			// written in the d/MM/yyyy layout; dates that failed to parse keep the user's original
			// text.
			if (importRow.ParsedStartDate != null)
			{
				if (importRow.ParsedStartDate.HasValue)
				{
					dr["StartDate"] = importRow.ParsedStartDate.Value.ToString(ImportStaffsService._dateFormatForErrorXls);
				}
			}
			if (importRow.ParsedEndDate != null)
			{
				if (importRow.ParsedEndDate.HasValue)
				{
					dr["EndDate"] = importRow.ParsedEndDate.Value.ToString(ImportStaffsService._dateFormatForErrorXls);
				}
			}

			table.Rows.Add(dr);
		}

		private List<PropertyInfo> GetPropertiesWithExcelColumnAttribute()
		{
			// Keeps the public properties of ImportStaffRow that carry ExcelColumnAttribute. Parse
			// uses the list to read cells and CopyRowToDataTable uses it to write them back.
			var rowRealType = new ImportStaffRow();

			var rowPropertiesWithAttribute_ExcelColumn = rowRealType.GetType().GetProperties()
				.Where(p => p.GetCustomAttribute<ExcelColumnAttribute>() != null).ToList();
			return rowPropertiesWithAttribute_ExcelColumn;
		}

		/// <summary>
		/// Creates the expected columns
		/// </summary>
		/// <returns></returns>
		private DataTable GetEmptyTable()
		{
			// Keys are column names and must equal the ImportStaffRow, Phones or prefixed address
			// property names, because CopyRowToDataTable fills cells by those names. The values
			// become the localised captions, and this order is the column order of the error file.
			var allColumnsWithId = new Dictionary<string, string>()
			{
				{ "Errors", Strings.Errors },
				{ "Title", Strings.ImportStaffColumn_Title },
				{ "FirstName", Strings.ImportStaffColumn_FirstName },
				{ "LastName", Strings.ImportStaffColumn_LastName },
				{ "Email", Strings.ImportStaffColumn_Email },
				{ "UniqueID", Strings.ImportStaffColumn_UniqueID },
				{ "SecurityAccessLevel", Strings.ImportStaffColumn_SecurityAccessLevel },
				{ "ReportsTo", Strings.ImportStaffColumn_ReportsTo },
				{ "StartDate", Strings.ImportStaffColumn_StartDate },
				{ "DefaultRate", Strings.ImportStaffColumn_PersonDefaultRate },
				{ "SalaryType", Strings.ImportStaffColumn_SalaryType },
				{ "SalaryPackage", Strings.ImportStaffColumn_SalaryPackage },
				{ "CostExtras", Strings.ImportStaffColumn_CostExtras },
				{ "CostSuper", Strings.ImportStaffColumn_CostSuper },
				{ "CostHoursPerYear", Strings.ImportStaffColumn_CostHoursPerYear },
				{ "CostAvailability", Strings.ImportStaffColumn_CostAvailability },
				{ "CostOverheadAdjustment", Strings.ImportStaffColumn_CostOverheadAdjustment },
				{ "TargetUtilisation", Strings.ImportStaffColumn_TargetUtilisation},
				{ "DefaultProjectNumberPrefix", Strings.ImportStaffColumn_DefaultProjectNumber },
				{ "JobTitle", Strings.ImportStaffColumn_JobTitle },
				{ "EndDate", Strings.ImportStaffColumn_EndDate },
				{ "CalendarHoursMonday", Strings.ImportStaffColumn_CalendarHoursMonday },
				{ "CalendarHoursTuesday", Strings.ImportStaffColumn_CalendarHoursTuesday },
				{ "CalendarHoursWednesday", Strings.ImportStaffColumn_CalendarHoursWednesday },
				{ "CalendarHoursThursday", Strings.ImportStaffColumn_CalendarHoursThursday },
				{ "CalendarHoursFriday", Strings.ImportStaffColumn_CalendarHoursFriday },
				{ "Phone", Strings.ImportContactColumn_Phone },
				{ "Mobile", Strings.ImportContactColumn_Mobilephone },
				{ "Phone2", Strings.ImportContactColumn_Workphone },
				{ "Phone3", Strings.ImportContactColumn_Otherphone },
				{ "Twitter", Strings.ImportContactColumn_TwitterID },
				{ "SkypeName", Strings.ImportContactColumn_SkypeID },
				{ "LinkedIn", Strings.ImportContactColumn_LinkedInID },
				{ "Email2", Strings.ImportContactColumn_Email2 },
				{ "Tags", Strings.ImportContactColumn_Tags },
				{ "Address1Address1", Strings.ImportStaffColumn_Homeaddressaddress1 },
				{ "Address1Address2", Strings.ImportStaffColumn_Homeaddressaddress2 },
				{ "Address1Town", Strings.ImportStaffColumn_HomeaddressTownSuburb  },
				{ "Address1State", Strings.ImportStaffColumn_HomeaddressStateCounty },
				{ "Address1ZipCode", Strings.ImportStaffColumn_HomeaddressPostCode },
				{ "Address1Country", Strings.ImportStaffColumn_HomeaddressCountry },
				{ "Address3Address1", Strings.ImportStaffColumn_PostalAddressAddress1 },
				{ "Address3Address2", Strings.ImportStaffColumn_PostalAddressAddress2 },
				{ "Address3Town", Strings.ImportStaffColumn_PostalAddressSuburbTown },
				{ "Address3State", Strings.ImportStaffColumn_PostalAddressStateCounty },
				{ "Address3ZipCode", Strings.ImportStaffColumn_PostalAddressPostCode },
				{ "Address3Country", Strings.ImportStaffColumn_PostalAddressCountry },
				{ "Address2Address1", Strings.ImportStaffColumn_workaddressaaddress1 },
				{ "Address2Address2", Strings.ImportStaffColumn_workaddressaaddress2 },
				{ "Address2Town", Strings.ImportStaffColumn_workaddressSuburbTown },
				{ "Address2State", Strings.ImportStaffColumn_workaddressStateCounty },
				{ "Address2ZipCode", Strings.ImportStaffColumn_workaddressPostCode },
				{ "Address2Country", Strings.ImportStaffColumn_workaddressCountry },
				{ "Address4Address1", Strings.ImportContactColumn_Otheraddressaddress1 },
				{ "Address4Address2", Strings.ImportContactColumn_OtheraddressAddress2 },
				{ "Address4Town", Strings.ImportContactColumn_Otheraddresssuburbtown },
				{ "Address4State", Strings.ImportContactColumn_OtheraddressState },
				{ "Address4ZipCode", Strings.ImportContactColumn_OtheraddressPostcode },
				{ "Address4Country", Strings.ImportContactColumn_OtheraddressCountry },
			};

			var table = new DataTable();

			foreach (var kvp in allColumnsWithId)
			{
				var column = AddColumn(table, kvp.Key, kvp.Value);

				//setting these comlumn Types so that the excel writer could save the decimals and format them properly
				if (_propertiesInPercentage.Contains(kvp.Key))
				{
					// Percentage columns are typed decimal and flagged IsPercentage so the
					// spreadsheet writer can format them.
					column.DataType = typeof(decimal);

					column.ExtendedProperties.Add("IsPercentage", true);
				}
			}

			return table;
		}

		private DataColumn AddColumn(DataTable table, string columnId, string localisedName)
		{
			// The column name is the id used for lookups, and the caption carries the localised
			// header.
			var column = table.Columns.Add(columnId);

			table.Columns[columnId].Caption = localisedName;

			return column;
		}

		private Contact ImportStaffFromRow(ImportStaffRow importStaffRow, long organisationId, long? reportsToContactId)
		{
			var staffOffices = new List<StaffOffice>();

			// The contact, rate, cost and calendar are built from the row and linked through the
			// same contact object, then passed to the staff service in one Create call. The
			// contact that call returns is what Import counts and tags.
			var staffContact = GetContactFromRow(importStaffRow, organisationId, reportsToContactId);

			var staffRates = GetStaffRatesFromRow(importStaffRow, organisationId, staffContact);

			var staffCost = GetStaffCostFromRow(importStaffRow, organisationId, staffContact);

			var staffCalendar = GetStaffCalendarFromRow(importStaffRow, organisationId, staffContact);

			// Rows without an OfficeId take the importing user's default staff office. If the user
			// has no contact in the organisation, the list stays empty and no office is passed.
			if (!importStaffRow.OfficeId.HasValue)
			{
				var currentUserContact = _unitOfWork.Contacts.GetContactByUserName(organisationId, _unitOfWork.CurrentUser.UserName);
				if (currentUserContact != null)
				{
					staffOffices.Add(new StaffOffice()
					{
						OfficeId = _officeService.GetDefaultStaffOffice(organisationId, currentUserContact.Id).Id,
						IsDefault = true
					});
				}
			}
			else
			{
				staffOffices.Add(new StaffOffice() { OfficeId = importStaffRow.OfficeId.Value, IsDefault = true });
			}

			return _staffService.Create(
				   organisationId,
				   staffContact,
				   false,
				   staffRates,
				   staffCost,
				   staffCalendar,
				   importStaffRow.Tags,
				   staffOffices);
		}

		private ContactCalendar GetStaffCalendarFromRow(ImportStaffRow importStaffRow, long organisationId, Contact contact)
		{
			var current = GetCurrentFinancialControl(organisationId);

			//work day hours 
			decimal hoursPerWorkDay = 0m;

			// Default daily hours spread the organisation's weekly hours over five days, so 40
			// hours a week gives 8 per day. With no financial control, or zero weekly hours, the
			// default is 0.
			if ((current != null) && (current.HoursPerWeek > 0))
			{
				hoursPerWorkDay = ((decimal)current.HoursPerWeek) / 5m;
			}

			// A blank day takes the default. A filled day was already checked by
			// ValidateValueCannotBeNegative with the same invariant parse, so decimal.Parse
			// succeeds for it.
			Func<string, decimal, decimal> createCalendarHoursStaffData =
				(string s, decimal hours) => {
					// Calendar hours are parsed with the invariant culture, as in validation.
					return string.IsNullOrEmpty(s) ? hours : decimal.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
				};

			var staffCalendarEntity = new ContactCalendar()
			{
				Contact = contact,
				Monday = createCalendarHoursStaffData(importStaffRow.CalendarHoursMonday, hoursPerWorkDay),
				Tuesday = createCalendarHoursStaffData(importStaffRow.CalendarHoursTuesday, hoursPerWorkDay),
				Wednesday = createCalendarHoursStaffData(importStaffRow.CalendarHoursWednesday, hoursPerWorkDay),
				Thursday = createCalendarHoursStaffData(importStaffRow.CalendarHoursThursday, hoursPerWorkDay),
				Friday = createCalendarHoursStaffData(importStaffRow.CalendarHoursFriday, hoursPerWorkDay),
				OrganisationId = organisationId
			};

			return staffCalendarEntity;
		}

		private StaffCost GetStaffCostFromRow(ImportStaffRow importStaffRow, long organisationId, Contact contact)
		{
			// Blank cost fields fall back to organisation defaults from the current financial
			// control. Filled ones are sheet fractions scaled by 100 into percentages.
			var current = GetCurrentFinancialControl(organisationId);

			decimal superCost = 0m;
			// CostSuper "0.095" becomes 9.5, while a blank value takes the organisation's Super as
			// it stands.
			if (string.IsNullOrWhiteSpace(importStaffRow.CostSuper))
				superCost = current.Super;
			else
				superCost = (GetDecimalValueFromString(importStaffRow.CostSuper)) * 100;

			decimal availability = 0m;
			// A blank availability defaults to 100 for hourly contractors with a base rate and to
			// the organisation's AvailabilityFactor for everyone else.
			if (string.IsNullOrWhiteSpace(importStaffRow.CostAvailability))
				if (importStaffRow.StaffTypeId == (long)WellKnownConstants.StaffType.ContractorHourlyWithBaseRate)
					availability = 100;
				else
					availability = (current.AvailabilityFactor);
			else
				availability = (GetDecimalValueFromString(importStaffRow.CostAvailability)) * 100;

			decimal utilisation = 0m;
			if (string.IsNullOrWhiteSpace(importStaffRow.TargetUtilisation))
				utilisation = current.UtilisationFactor;
			else
				utilisation = (GetDecimalValueFromString(importStaffRow.TargetUtilisation)) * 100;

			decimal overheadAdjustment = 0m;
			// A blank overhead adjustment defaults to 0 for hourly contractors with a base rate
			// and to 100 for everyone else.
			if (string.IsNullOrWhiteSpace(importStaffRow.CostOverheadAdjustment))
				if (importStaffRow.StaffTypeId == (long)WellKnownConstants.StaffType.ContractorHourlyWithBaseRate)
					overheadAdjustment = 0;
				else
					overheadAdjustment = 100;
			else
				overheadAdjustment = (GetDecimalValueFromString(importStaffRow.CostOverheadAdjustment)) * 100;

			decimal annualHours = 0m;
			// Blank hours per year become weekly hours × 52, so 38 hours a week gives 1976.
			if (string.IsNullOrWhiteSpace(importStaffRow.CostHoursPerYear))
				annualHours = current.HoursPerWeek * 52m;
			else
				annualHours = GetDecimalValueFromString(importStaffRow.CostHoursPerYear);

			var staffCost = new StaffCost
			{
				OrganisationId = organisationId,
				Contact = contact,
				StaffTypeId = importStaffRow.StaffTypeId
			};

			// Annual-package employees with a base rate are costed by package, super and extras,
			// and hourly contractors with a base rate use SalaryPackage as their hourly cost with
			// no super or extras. Both types then take the hours, availability, overhead and
			// utilisation worked out above.
			switch (staffCost.StaffTypeId)
			{
				case (long)WellKnownConstants.StaffType.EmployeeAnnualPackageWithBaseRate:
				case (long)WellKnownConstants.StaffType.ContractorHourlyWithBaseRate:

					if (staffCost.StaffTypeId == (long)WellKnownConstants.StaffType.EmployeeAnnualPackageWithBaseRate)
					{
						staffCost.CalculateBy = (int)StaffCost.CostCalculateMethodType.ByCost;
						staffCost.AnnualPackage = this.GetDecimalValueFromString(importStaffRow.SalaryPackage);
						staffCost.SuperRate = superCost;
						staffCost.AnnualExtras = this.GetDecimalValueFromString(importStaffRow.CostExtras);
					}
					else
					{
						staffCost.CostPerHour = this.GetDecimalValueFromString(importStaffRow.SalaryPackage);
						staffCost.SuperRate = 0;
						staffCost.AnnualExtras = 0;
					}
					staffCost.AnnualHours = annualHours;
					staffCost.Availability = availability;
					staffCost.OverheadAdjustment = overheadAdjustment;
					staffCost.Utilisation = utilisation;
					break;

				case (long)WellKnownConstants.StaffType.EmployeeAnnualPackageNoBaseRate:
					// Employees without a base rate get SalaryPackage as a set cost, and every
					// other figure comes straight from the financial control, so the row's cost
					// columns are ignored. Any other staff type keeps only organisation, contact
					// and type.
					staffCost.SetCost = this.GetDecimalValueFromString(importStaffRow.SalaryPackage);
					staffCost.SuperRate = current.Super;
					staffCost.AnnualHours = current.HoursPerWeek * 52m;
					staffCost.Availability = current.AvailabilityFactor;
					staffCost.Utilisation = current.UtilisationFactor;
					break;
			}

			return staffCost;
		}

		/// <summary>
		/// Get decimals value out of the string
		/// </summary>
		/// <param name="inputString"></param>
		/// <returns></returns>
		private decimal GetDecimalValueFromString(string inputString)
		{
			// Parses with the current culture and NumberStyles.Float. Null, blank or unparseable
			// input returns 0 instead of throwing.
			if (Decimal.TryParse(inputString, NumberStyles.Float, CultureInfo.CurrentCulture, out decimal outValue))
			{
				return outValue;
			}
			else
			{
				return 0.0m;
			}
		}

		/// <summary>
		/// Fills the rates list
		/// </summary>
		/// <param name="importStaffRow">The parsed row data from the excel</param>
		/// <param name="organisationId">organization id</param>
		/// <param name="contact">Staff entity instance</param>
		private List<StaffRate> GetStaffRatesFromRow(ImportStaffRow importStaffRow, long organisationId, Contact contact)
		{
			var staffRates = new List<StaffRate>();

			// Each staff member gets exactly one rate, the one matched during validation, marked
			// as default.
			staffRates.Add(new StaffRate() { OrganisationId = organisationId, RateId = importStaffRow.RateId, Contact = contact, IsDefault = true });

			return staffRates;
		}

		/// <summary>
		/// Gets the contact from each excel row data
		/// </summary>
		/// <param name="row">excel row data</param>
		/// <param name="reportsToContactId">the manger's contact id</param>
		/// <param name="organisationId">organization id</param>
		/// <returns></returns>
		private Contact GetContactFromRow(ImportStaffRow row, long organisationId, long? reportsToContactId)
		{
			// Maps the validated row onto a new staff contact: the parsed dates, the looked-up ids
			// and the ReportsToId resolved by Import.
			var staffContact = new Contact();
			staffContact.OrganisationId = organisationId;
			staffContact.ContactTypeId = (long)WellKnownConstants.ContactType.Staff;
			staffContact.SalutationId = row.SalutationId;
			staffContact.FirstName = row.FirstName;
			staffContact.LastName = row.LastName;
			staffContact.DateEmployment = row.ParsedStartDate;
			staffContact.DateTermination = row.ParsedEndDate;
			staffContact.SecurityLevelId = row.SecurityLevelId;
			staffContact.Phones = row.Phones;
			staffContact.Email = row.Email;
			staffContact.Email2 = row.Email2;
			staffContact.Tags = row.Tags;
			staffContact.FormalTitle = row.JobTitle;
			staffContact.ReportsToId = reportsToContactId;
			staffContact.StaffId = row.UniqueID;
			//Default project Number
			staffContact.DefaultProjectNumberId = this.GetDefualtProjectNumberId(row.DefaultProjectNumberPrefix, organisationId);

			// All four addresses are attached, including ones whose fields are all blank.
			staffContact.ContactAddress = new List<ContactAddress>() { row.StreetAddress, row.OtherAddress, row.PostalAddress, row.BillingAddress };
			return staffContact;
		}

		private long? GetDefualtProjectNumberId(string defaultProjectNumberPrefix, long organisationId)
		{
			// The organisation and subscription are loaded again here rather than read from
			// _subscription, so this does not depend on Parse having run on this instance.
			var currentOrg = _unitOfWork.Organisations.GetById(organisationId);
			var currentSubscriptOrg = _unitOfWork.Subscriptions.GetById(currentOrg.SubscriptionId);
			if (currentSubscriptOrg.ProductTypeId != (long)WellKnownConstants.ProductType.Solo &&
				currentSubscriptOrg.ProductTypeId != (long)WellKnownConstants.ProductType.Professional)
			{
				return null;
			}

			if (string.IsNullOrEmpty(defaultProjectNumberPrefix))
			{
				return null;
			}

			var projectNumberings = _unitOfWork.Numberings.GetAllNumberRules(organisationId, "Project");
			// The prefix match ignores case, and the id of the first matching rule is returned.
			var funcFilterdredDefPrefix = (from x in projectNumberings
										   where x.Prefix.ToUpperInvariant() == defaultProjectNumberPrefix.ToUpperInvariant()
										   select x);
			return funcFilterdredDefPrefix.Select(a => a.Id).FirstOrDefault();
		}

		private string GetTag()
		{
			// Formats the current user's local date as dd/MM/yyyy into Strings.ImportedAtDate, so
			// imports by the same user on the same day share the same tag text.
			return string.Format(Strings.ImportedAtDate, _unitOfWork.CurrentUser.UserNow.ToString("dd/MM/yyyy"));
		}

		/// <summary>
		/// Add the tags to the imported staff members
		/// </summary>
		/// <param name="organisationId"></param>
		/// <param name="tag"></param>
		/// <param name="staffMembers"></param>
		private void AddTagsToImportedStaffMembers(long organisationId, string tag, List<Contact> staffMembers)
		{
			// One Tag per created contact, parented to the contact's id with the Staff parent
			// type; all of them are saved by the single SaveChanges below.
			staffMembers.ForEach(eachStaffMember =>
			{
				var tagToSave = new Tag()
				{
					Text = tag,
					OrganisationId = organisationId,
					ParentTypeId = (long)WellKnownConstants.TagParentType.Staff,
					ParentId = eachStaffMember.Id,
				};

				this._unitOfWork.Tags.Create(organisationId, tagToSave);
			});

			this._unitOfWork.SaveChanges();
		}

		/// <summary>
		/// Gets the current financial control entity of organisation and caches it
		/// </summary>
		/// <param name="organisationId"></param>
		/// <returns></returns>
		private FinancialControl GetCurrentFinancialControl(long organisationId)
		{
			// The first non-null result is cached for the life of this instance, and later calls
			// get it even if they pass another organisation id. A null result is not cached, so
			// the next call queries again.
			if (_currentFinancialControl == null)
			{
				_currentFinancialControl = _unitOfWork.FinancialControls.Current(organisationId);
				return _currentFinancialControl;
			}
			else
			{
				return _currentFinancialControl;
			}
		}
	}
}
