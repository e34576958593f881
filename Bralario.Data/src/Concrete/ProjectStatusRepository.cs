/*
 * Stores and queries project statuses for one organisation at a time through the shared practice
 * context. Onboard seeds a fixed catalogue of statuses grouped by status type and passes each
 * through Create, so the same organisation and success-factor rules apply to seeded and user-made
 * records. Every read filters by organisation and orders by status type, then default entries
 * first, then name. Create, Update and Delete only change what the context tracks, and none of
 * them calls a save, so persisting the changes is left to whoever owns the context. Only Marketing
 * statuses keep their own success factor; every other type is forced to 1 on create and update.
 */
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using System.Collections.Generic;
using System;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Concrete
{
	/// <summary>
	/// Works on the context's ProjectStatus set, plus the Projects and Stages sets when checking
	/// whether a status is in use.
	/// </summary>
	public class ProjectStatusRepository : IProjectStatusRepository
	{
		#region Private Members

		/// <summary>
		/// The context is shared and never disposed here, so its lifetime belongs to the caller
		/// that passes it in.
		/// </summary>
		private readonly IPracticeDbContext _context;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor. Initiate the context to work with.
		/// </summary>
		/// <param name="context">An object describing a context of an Entity Framework's Code First approach.</param>
		public ProjectStatusRepository(IPracticeDbContext context)
		{
			// No null check is made; a null context fails only on the first query.
			_context = context;
		}

		#endregion

		#region Methods
		/// <summary>
		/// Seeds the starting statuses for a new organisation; the industryId argument is not read
		/// by this method.
		/// </summary>
		public void Onboard(long organisationId, long industryId, bool defaultOnly)
		{
            // Step 1 and step 2 traces bracket the seeding, so a missing step 2 in the trace log
            // points to a failure inside the loop.
            TraceLogger.LogTrace("OnBoarding - ProjectStatusRepository.Onboard - step 1");
            // Each status type gets exactly one entry with IsDefault set to true; GetDefault
            // relies on the Marketing one, and Update protects all of them from renames.
            var projectStatusList = new List<ProjectStatus>
            {
                new ProjectStatus
                {
                    // The decimal cast comes before the division, so the value is 0.3; plain
                    // integer 3 / 10 would give 0. Prospect uses 5 / 100, which is 0.05.
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.Proposal,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = ((decimal)3) / 10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.EOI,
                    IsActive = true,
                    SuccessFactor = ((decimal)1) /10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.Tender,
                    IsActive = true,
                    SuccessFactor = ((decimal)2) /10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.ShortListed,
                    IsActive = true,
                    SuccessFactor = ((decimal)4) /10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.Prospect,
                    IsActive = true,
                    SuccessFactor = ((decimal)5) / 100
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.Submitted,
                    IsActive = true,
                    SuccessFactor = ((decimal)3) / 10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Marketing,
                    Name = Strings.ContractNegotiation,
                    IsActive = true,
                    SuccessFactor = ((decimal)8) / 10
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.Active,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.AtCouncil,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.Construction,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.Design,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.Documentation,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Active,
                    Name = Strings.Defects,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Billable,
                    Name = Strings.PendingInvoice,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Billable,
                    Name = Strings.BudgetReached,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Billable,
                    Name = Strings.Finished,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Hold,
                    Name = Strings.Hold,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Hold,
                    Name = Strings.CreditHold,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Hold,
                    Name = Strings.ClientDispute,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Hold,
                    Name = Strings.ClientLiquidation,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Lost,
                    Name = Strings.Unsuccessful,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Lost,
                    Name = Strings.BidWithdrawn,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Lost,
                    Name = Strings.NotProceeding,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.Lost,
                    Name = Strings.BidUnsuccessful,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.FinishedAndAncient,
                    Name = Strings.Complete,
                    IsActive = true,
                    IsDefault = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.FinishedAndAncient,
                    Name = Strings.JobCancelled,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                },
                new ProjectStatus
                {
                    StatusTypeId = (long)ProjectStatusType.FinishedAndAncient,
                    Name = Strings.JobIncomplete,
                    IsActive = true,
                    SuccessFactor = (decimal)1
                }
            };

            // With defaultOnly true, the 27 entries shrink to the six defaults: Proposal, Active,
            // Pending Invoice, Hold, Unsuccessful and Complete.
            if (defaultOnly)
            {
                // ToList is needed because the variable is a List and the loop below must work on
                // a fixed collection.
                projectStatusList = projectStatusList.Where(s => s.IsDefault).ToList();
            }

            foreach (var projectStatus in projectStatusList)
            {
                // Create sets the organisation again, so this assignment only keeps the entity
                // consistent before the call.
                projectStatus.OrganisationId = organisationId;
                // Create also forces IsActive true and resets non-Marketing success factors to 1,
                // so the factors written above for those types are overwritten with the same
                // value.
                Create(organisationId, projectStatus);
            }
            TraceLogger.LogTrace("OnBoarding - ProjectStatusRepository.Onboard - step 2");
        }
		/// <summary>
		/// Get the list of all objects from data source.
		/// </summary>
		/// <returns>The list of objects.</returns>
		public IList<ProjectStatus> GetAll(ProjectStatusCriteria criteria)
		{
			// Filters by the organisation in the criteria, unlike GetPaged, which takes the
			// organisation as its own argument.
			var result = _context.ProjectStatus
				.Where(i => i.OrganisationId == criteria.OrganisationId)
				.AsQueryable()
				.OrderBy(x => x.StatusTypeId)
				.ThenByDescending(x => x.IsDefault)
				.ThenBy(x => x.Name).AsQueryable();

			// A null ActiveId counts as Active, so with no filter given only active statuses are
			// returned. InActive returns only inactive ones, and any other value applies no
			// activity filter.
			if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
				result = result.Where(x => x.IsActive == true);
			else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
				result = result.Where(x => x.IsActive == false);

			// Comparing against a nullable long matches only that status type when a value is
			// given.
			if (criteria.StatusTypeId != null)
				result = result.Where(x => x.StatusTypeId == criteria.StatusTypeId);

			// Both sides are lowercased, so "tend" matches "Tender"; whitespace-only search text
			// is ignored.
			if (!string.IsNullOrWhiteSpace(criteria.Search))
				result = result.Where(x => x.Name.ToLower().Contains(criteria.Search.ToLower()));

			// The query runs against the data source only here.
			return result.ToList();
        }

		/// <summary>
		/// Get single object from data source by it's Id.
		/// </summary>
		/// <param name="id">The ID of an object.</param>
		/// <returns>Single object from data source or null if none found.</returns>
		public ProjectStatus GetById(long organisationId, long id)
		{
			// Both the organisation and the id must match, so an id from another organisation
			// returns null.
			return this._context.ProjectStatus.Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
		}

		/// <summary>
		/// Adds an object to the source of the data
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>		
		/// <param name="projectStatus">
		///		The object to be created
		///	</param>
		/// <returns>The same object as a proof of successful creation</returns>
		public ProjectStatus Create(long organisationId, ProjectStatus projectStatus)
		{
			// The organisation argument always wins over any value already on the entity.
			projectStatus.OrganisationId = organisationId;
			// New statuses always start active, whatever the caller set.
			projectStatus.IsActive = true;

			// Example: a Marketing status with 0.4 keeps 0.4, but a Hold status passed with 0.5 is
			// stored as 1.
			projectStatus.SuccessFactor = projectStatus.StatusTypeId == (long)ProjectStatusType.Marketing ? projectStatus.SuccessFactor : 1;

			// Returns what the set's Add returns; nothing is written until the context saves.
			return _context.ProjectStatus.Add(projectStatus);
		}
		/// <summary>
		/// Adds an object to the source of the data
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>		
		/// <param name="onCreating">
		///		Creating event
		///	</param>
		/// <returns>The new object</returns>
		public ProjectStatus Create(long organisationId, Action<ProjectStatus> onCreating)
		{
			// Starts from defaults: active, not default, and a status type taken from
			// WellKnownConstants rather than ProjectStatusType.
			var projectStatus = new ProjectStatus { OrganisationId = organisationId, IsActive = true, StatusTypeId = (long)WellKnownConstants.StatusType.InProgress, IsDefault = false };

			// The callback runs before Add, so it may overwrite any of these defaults, including
			// the organisation; unlike the other Create, no success-factor rule is applied here.
			onCreating(projectStatus);

			// The entity is tracked only after the callback has finished filling it in.
			return _context.ProjectStatus.Add(projectStatus);
		}

		/// <summary>
		/// Updates an object in the source of the data.
		/// </summary>
		/// <param name="projectStatus">The object contains data to be updated</param>
		/// <returns>The object with new data</returns>
		public ProjectStatus Update(ProjectStatus projectStatus)
		{
			// Matches on Id alone, and SingleOrDefault throws if more than one row has that Id.
			var existing = _context.ProjectStatus.SingleOrDefault(x => x.Id == projectStatus.Id);

			// A missing record is reported as KeyNotFoundException with the localised not-found
			// message.
			if (existing == null)
				throw new KeyNotFoundException(Strings.RecordNotFound);

			//if it's Default then update only Color
			if (existing.IsDefault)
			{
				// Default statuses may change only their colour, so their name and active flag
				// stay fixed.
				existing.Color = projectStatus.Color;
			}
			else
			{
				// Only name, active flag and colour are copied; StatusTypeId and IsDefault on the
				// existing record are never changed here.
				existing.Name = projectStatus.Name;
				existing.IsActive = projectStatus.IsActive;
				existing.Color = projectStatus.Color;
			}

			// Uses the incoming StatusTypeId, not the stored one. Example: incoming type Marketing
			// with 0.2 stores 0.2; any other incoming type stores 1, even on a default status.
			existing.SuccessFactor = projectStatus.StatusTypeId == (long)ProjectStatusType.Marketing ? projectStatus.SuccessFactor : 1;
			// Returns the tracked entity, so the changes persist when the context saves.
			return existing;
		}

		/// <summary>
		/// Deletes an object by it's Id from the storage.
		/// </summary>
		/// <param name="id">The ID of an object.</param>
		public void Delete(long organisationId, long id)
		{
			// Both the organisation and the id must match before anything is removed.
			var result = _context.ProjectStatus.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

			// An id that is not found is silently ignored, and IsUsed is not checked here, so
			// callers check usage before deleting.
			if (result != null)
				_context.ProjectStatus.Remove(result);
		}
			
		/// <summary>
		/// Get the list of associated objects from data source.
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>
		/// <param name="forNew">
		///		For new project
		///	</param>
		/// <returns>
		///		The list of objects
		///	</returns>
		public IList<ProjectStatus> GetAll(long organisationId, bool forNew)
		{
			// Filters by the organisation given, across all status types and both active states.
			var result = _context.ProjectStatus.Where(i => i.OrganisationId == organisationId);

			// For new projects, only active statuses of the Active or Marketing type are offered.
			if (forNew)
				result = result.Where(x => (x.StatusTypeId == (long)ProjectStatusType.Active || x.StatusTypeId == (long)ProjectStatusType.Marketing) && x.IsActive == true);

			// Same ordering as the other lists: type, then defaults first, then name.
			result = result
				.OrderBy(x => x.StatusTypeId)
				.ThenByDescending(x => x.IsDefault)
				.ThenBy(x => x.Name).AsQueryable();

			// The query runs here and the list is returned.
			return result.ToList();
		}

		/// <summary>
		/// Determines whether the record is unique
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>
		/// <param name="id">
		///		The ID of an object.
		///	</param>
		/// <param name="statusTypeId">
		///		Type of project status that project has
		///	</param>
		/// <param name="name">
		///		Project status name
		///	</param>
		/// <returns></returns>
		public bool IsUnique(long organisationId, long id, long statusTypeId, string name)
		{
			// Excluding the record's own id lets an edit keep its current name; the same name
			// under a different status type still counts as unique.
			return _context.ProjectStatus.Where(r => r.OrganisationId == organisationId && r.Id != id && r.Name == name && r.StatusTypeId == statusTypeId).FirstOrDefault() == null;
		}

		/// <summary>
		/// Determines whether the status is used
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>
		/// <param name="id">
		///		The ID of an object.
		///	</param>
		/// <returns></returns>
		public bool IsUsed(long organisationId, long id)
		{
			// Counts projects that use this status within the organisation.
			var totalProjects = _context.Projects.Where(p => p.OrganisationId == organisationId && p.StatusId == id).Count();
			// Stages are checked too, because they also reference a status through StatusId.
			var totalPhases = _context.Stages.Where(s => s.StatusId == id && s.OrganisationId == organisationId).Count();

			// True if even one project or stage uses the status.
			return totalProjects > 0 || totalPhases > 0;
		}

		/// <summary>
		///  To get the filtered list of project status objects from data source
		/// </summary>
		/// <param name="organisationId">
		///		Organisation Identity
		///	</param>
		/// <param name="nonBilled">
		///		Non-Billed
		///	</param>
		/// <returns></returns>
		public IList<ProjectStatus> GetByBillingType(long organisationId, bool nonBilled)
		{
			// Only active statuses of the organisation are listed, sorted like the other lists.
			var result = _context.ProjectStatus
				.Where(i => i.OrganisationId == organisationId && i.IsActive)
				.AsQueryable()
				.OrderBy(x => x.StatusTypeId)
				.ThenByDescending(x => x.IsDefault)
				.ThenBy(x => x.Name).AsQueryable();

			// With nonBilled true, Billable statuses are left out; with false, all active types
			// are returned.
			if (nonBilled)
				result = result.Where(x => x.StatusTypeId != (long)ProjectStatusType.Billable);

			return result.ToList();
        }

        /// <summary>
		/// Get the Paginated list of objects from data source.
		/// </summary>
		/// <param name="criteria">The criteria filter</param>
		public IPagingList<ProjectStatus> GetPaged(long organisationId, ProjectStatusCriteria criteria)
        {
            // Same filters as GetAll(criteria), but the organisation comes from the argument and
            // any organisation in the criteria is ignored.
            var result = _context.ProjectStatus
                .Where(i => i.OrganisationId == organisationId)
                .AsQueryable()
                .OrderBy(x => x.StatusTypeId)
                .ThenByDescending(x => x.IsDefault)
                .ThenBy(x => x.Name).AsQueryable();

            // Null ActiveId again means active only, InActive means inactive only, and any other
            // value applies no filter.
            if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.Active)
                result = result.Where(x => x.IsActive == true);
            else if (criteria.ActiveId.GetValueOrDefault((int)ActiveFilter.Active) == (int)ActiveFilter.InActive)
                result = result.Where(x => x.IsActive == false);

            if (criteria.StatusTypeId != null)
                result = result.Where(x => x.StatusTypeId == criteria.StatusTypeId);

            // Lowercased contains search, so matching does not depend on letter case.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
                result = result.Where(x => x.Name.ToLower().Contains(criteria.Search.ToLower()));

            // Paging comes from the criteria, and the ordering set above decides which rows fall
            // on each page.
            return result.ToPagingList(criteria, true);
        }

		/// <summary>
		/// Finds the Marketing status flagged as default, which onboarding seeds as Proposal.
		/// </summary>
		public ProjectStatus GetDefault(long organisationId)
		{
			// Returns null when the organisation has no default Marketing status, for example if
			// onboarding has not run.
			return _context.ProjectStatus
				.Where(c => c.OrganisationId == organisationId && c.StatusTypeId == (long)ProjectStatusType.Marketing && c.IsDefault)
				.FirstOrDefault();
		}

        #endregion

    }
}
