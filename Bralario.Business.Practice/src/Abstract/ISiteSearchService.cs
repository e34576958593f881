/*
 * Declares site search in two steps. The GetXIds methods take several organisation ids and search
 * text and return a Dictionary<long, List<long>>. The GetXSearchResults methods take one
 * organisationId and a list of ids and return one page of typed results.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Search;
using DocumentSearchResult = Bralario.Models.Search.DocumentSearchResult;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISiteSearchService
    {
        /// <summary>
        /// pageSize and page select one slice of the given ids, so callers page through a fixed id
        /// list.
        /// </summary>
        List<ProjectSearchResult> GetProjectSearchResults(long organisationId, List<long> projectIds, int pageSize, int page);
        List<ContactSearchResult> GetContactSearchResults(long organisationId, List<long> contactIds, int pageSize, int page);
        List<DocumentSearchResult> GetDocumentSearchResults(long organisationId, List<long> documentIds, int pageSize, int page);
        List<Invoice> GetInvoiceSearchResults(long organisationId, List<long> invoiceIds, int pageSize, int page);

        /// <summary>
        /// Takes a list of organisation ids, unlike the result methods above, which take a single
        /// organisationId.
        /// </summary>
        Dictionary<long, List<long>> GetContactIds(List<long> organisationIds, string searchText);

        Dictionary<long, List<long>> GetProjectIds(List<long> organisationIds, string searchText);

        Dictionary<long, List<long>> GetDocumentIds(List<long> organisationIds, string searchText);

        Dictionary<long, List<long>> GetInvoiceIds(List<long> organisationIds, string searchText);

        /// <summary>
        /// Searches by userName and login emails instead of organisation ids; metaItems is optional
        /// and defaults to null.
        /// </summary>
        SiteSearchResult GetAll(string userName, IList<string> loginEmails, SearchType type, string search, IList<SearchMeta> metaItems = null);
    }
}
