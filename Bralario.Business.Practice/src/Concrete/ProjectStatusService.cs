/*
 * Validates and stores an organisation's project statuses, and chooses which statuses a project's
 * stages may use. All storage goes through the ProjectStatus and Projects repositories of one
 * injected unit of work. Writes first check their input and throw ValidationException with
 * localised messages, then stage the change and call SaveChanges. Reads pass straight through,
 * except the stage pickers, which filter the organisation's statuses by the parent project's
 * status type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
	public class ProjectStatusService : IProjectStatusService
	{

		/// <summary>
		/// The unit of work shared by every method; a staged create, update or delete becomes
		/// durable only when SaveChanges is called.
		/// </summary>
		private IDatabaseUnitOfWork _db;

		public ProjectStatusService(IDatabaseUnitOfWork db)
		{
			_db = db;
		}

		public IList<ProjectStatus> GetAll(ProjectStatusCriteria criteria)
		{
			return _db.ProjectStatus.GetAll(criteria);
		}

		public IList<ProjectStatus> GetAll(
			long organisationId,
			bool forNew = false
		)
		{
			return _db.ProjectStatus.GetAll(organisationId, forNew);
		}

		public ProjectStatus Get(long organisationId, long id)
		{
			return _db.ProjectStatus.GetById(organisationId, id);
		}

		/// <summary>
		/// The checks run in this order: name, then status type, then uniqueness, so an empty name
		/// is reported even when the type is also missing. Nothing is staged when a check throws.
		/// Id 0 means a new record, created under organisationId; a non-zero Id such as 7 goes to
		/// Update, which is not given organisationId.
		/// </summary>
		public ProjectStatus CreateOrUpdate(
			long organisationId,
			ProjectStatus projectStatus
		)
		{
			if (string.IsNullOrEmpty(projectStatus.Name))
			{
				throw new ValidationException(
					string.Format(Strings.XYZIsRequired, Strings.Name)
				);
			}

			if (projectStatus.StatusTypeId == 0)
			{
				throw new ValidationException(
					string.Format(Strings.XYZIsRequired, Strings.StatusType)
				);
			}

			if (!_db.ProjectStatus.IsUnique(
					organisationId,
					projectStatus.Id,
					projectStatus.StatusTypeId,
					projectStatus.Name
				))
			{
				throw new ValidationException(
					string.Format(Strings.XYZAlreadyExists, Strings.Name)
				);
			}

			ProjectStatus newProjectStatus;
			if (projectStatus.Id == 0)
			{
				newProjectStatus = _db.ProjectStatus.Create(organisationId, projectStatus);
			}
			else
			{
				newProjectStatus = _db.ProjectStatus.Update(projectStatus);
			}

			_db.SaveChanges();

			return newProjectStatus;
		}

		/// <summary>
		/// Returns the entity as it was read before deletion. A missing record raises a plain
		/// Exception, and a status still in use raises ValidationException naming it; in both cases
		/// nothing is deleted.
		/// </summary>
		public ProjectStatus Delete(long organisationId, long id)
		{
			ProjectStatus projectStatus = _db.ProjectStatus.GetById(organisationId, id);

			if (projectStatus == null)
			{
				throw new Exception(Strings.RecordNotFound);
			}

			if (_db.ProjectStatus.IsUsed(organisationId, projectStatus.Id))
			{
				throw new ValidationException(
					string.Format(
						Strings.XYZCannotBeDeletedAsItHasBeenUsed,
						projectStatus.Name
					)
				);
			}

			_db.ProjectStatus.Delete(organisationId, projectStatus.Id);
			_db.SaveChanges();
			return projectStatus;
		}

		/// <summary>
		/// Built in code on each call, so the names follow the current localisation of Strings. The
		/// ids are StatusTypeId values, such as 10 for Proposal and 20 for Active, which the stage
		/// pickers below test.
		/// </summary>
		public IList<ProjectStatusType> GetStatusTypesFilters()
		{
			return new List<ProjectStatusType>() {
			new ProjectStatusType(){ Id = 10, Name = Strings.Proposal },
			new ProjectStatusType(){ Id = 15, Name = Strings.ProposalAndActive },
			new ProjectStatusType(){ Id = 20, Name = Strings.Active },
			new ProjectStatusType(){ Id = 30, Name = Strings.PendingInvoice },
			new ProjectStatusType(){ Id = 40, Name = Strings.OnHold },
			new ProjectStatusType(){ Id = 50, Name = Strings.Unsuccessful },
			new ProjectStatusType(){ Id = 55, Name = Strings.UnsuccessfulAndComplete },
			new ProjectStatusType(){ Id = 60, Name = Strings.Complete }
		};
		}

		public IPagingList<ProjectStatus> GetPaged(
			long organisationId,
			ProjectStatusCriteria criteria
		)
		{
			return _db.ProjectStatus.GetPaged(organisationId, criteria);
		}

		public IList<ProjectStatus> GetByBillingType(
			long organisationId,
			bool nonBilled
		)
		{
			return _db.ProjectStatus.GetByBillingType(organisationId, nonBilled);
		}

		/// <summary>
		/// A project whose status type is 10 (Proposal) may only offer type-10 statuses to its
		/// stages. Any other project gets every status from GetAll(organisationId, false).
		/// </summary>
		public IList<ProjectStatus> GetAvailableForStages(
			long organisationId,
			long projectId
		)
		{
			IList<ProjectStatus> result = _db.ProjectStatus.GetAll(
				organisationId,
				false
			);

			Project project = _db.Projects.GetById(
				organisationId,
				projectId,
				false,
				false,
				false
			);

			if (project.Status.StatusTypeId == 10)
			{
				return result.Where(x => x.StatusTypeId == 10).ToList();
			}

			return result;
		}

		public IList<ProjectStatus> GetAvailableForNewStages(
			long organisationId,
			long projectId
		)
		{
			IList<ProjectStatus> result = _db.ProjectStatus.GetAll(
				organisationId,
				false
			);
			// New stages are first limited to types 10 and 20, then the project rule applies: a
			// type-10 project yields only type 10, and any other project yields both.
			result = result.Where(
				x => x.StatusTypeId == 10 || x.StatusTypeId == 20
			).ToList();

			Project project = _db.Projects.GetById(
				organisationId,
				projectId,
				false,
				false,
				false
			);

			if (project.Status.StatusTypeId == 10)
			{
				return result.Where(x => x.StatusTypeId == 10).ToList();
			}

			return result;
		}

		public ProjectStatus GetDefault(long organisationId)
		{
			return _db.ProjectStatus.GetDefault(organisationId);
		}
	}
}
