/*
 * Declares onboarding and read access to the Industry list. No member takes an organisationId, so
 * the list is not scoped per organisation.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Abstract
{
    public interface IIndustriesRepository
    {
        void Onboard();
        Industry FindDefault();
        List<Industry> GetAll();
        IPagingList<Industry> GetPaged(FilterCriteria criteria);
        Industry GetById(long id);
        /// <summary>
        /// activeOnly defaults to true when omitted.
        /// </summary>
        IList<ListItem> GetItems(bool activeOnly = true);
    }
}
