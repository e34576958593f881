/*
 * Admin site search contract: a search type and text, plus optional meta filters, yield one
 * result.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IAdminSiteSearchService
    {
        SiteSearchResult GetAll(SearchType type, string search, IList<SearchMeta> metaItems = null);
    }
}
