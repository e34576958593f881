/*
 * Declares project type storage per organisation: full and paged listing, lookup and delete by
 * organisation and id, Create and Update that take only the entity, and RestoreDefault for a whole
 * organisation.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IProjectTypesService
	{
		IList<ProjectType> GetAll(long organisationId);
		IPagingList<ProjectType> GetPaged(long organisationId, FilterCriteria criteria);
		ProjectType GetById(long organisationId, long id);
		void Create(ProjectType projectType);
		void Update(ProjectType projectType);
		void Delete(long organisationId, long id);
        void RestoreDefault(long organisationId);
    }
}
