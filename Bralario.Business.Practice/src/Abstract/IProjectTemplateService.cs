/*
 * Declares the project template contract: listing and fetching templates, applying one template
 * project onto a destination project, and organisation-wide numbering and migration runs.
 * GetProjectTemplate takes a string id, while the other members use long ids.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProjectTemplateService
	{
		IList<ProjectTemplate> GetProjectTemplates(long organisationId, FilterCriteria criteria);
		ProjectTemplate GetProjectTemplate(string id);

		void ApplyTemplate(long organisationId, long templateProjectId, long destinationProjectId);

		void FixNumberingForTemplateProject(long organisationId);

		void MigrateWBTemplateToProjectTemplate(long organisationId);

		IList<Project> Get(long organisationId);
		Infrastructure.Abstract.IPagingList<Project> GetPaged(long organisationId, ProjectCriteria criteria);


	}
}
