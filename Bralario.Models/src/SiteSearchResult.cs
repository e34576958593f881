using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models
{
    /// <summary>
    /// The result of a site search: the hits of every group searched, and each group's paging
    /// state for fetching more.
    /// </summary>
    public class SiteSearchResult
    {
        public SiteSearchResult()
        {
            Items = new List<SearchItem>();
            Meta = new List<SearchMeta>();
        }

        public string Query { get; set; }
        public SearchType Type { get; set; }
        public List<SearchItem> Items { get; set; }
        public List<SearchMeta> Meta { get; set; }

        /// <summary>
        /// Adds a group's hits and keeps its paging state, in place of any earlier state of the
        /// same group.
        /// </summary>
        public void AddRange(SearchMeta meta, IEnumerable<SearchItem> items)
        {
            Meta.RemoveAll(m => m.Template == meta.Template);
            Meta.Add(meta);
            Items.AddRange(items);
        }
    }
}
