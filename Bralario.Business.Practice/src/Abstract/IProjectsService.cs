/*
 * Declares the main project service: lookup, search and paging, creation with or without a
 * template, updates and deletion, archiving, status changes, numbering, contacts, document
 * generation, financial recalculation and forecasting queries. Most members take an organisation
 * id. Those that take none, such as the queue and request processing runs, have no arguments that
 * name what they process. IsDataImportMode is the only property, so its value is held on the
 * service instance rather than passed to each call.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Infrastructure.Models;
using System.Collections.Generic;
using System;
using Bralario.Business.Practice.Models;
using ProjectSearchResult = Bralario.Models.Search.ProjectSearchResult;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProjectsService
	{
		/// <summary>
		/// The bulk members take a list of parent ids and report back with a single bool or string
		/// rather than per-project results.
		/// </summary>
		bool DeArchiveBulk(long organisationId, List<long> parentIds);

		String SetArchiveLocationBulk(long organisationId, List<long> parentIds, string archiveLocation);

		String SetArchiveLocation(long organisationId, long projectId, string archiveLocation);

		/// <summary>
		/// The archive flag selects the direction, so the same call both archives and undoes it;
		/// the project comes back as the result.
		/// </summary>
		Project ArchiveProject(long organisationId, long projectId, bool archive);

		bool IsDataImportMode { get; set; }

		bool TogglePhases(long OrganisationId, long ProjectId, bool Enable);

		/// <summary>
		/// Four decimals sit in a row here (contractAmount, ContractPercent, capValue, fee), so
		/// swapping two of them still compiles.
		/// </summary>
		void CreateDefaultWorkBreakdown(long OrganisationId, Project newProject, long stageTypeID, decimal contractAmount, decimal ContractPercent, decimal capValue, decimal fee, string defaultStageName);
		bool ConvertWorkBreakdown(long organisationId, long projectId, bool fullWorkBreakdown);

		IList<Project> GetOpenProjectsForContact(long organisationId, long contactId);

		/// <summary>
		/// The three include flags default to false, so a call with only the two ids passes false
		/// for stages, tasks and project contacts.
		/// </summary>
		Project GetById(long organisationId, long id, bool includeStages = false, bool includeTasks = false, bool includeProjectContacts = false);

		/// <summary>
		/// Find a single project by it's project number.
		/// </summary>
		Project GetByProjectNumber(long organisationId, string projectNumber);
		void ProcessProjectEVMInWorkRole();
		IList<ListItem> GetProjects(long organisationId);
		/// <summary>
		/// This overload takes only a search string and returns ProjectSearchResult items; the
		/// overload with an organisation id returns ProjectHeader items instead.
		/// </summary>
		List<ProjectSearchResult> Search(string search);
		IPagingList<Project> GetPaged(long organisationId, ProjectCriteria criteria, bool IncludeTags = false);
		IPagingList<ProjectAudit> GetPagedAudits(long organisationId, long projectId, FilterCriteria criteria);
		long Total(long organisationId);
		long TotalExternal(long organisationId);
		long TotalInternal(long organisationId);
		Project Update(Project project, long managerId, string tags);
		Project GetProjectById(long projectId);
		Project GetOfficeProject(long organisationId);
		List<UserOrganisationProject> FindProjectsForNewTransactions(long organisationId, bool includeOffice);
		List<UserOrganisationProject> FindProjectsForSelection(long organisationId, bool includeOffice);
		List<UserOrganisationProject> FindOfficeProjectsForSelection(long organisationId);
		/// <summary>
		/// Returns a string key; GetTemporarilyStoredProjectIds takes a key of that type with the
		/// same organisation id and returns a list of projects.
		/// </summary>
		string TemporarilyStoreProjectIds(long organisationId, ProjectCriteria criteria);

		List<Project> GetTemporarilyStoredProjectIds(long organisationId, string key);
		IList<ProjectHeader> Search(long organisationId, string search);
		IList<Project> AllById(long organisationId, List<long> ProjectIds);
		/// <summary>
		/// This overload takes only an organisation and returns a ProjectCreate, while the overload
		/// below takes a filled Project entity.
		/// </summary>
		ProjectCreate Create(long organisationId);
		IList<ProjectHeader> SearchForUser(long organisationId, string search, string userName);
		IList<ProjectHeader> SearchForUserId(long organisationId, string search, long id);

		IPagingList<ProjectHeader> GetPagedProjects(long organisationId, ProjectCriteria criteria);

		/// <summary>
		/// projectTemplateId is a string, the same key type that
		/// IProjectTemplateService.GetProjectTemplate takes, and defaults to null when omitted.
		/// </summary>
		Project Create(Project entry, bool imported, string projectTemplateId = null);

		void Delete(long organisationId, long id);

		/// <summary>
		/// Keyed by project id alone, with no organisation; excludesEmptyEmails defaults to false.
		/// </summary>
		IList<ProjectContactHeader> GetContacts(long projectId, bool excludesEmptyEmails = false);

		ProjectContactDetail GetContactByContactId(long contactId);

		ProjectContactEntry GetContactEntryByContactId(long projectId, long contactId);

		ListItem GetOrganisationContactItem(long organisationId, long contactId);

		List<Project> SearchAllForCurrentOrganisation(long organisationId, string search);

		void ResendPortalInvitation(SynergyIdentity sender, string senderOrganisationName, long projectId, string externalProjectTitle, long contactId, long organisationId);
		ProjectStatusChangeResult ChangeProjectStatus(long OrganisationId, long ProjectId, ProjectStatusChangeValues ProjectStatusChange);
		Contact GetManagerContact(long organisationId, long projectId);

		/// <summary>
		/// Takes both a numbering id and an explicit number, plus isTemplate, and reports the
		/// outcome as a NumberingResult.
		/// </summary>
		NumberingResult AssignProjectNumber(long organisationId, long projectId, long numberingId, long number, bool isTemplate);

		IPagingList<Project> GetActiveProjectsForUser(long organisationId, ProjectCriteria criteria, long staffId);

		int CountActiveProjectsForUserId(long organisationId, long Id);

		bool SetLastPortalAccessDate(long organisationId, long projectId);

		IList<Project> GetProjectsByOrganisation(long organisationId);

		long GetActiveTotalForContact(long organisationId, long contactId);
		IPagingList<ProjectHeader> GetPagedActiveAllOfContact(long contactId, ProjectCriteria criteria);
		ProjectSummary GetInfo(long projectId);

		IList<ListItem> GetProjectTypeItems(long organisationId);

		IList<ProjectType> GetProjectTypes(long organisationId);

		IList<Project> GetTemplateProjects(long organisationId);

		List<Project> GetProjectsByManager(long organisationId, long managerId);
		/// <summary>
		/// calculateForecastingAndResourcing defaults to true and includeDrafts to false, so a
		/// three-argument call passes true and false for them.
		/// </summary>
		void RecalculateFinancials(long organisationId, long projectId, bool includeInvoices, bool calculateForecastingAndResourcing = true, bool includeDrafts = false);
		/// <summary>
		/// All three flags default to false, so a call with only an organisation id passes false
		/// for each.
		/// </summary>
		void RecalculateAllFinancials(long organisationId, bool onlyActiveProjects = false, bool skipResourceRecalc = false, bool skipForecastRecalc = false);
		Document CreateProjectDocument(long organisationId, WordTemplate template, long projectId, string folderName, string filename);
		/// <summary>
		/// Same inputs as CreateProjectDocument plus sender and attention contact ids, both long,
		/// so swapping them does not fail to compile.
		/// </summary>
		Document CreateProjectLetterDocument(long organisationId, WordTemplate template, long projectId, string folderName, string filename, long senderContactId, long attnToContactId);

		string ReplaceTokensInFileName(Project project, string fileName);
		void ProvisionProjectsAfterImport(long organisationId, List<long> projectIds);

		bool HasDraftCredit(long organisationId, long projectId);

		void ProcessProjectFinancialsRecalculationRequests();
		void ProcessProjectFinancialsRecalculationRequestsDev();

		/// <summary>
		/// managerId is nullable, so null is a value distinct from every manager id.
		/// </summary>
		List<ProjectWinLoss> GetProjectStatusChangesByDate(long organisationId, DateTime dateFrom, DateTime dateTo, long? managerId);

		void FixProjectNumberings(long organisationId);
		IList<ProjectForecastHeader> GetPagedForecastProjects(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate);
		ProjectForecastHeader GetForecastProjectHeader(long organisationId, long projectId);
		/// <summary>
		/// The monthly variants add a currentMonth date to the firstDate and lastDate range of the
		/// plain forecast queries.
		/// </summary>
		IList<ProjectForecastHeader> GetPagedForecastProjectsWithMonthlyForecast(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate, DateTime currentMonth);
		ProjectForecastHeader GetForecastProjectHeaderWithMonthlyForecast(long organisationId, long projectId, DateTime currentMonth);
		IList<ProjectForecastHeader> GetForecastProjectsByStaffResource(long organisationId, DateTime firstDate, DateTime lastDate, long staffId);
		Project GetByIdWithTags(long organisationId, long id);
		IList<ProjectForecastHeader> GetForecastProjectsByIdsWithWeeklyHours(long organisationId, List<long> ids, long staffId);
		Project UpdateProjectDate(long organisationId, long projectId, DateTime startDate, DateTime endDate);

		int GetProjectCountByOrganisation(long organisationId);

		void UpdateOfficeId(long organisationId, long projectId);
		void ProcessProjectOfficeUpdateQueue();
		void SetProjectTemplateDefault(long organisationId, long projectTemplateId);
		IList<ProjectForecastHeader> GetForecastInternalProjectByStaffWithWeeklyHours(long organisationId, long staffId, DateTime startDate, DateTime endDate);

		/// <summary>
		/// The Fast lookups take the same organisation and project ids as GetById, but have no
		/// include flags.
		/// </summary>
		Project GetByIdFast(long organisationId, long projectId);
		ProjectSummaryFast GetSummaryByIdFast(long organisationId, long projectId);
		void UpdateProjectDatesBasedUponStages(long organisationId, long projectId);
		void DeleteAndReGenerateFoldersForOrganisation(long organisationId);
	}
}
