/*
 * Declares organisation-scoped CRUD for contact statuses, with both a paged FilterCriteria listing
 * and a full unpaged list.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface IContactStatusService
    {
        IPagingList<ContactStatus> GetPaged(long organisationId, FilterCriteria criteria);

        IList<ContactStatus> GetAll(long organisationId);

        ContactStatus Get(long organisationId, long id);

        /// <summary>
        /// Create and Update take and return only the entity, with no organisation id argument.
        /// </summary>
        ContactStatus Create(ContactStatus contactStatus);

        ContactStatus Update(ContactStatus contactStatus);

        void Delete(long organisationId, long id);
    }
}
