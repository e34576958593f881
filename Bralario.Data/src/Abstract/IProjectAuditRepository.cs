/*
 * Project audit entries, scoped by organisation and project. AddForMigration also takes an
 * explicit date and returns the entry. All lists a project's entries.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IProjectAuditRepository 
	{
		void Add(long organisationId, long projectId, string userName, string userFullname, string text);
		ProjectAudit AddForMigration(long organisationId, long projectId, string userName, string userFullname, string text, DateTime date);
		IList<ProjectAudit> All(long organisationId, long projectId);
	}
}
