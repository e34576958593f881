/*
 * Contract for industries: the active list, a single default industry, and a filtered, paged
 * listing.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Admin.Abstract
{
    public interface IIndustryService
    {
        IList<Industry> FindActive();
        Industry FindDefault();

        IPagingList<Industry> GetPaged(FilterCriteria criteria);
    }
}
