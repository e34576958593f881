/*
 * Paging criteria for a feed, adding organisation, project and contact ids, search text, an item
 * type and two boolean switches.
 */
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    public class FeedPagingCriteria : PagingCriteria
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public long ContactId { get; set; }

        public string SearchText { get; set; }

        public string ItemType { get; set; }

        public bool CreatedByCurrentUser { get; set; }

        public bool AllDocumentTypes { get; set; }
    }
}
