/*
 * Declares Office storage per organisation, with default-office handling.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    using Office = Bralario.Models.Office;

    public interface IOfficeRepository
    {
        IList<Office> GetOffices(long organisationId);
        /// <summary>
        /// Takes defaultOfficeId before organisationId, and GetPagedOffices also puts
        /// organisationId last.
        /// </summary>
        void SetNonDefaultOffices(long defaultOfficeId, long organisationId);
        IPagingList<Office> GetPagedOffices(FilterCriteria criteria, long organisationId);
        bool ValidateOfficeNameUnique(Office office);
        Office GetOffice(long organisationId, long id);
        Office Create(Office template);
        /// <summary>
        /// Update takes only the id and an Action callback, with no organisationId.
        /// </summary>
        Office Update(long id, System.Action<Bralario.Models.Office> onUpdate);
        Office GetDefaultOffice(long organisationId);
        bool HasNoDefaultOffice(long organisationId);
        Office OnBoardingDefaultOffice(Organisation organisation);
    }
}
