/*
 * Declares organisation-scoped CRUD and listing for communication categories, with a paged listing
 * driven by FilterCriteria and an unpaged one by CommunicationsCriteria.
 */
using System.Collections.Generic;

using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ICommunicationCategoryService
    {
        IPagingList<CommunicationCategory> GetPaged(long organisationId, FilterCriteria criteria);

        CommunicationCategory Get(long organisationId, long id);

        /// <summary>
        /// Unlike Get, GetPaged, GetAll and Delete, Update and Create take no organisation id
        /// parameter.
        /// </summary>
        CommunicationCategory Update(CommunicationCategory category);

        CommunicationCategory Create(CommunicationCategory category);

        ICollection<CommunicationCategory> GetAll(long organisationId, CommunicationsCriteria criteria);

        void Delete(long organisationId, long id);
    }
}
