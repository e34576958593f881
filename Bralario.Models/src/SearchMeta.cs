namespace Bralario.Models
{
    /// <summary>
    /// Paging state of one group of site search results, handed back by the client to fetch more.
    /// Database groups page by number: NextPage is the page to fetch, and Page moves on once it has
    /// been fetched. Other sources page by a continuation Token.
    /// </summary>
    public class SearchMeta
    {
        public string Template { get; set; }
        public long Page { get; set; }
        public long PageSize { get; set; }
        public long Total { get; set; }
        public string Token { get; set; }

        public long NextPage
        {
            get { return Page + 1; }
        }

        public static SearchMeta ForDb(SearchTemplate template, long page, long total, long limit)
        {
            return new SearchMeta { Template = template.ToString(), Page = page, Total = total, PageSize = limit };
        }

        public static SearchMeta ForToken(SearchTemplate template, string token)
        {
            return new SearchMeta { Template = template.ToString(), Token = token };
        }
    }
}
