/*
 * Declares the management of work breakdown templates per organisation: paging, full listing,
 * lookup, create, update, deletion of a template or of one of its parts, and onboarding.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
	public interface IWorkbreakdownTemplateRepository
	{
		IPagingList<WorkbreakdownTemplate> GetPaged(long organisationId, FilterCriteria criteria);
		IList<WorkbreakdownTemplate> GetAll(long OrganisationId);
		WorkbreakdownTemplate GetById(long OrganisationId, long id);
		/// <summary>
		/// Create takes only the template, while Update also takes organisationId.
		/// </summary>
		WorkbreakdownTemplate Create(WorkbreakdownTemplate template);
		WorkbreakdownTemplate Update(long organisationId, WorkbreakdownTemplate template);
		void DeleteTemplate(long organisationId, long id);
		/// <summary>
		/// Each part of a template has its own delete member, all taking organisationId and the
		/// part id.
		/// </summary>
		void DeleteStage(long organisationId, long id);
		void DeleteTask(long organisationId, long id);
		void DeletePhase(long organisationId, long id);
		void DeleteMilestone(long organisationId, long id);
		void OnBoard(long organisationId);
	}
}
