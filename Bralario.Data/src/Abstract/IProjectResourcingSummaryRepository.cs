using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Search;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Contract for per-project resourcing summary lines built from the rates and staff allocated
    /// in the work breakdown. The Calculate methods return freshly recalculated lines,
    /// GetForProjectIds returns the current summary views for several projects, Upsert persists
    /// lines and DeleteUnallocatedRecords removes lines whose rate and staff are no longer
    /// allocated. The rateIds and staffIds given to Upsert and DeleteUnallocatedRecords describe
    /// the same allocation.
    /// </summary>
    public interface IProjectResourcingSummaryRepository
    {
        /// <summary>
        /// Get recalculated project resource summary for all rates and staff in the project.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectId">ID of the project to get the value for.</param>
        /// <returns>List of ProjectResourcingSummary.</returns>
        List<ProjectResourcingSummary> CalculateResourcingSummaryForProject(long organisationId, long projectId);


        /// <summary>
        /// Get recalculated project resource summary for the given rates.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectId">ID of the project to get the value for.</param>
        /// <param name="rateIds">List of RateIds from which to include in the summary.</param>
        /// <returns>List of ProjectResourcingSummary.</returns>
        List<ProjectResourcingSummary> CalculateResourcingSummaryForRates(long organisationId, long projectId, List<long> rateIds);

        /// <summary>
        /// Get recalculated project resource summary for the given staff.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectId">ID of the project to get the value for.</param>
        /// <param name="staffIds">List of StaffIds from which to include in the summary.</param>
        /// <returns>List of ProjectResourcingSummary.</returns>
        List<ProjectResourcingSummary> CalculateResourcingSummaryForStaff(long organisationId, long projectId, List<long> staffIds);

        /// <summary>
        /// Get the current recalculated project resource summary for multiple given projects.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectIds">List of ProjectIds to calculate the summary for.</param>
        /// <returns>List of ProjectResourcingSummary</returns>
        List<ProjectResourcingSummaryView> GetForProjectIds(long organisationId, List<long> projectIds);

        /// <summary>
        /// Get resource summary details for given project not attached to the given rates.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectId">ID of the project to get the value for.</param>
        /// <param name="rateIds">List of RateIds to exclude.</param>
        /// <returns>IList of ProjectResourcingSummary.</returns>
        IList<ProjectResourcingSummary> GetUnallocated(long organisationId, long projectId, List<long> rateIds);

        /// <summary>
        /// Get resource summary details for given project for the given staff.
        /// </summary>
        /// <param name="organisationId">ID of organisation that owns the project.</param>
        /// <param name="projectId">ID of the project to get the value for.</param>
        /// <param name="staffIds">List of StaffIds to exclude.</param>
        /// <returns>IList of ProjectResourcingSummary.</returns>
        IList<ProjectResourcingSummary> GetAllForStaff(long organisationId, long projectId, List<long> staffIds);

        /// <summary>
        /// Updates the given ProjectResourceSummary lines in the DB if the record exists in the DB.
        /// Otherwise adds a new record for each given ProjectSummaryLine in the DB.
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">The projectId</param>
        /// <param name="rateIds">rateIds the user has allocated in the workbreakdown.</param>
        /// <param name="staffIds">staffIds the user has allocated in the workbreakdown.</param>
        /// <param name="summaryLines">List of ProjectResourcingSummary.</param>
        /// <returns>List of ProjectResourcingSummary after update.</returns>
        List<ProjectResourcingSummary> Upsert(long organisationId, long projectId, List<long> rateIds, List<long> staffIds, List<ProjectResourcingSummary> summaryLines);

        /// <summary>
        /// Deletes all Records in the ProjectResourceSummary table where a rate and staff is no longer allocated.
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">The projectId</param>
        /// <param name="allocatedRateIds">List of rateIds the user has allocated in the workbreakdown.</param>
        /// <param name="allocatedStaffIds">List of staffIds the user has allocated in the workbreakdown.</param>
        void DeleteUnallocatedRecords(long organisationId, long projectId, List<long> allocatedRateIds, List<long> allocatedStaffIds);

        /// <summary>
        /// Deletes a project resource summary record and any children based on a ParentProjectResourceId
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="id">Id of parent project resource id.</param>
        void Delete(long organisationId, long id);
    }

    /// <summary>
    /// Contract for reading, creating, updating and deleting projects, together with their
    /// financial statistics, earned value figures, forecasts, templates and office projects. Nearly
    /// every member takes an organisationId so that lookups stay within one organisation.
    /// GetById(projectId), GetUserProjectIdList, the search and paged methods keyed by user name,
    /// and the GetNewProjets checks take no organisationId.
    /// </summary>
    public interface IProjectsRepository
    {
        /// <summary>
        /// Returns earned value figures for one stage of a project, evaluated as at currentDate.
        /// </summary>
        ProjectEarnedValuation GetUpdatedProjectEVM(long organisationId, long stageId, long projectId, DateTime currentDate);
        /// <summary>
        /// Returns earned value figures for the work breakdown of a project, evaluated as at
        /// currentDate.
        /// </summary>
        WBDEarnedValuation GetWorkbreakdownEVM(long organisationId, long projectId, DateTime currentDate);
        /// <summary>
        /// Gets EVM in Project view.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>Paged list of Project EVM data.</returns>
        IPagingList<ProjectEarnedValuation> GetProjectEVM(EarnedValuationCriteria criteria, long organisationId, DateTime currentDate);
        /// <summary>
        /// Enables or disables phases based on the value of the provided Enable parameter
        ///  Methods carries out checking of related tasks according to business rules.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">The id of the project</param>
        /// <param name="Enable">The flag indicating whether to enable or to disable phases</param>
        /// <returns></returns>
        bool TogglePhases(long organisationId, long projectId, bool Enable);
        
        /// <summary>
        /// Resets the statistics for a given project. I.e. recalculates Earned Value.
        /// </summary>
        /// <param name="organisationId">The organisation that owns the project.</param>
        /// <param name="id">THe id of the project.</param>
        void ResetStatistics(long organisationId, long id);

        /// <summary>
        /// Calculate Project financials
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">project Id. </param>
        /// <returns></returns>
        void UpdateStatistics(long organisationId, long projectId);

        /// <summary>
        /// Convert all non-work breakdown items into rates and staff.
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">project Id. </param>
        /// <param name="fullWorkBreakdown"> flag to indicated full workbreakdown.</param>
        /// <returns></returns>
        bool ConvertWorkBreakdown(long organisationId, long projectId, bool fullWorkBreakdown);
        /// <summary>
        /// Returns non-saved Projects for a given organisation.
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="contactId">The id of the customer contact.</param>
        /// <returns>IList of Projects.</returns>
        IList<Project> GetOpenProjectsForContact(long organisationId, long contactId);

        /// <summary>
        /// Return a project based on ID
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The Id of the Project.</param>
        /// <param name="includeStages">Determins whether to include stages or not.</param>
        /// <param name="includeTasks">Determins whether to include tasks or not.</param>
        /// <param name="includeProjectContacts">Determins whether to include contacts or not.</param>
        /// <returns>Project.</returns>
        Project GetById(long organisationId, long projectId, bool includeStages = false, bool includeTasks = false, bool includeProjectContacts = false);

        /// <summary>
        /// Returns the specified Project from database as NON-TRACKING for the purposes 
        /// of Fast copying of Project as a Template. So that EF doesn't record any changes
        /// for new record insertions.
        /// </summary>
        /// <param name="organisationId">The super domain.</param>
        /// <param name="projectId">The project Id.</param>
        /// <returns>Project</returns>
        Project GetTemplateProjectNoTracking(long organisationId, long projectId);

        /// <summary>
        /// Returns a project by Id, ignoring all includes. No stages, tasks, files etc.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The Id of the Project.</param>
        /// <returns>Project.</returns>
        Project GetByIdFast(long organisationId, long projectId);

        /// <summary>
        /// Returns a fast summary of a project using raw SQL
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">The Id of the project.</param>
        /// <returns>ProjectSummaryFast.</returns>
        ProjectSummaryFast GetSummaryByIdFast(long organisationId, long projectId);

        /// <summary>
        /// Returns the Project by project number.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectNumber">THe number of the Project.</param>
        /// <returns>Project.</returns>
        Project GetByNumber(long organisationId, string projectNumber);

        /// <summary>
        /// Returns the original project (ignoring stages, tasks etc) by id.
        /// </summary>
        /// <param name="organisationId">The organisation it is attached to.</param>
        /// <param name="projectId">The id of the project to get.</param>
        /// <returns>Project.</returns>
        Project GetOriginalById(long organisationId, long projectId);

        /// <summary>
        /// Returns a list of Projects for a given organisation.
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <returns>IList of Projects.</returns>
        IList<Project> All(long organisationId);

        /// <summary>
        /// Returns a list of Projects for a given organisation.
        /// </summary>
        /// <param name="organistaionId">THe id of the organisation.</param>
        /// <returns>IList of Projects.</returns>
        IList<Project> EVMCalculationProjects(long organistaionId);

        /// <summary>
        /// Updates a single project.
        /// </summary>
        /// <param name="organisationId">THe id of the organisation it's a part of.</param>
        /// <param name="projectId">The project id to update.</param>
        /// <param name="onUpdating">Execute onUpdating action.</param>
        /// <returns>Project.</returns>
        Project Update(long organisationId, long projectId, Action<Project> onUpdating);

        /// <summary>
        /// Calculate Project financials
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="projectId">project Id. </param>
        void CalculateFinancials(long organisationId, long projectId);

        /// <summary>
        /// Gets the name of a project by id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">the id of the project.</param>
        /// <returns>string.</returns>
        string GetNameById(long organisationId, long projectId);

        /// <summary>
        /// Gets the number of project by id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">the id of the project.</param>
        /// <returns>string.</returns>
        string GetNumberById(long organisationId, long projectId);

        /// <summary>
        /// Returns a project given its PK Id
        /// </summary>
        /// <param name="projectId">The id of the project.</param>
        /// <returns>Project.</returns>
        Project GetById(long projectId);

        /// <summary>
        /// Returns the default office project for the supplied organisation id.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <returns>Default office project.</returns>
        Project GetOffice(long organisationId);

        /// <summary>
        /// Determines if a project number is unique. Excludes the Project with the specified Id. (For when updating).
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">the id of the project.</param>
        /// <param name="projectNumber">THe number to check.</param>
        /// <returns>Bool result of check.</returns>
        bool IsProjectNumberUnique(long organisationId, long projectId, string projectNumber);

        /// <summary>
        /// Whether a project number is unique or not.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="id">The id of the project to check</param>
        /// <param name="projectNumber">The project number to check</param>
        /// <param name="isTemplate">Whether it is a template or not</param>
        /// <returns></returns>
        bool IsUniqueProjectNumber(long organisationId, long id, string projectNumber, bool isTemplate);

        /// <summary>
        /// Determines if a project number numbering is used by any project.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="numberingId">The id of the project numbering to check.</param>
        /// <returns>Bool result of check.</returns>
        bool IsProjectNumberUsed(long organisationId, long numberingId);

        /// <summary>
        /// Whether a project reference name is unique or not
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="id">The id of the project</param>
        /// <param name="referenceName">The reference name to check</param>
        /// <returns></returns>
        bool IsUniqueReferenceName(long organisationId, long id, string referenceName);

        /// <summary>
        /// Whether a project name is unique or not
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="id">The id of the project to check</param>
        /// <param name="projectName">The project name to check</param>
        /// <param name="isTemplate">Whether it is a template or not</param>
        /// <returns></returns>
        bool IsUniqueProjectName(long organisationId, long id, string projectName, bool isTemplate);
        
        /// <summary>
        /// Returns the last project number that used a project numbering.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="numberingId">The id of the project numbering.</param>
        /// <returns>The number value as a long.</returns>
        long GetLastUsedProjectNumber(long organisationId, long numberingId);

        /// <summary>
        /// Gets a list of projects for a given organisation based on the list of ids.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectIds">CSV list of project Ids.</param>
        /// <returns>List of Project.</returns>
        List<Project> GetProjectsByIds(long organisationId, List<long> projectIds);
   
        /// <summary>
        /// Returns a Paginated list of Projects.
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="memberContactId">To check if is a project contact of a selected project</param>
        /// <returns>IPagingList of ProjectHeader</returns>
        IPagingList<ProjectHeader> GetPaged(ProjectCriteria criteria, long? organisationId = null, long? memberContactId = null, bool? active = null);
  
        /// <summary>
        /// Returns a Paginated list of Projects. For ONBuild2 purpose
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <param name="organisationId">The id of the organisation</param>
        /// <returns>IPagingList of Projects</returns>
        IPagingList<Project> GetPagedProjects(ProjectCriteria criteria, long organisationId);

        /// <summary>
        /// Returns a Paginated list of Projects. For Import Financials Upload purpose
        /// </summary>
        IPagingList<Project> GetPagedProjectsForImportFinancials(ProjectCriteria criteria, long organisationId);

        /// <summary>
        /// Returns a Paginated list of Projects. For ForeCast.
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="firstDate">Start date of forecast</param>
        /// <param name="lastDate">End date of forecast</param>
        /// <returns>IPagingList of ProjectForecastHeader</returns>
        IList<ProjectForecastHeader> GetPagedForecastProjects(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate);

        /// <summary>
        /// Get projects associated with Staff.
        /// </summary>
        /// <param name="organisationId">. The id of the organisation.</param>
        /// <param name="criteria">The filter to use.</param>
        /// <param name="userId">The id of the staff</param>
        /// <returns>List of Projects</returns>
        IList<Project> GetForUser(long organisationId, ProjectCriteria criteria, long userId);

        /// <summary>
        /// Returns a list of ProjectHeader based on search criteria.
        /// </summary>
        /// <remarks>This method returns a lightweight Project class. Unlike GetPaged that returns a paginated list of full project.</remarks>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="search">Keywords for search.Optional</param>
        /// <returns>IList of ProjectHeader.</returns>
        IList<ProjectHeader> Search(long organisationId, string search);

        /// <summary>
        /// Return a list of projects for a given user and organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="search"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        IList<ProjectHeader> SearchForUser(long organisationId, string search, string userName);

        /// <summary>
        /// Return a list of projects for a given user and organisation
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="search"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        IList<ProjectHeader> SearchForUserId(long organisationId, string search, long Id);

        /// <summary>
        /// Creates project. Ignore any Templates that are passed in via the entry.ProjectTemplateId
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        Project Create(Project entry);

        /// <summary>
        /// Create a new project. 
        /// </summary>
        /// <param name="project">The project to create.</param>
        /// <returns>Project.</returns>
        Project CreateForImport(Project project);

        /// <summary>
        /// Search for projects in all organisations for the currently logged in user. 
        /// </summary>
        /// <param name="search">Search criteria</param>
        /// <returns></returns>
        List<ProjectSearchResult> SearchAllForCurrentUser(string search);

        /// <summary>
        /// Search for projects in any organisations with the given project name
        /// </summary>
        /// <param name="organisationId">The organisation we are currently in. Will be included be in initial search results if search is empty.</param>
        /// <param name="search">Search criteria</param>
        /// <returns></returns>
        IList<Project> SearchAllForCurrentOrganisation(long organisationId, string search);
        
        /// <summary>
        /// Adds the office project.
        /// </summary>
        Project AddOfficeProject( long organisationId, ProjectStatus status);

        /// <summary>
        /// Determines if a project is used in an invoice.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The of pf the project to check.</param>
        bool IsUsedForInvoice(long organisationId, long id);

        /// <summary>
        /// Determines if a project is used in a transaction.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="id">The id of the project.</param>
        /// <returns></returns>
        bool IsUsedForTransaction(long organisationId, long id);

        /// <summary>
        /// Delete a Project. Any internal project cannot be deleted.
        /// </summary>
        /// <param name="organisationId">THe id of the organisation.</param>
        /// <param name="id">The id of the project to delete.</param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Get the manager contact for a project.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">THe id of the project</param>
        /// <returns>Contact.</returns>
      Contact GetManagerContact(long organisationId, long projectId);

        /// <summary>
        /// Get a project by name.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectName">The name of the project to find.</param>
        /// <returns>Project.</returns>
        Project GetByName(long organisationId, string projectName);

        /// <summary>
        /// Whether a project has a draft credit.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <param name="projectId">The id of the project.</param>
        /// <returns>bool</returns>
        bool HasDraftCredit(long organisationId, long projectId);

        /// <summary>
        /// Gets a list of projects by date range end by the manager ID if provided
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="managerId"></param>
        /// <returns></returns>
        IList<Project> GetProjectStatusChangesByDate(long organisationId, DateTime dateFrom, DateTime dateTo, long? managerId);

        /// <summary>
        /// Get projects with proepr paging
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="numberingId"></param>
        /// <param name="criteria"></param>
        /// <returns></returns>
        IPagingList<Project> GetProjectsByNumberings(long organisationId, long numberingId, PagingCriteria criteria);

        /// <summary>
        /// Gets a project by id with no explicit includes.
        /// </summary>
        /// <param name="organisationId">The id of the organisation</param>
        /// <param name="projectId">The id of the project</param>
        /// <returns></returns>
        Project GetByIdNoIncludes(long organisationId, long projectId);
        
        /// <summary>
        /// Returns projects of the organisation as an IQueryable, so filtering and paging added by
        /// the caller run when the query is enumerated.
        /// </summary>
        IQueryable<Project> AllQueryable(long organisationId);

        /// <summary>
        /// Returns project headers used when building forecasts for the organisation.
        /// </summary>
        IEnumerable<ProjectHeader> GetForForecasts(long organisationId);
        /// <summary>
        /// Returns project headers whose resourcing should be recalculated, limited by fromDate.
        /// </summary>
        IEnumerable<ProjectHeader> GetForResourceRecalculation(long organisationId, DateTime fromDate);

        /// <summary>
        /// Returns project headers for resourcing recalculation with no date limit, unlike
        /// GetForResourceRecalculation.
        /// </summary>
        IEnumerable<ProjectHeader> GetForResourceRecalculationNoDates(long organisationId);
        /// <summary>
        /// Gets project header with Monthly report data
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        ProjectForecastHeader GetForecastProjectHeader(long organisationId, long projectId);

        /// <summary>
        /// Returns the forecast header of one project together with its monthly forecast for
        /// currentMonth.
        /// </summary>
        ProjectForecastHeader GetForecastProjectHeaderWithMonthlyForecast(long organisationId, long projectId, DateTime currentMonth);
        /// <summary>
        /// Returns a Paginated lIist of Projects for forecast
        /// </summary>
        IList<ProjectForecastHeader> GetPagedForecastProjectsWithMonthlyForecast(ProjectCriteria criteria, long organisationId, DateTime firstDate, DateTime lastDate, DateTime currentMonth);
        /// <summary>
        /// Get list of forecast projects by staff resource
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="firstDate"></param>
        /// <param name="lastDate"></param>
        /// <param name="staffId"></param>
        /// <returns></returns>
        IList<ProjectForecastHeader> GetForecastProjectsByStaffResource(long organisationId, DateTime firstDate, DateTime lastDate, long staffId);
        /// <summary>
        /// Get the list of Forecast projects, based on the list of project ids.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="ids">list of project ids.</param>
        /// <param name="staffId">The optional staff id.</param>
        /// <returns></returns>
        IList<ProjectForecastHeader> GetForecastProjectsByIdsWithWeeklyHours(long organisationId, List<long> ids, long staffId);
        /// <summary>
        /// Returns all projects excluding proposals
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        IList<Project> AllNonProposalIncludingStages(long organisationId);

        /// <summary>
        /// Toggles the provied organisation's non-proposal projects to be in auto-budget mode.
        /// </summary>
        /// <param name="organisationId"></param>
        void UpdateAutoBudgetFlagForNonProposalProjects(long organisationId);
        /// <summary>
        /// Check if a given project is in Auto budget mode.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        bool IsProjectInAutoBudgetMode(long organisationId, long projectId);
        /// <summary>
        /// Gets a list of  Forecast projects, based on the staff id and within date range.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="staffId">The staff id.</param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        IList<ProjectForecastHeader> GetForecastInternalProjectByStaffWithWeeklyHours(long organisationId, long staffId, DateTime startDate, DateTime endDate);
        /// <summary>
        /// Gets list of projects with null values for ProjectManagers
        /// </summary>
        /// <returns>List of projects</returns>
        IList<Project> GetNewProjetsWithoutProjectManager();

        /// <summary>
        /// Gets list of projects with a zero exchange rate
        /// </summary>
        /// <returns>List of projects</returns>
        IList<Project> GetNewProjetsWithZeroExchangeRate();

        /// <summary>
        /// Gets count of projects with StartDate or EndDate time not equal to 00:00:00:000
        /// </summary>
        /// <returns>Count of projects</returns>
        int GetNewProjectsWithDatesWithTimeComponents();

        /// <summary>
        /// Returns a project given its id with no includes
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        Project GetByIdNoIncludesCache(long organisationId, long projectId);
        /// <summary>
        /// Returns the organisation's template projects as an IQueryable, so the query runs only
        /// when the caller enumerates it.
        /// </summary>
        IQueryable<Project> GetTemplateProjects(long organisationId);

        /// <summary>
        /// Returns a Paginated list of Project Templates.
        /// </summary>
        /// <param name="criteria">The filter to use.</param>
        /// <param name="organisationId"></param>
        /// <returns>IPagingList of ProjectHeader</returns>
        IPagingList<Project> GetPagedTemplateProjects(ProjectCriteria criteria, long organisationId);

        /// <summary>
        /// Determine if a company has project templates.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        bool HasTemplateProjects(long organisationId);

        /// <summary>
        /// Onboards a company with the 3 standard proposal templates.
        /// </summary>
        /// <param name="organisationId"></param>
        void OnBoardProjectTemplates(long organisationId);

        /// <summary>
        /// Gets a project template by name.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="templateName"></param>
        /// <returns></returns>
        Project GetTemplateByName(long organisationId, string templateName);

        /// <summary>
        /// Sets a project template to the default for an organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectTemplateId"></param>
        void SetProjectTemplateDefault(long organisationId, long projectTemplateId);


        /// <summary>
        /// Get a paged list of office projects only
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        IPagingList<Project> GetPagedOfficeProjects(ProjectCriteria criteria, long organisationId);

        /// <summary>
        /// Get a project in a way that supports migrating it: It has the bare minimum includes when
        /// deep cloning the project , and a number of other valid inclues.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="projectId"></param>
        /// <returns></returns>
        Project GetByIdForMigration(long organisationId, long projectId);

        /// <summary>
        /// Search for projects for a user based on search criteria (Optional)
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="search"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        IPagingList<ProjectDetail> GetSiteSearchUserProjects(string userName, string search, long page, long pageSize);

        /// <summary>
        /// Return a paged list of all projects for a user
        /// </summary>
        /// <param name="criteria"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        IPagingList<ProjectDetail> GetPagedUserProjects(UserProjectsCriteria criteria, string userName);

        /// <summary>
        /// Return a paged list of all projects for a user with the provided id list.
        /// </summary>
        IPagingList<ProjectDetail> GetPagedUserProjectsByIds(UserProjectsCriteria criteria, IList<long> projectIds);

        /// <summary>
        /// Gets the total active
        /// </summary>
        /// <returns></returns>
        long GetActiveTotal(long organisationId, long contactId = 0);

        /// <summary>
        /// Gets the total active internal projects for an organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        long GetActiveInternal(long organisationId);

        /// <summary>
        /// Gets the total active external projects for an organisation.
        /// </summary>
        /// <param name="organisationId"></param>
        /// <returns></returns>
        long GetActiveExternal(long organisationId);

        /// <summary>
        /// Returns the ids of the projects linked to the given user name. There is no organisation
        /// filter, so the list can span organisations.
        /// </summary>
        IList<long> GetUserProjectIdList(string userName);

        /// <summary>
        /// Returns the organisation's projects as list items.
        /// </summary>
        IList<Infrastructure.Models.ListItem> GetItems(long organisationId);

        /// <summary>
        /// Marks the project with the given id as the last viewed one. Only the id is passed, with
        /// no organisation.
        /// </summary>
        void UpdateAsLastViewed(long id);

        /// <summary>
        /// Returns a new, unsaved project filled with the organisation's defaults for the given
        /// staff member (status, type, currency, numbering, office, manager).
        /// </summary>
        Project Defaults(long organisationId, long userId);

        /// <summary>
        /// Returns the active projects that take new transactions, grouped as a project picker
        /// lists them; office projects only with includeOffice.
        /// </summary>
        List<UserOrganisationProject> FindProjectsForNewTransactions(long organisationId, bool includeOffice);
    }
}
