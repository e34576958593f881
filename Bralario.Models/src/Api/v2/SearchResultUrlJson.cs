/*
 * Holds a display name and link for a search result; the parameterless constructor sets both to
 * empty strings rather than null.
 */
namespace Bralario.Models.Api.v2
{
    public class SearchResultUrlJson
    {
        public SearchResultUrlJson()
        {
            this.Name = string.Empty;
            this.Url = string.Empty;
        }

        public SearchResultUrlJson(string name, string url)
        {
            this.Name = name;
            this.Url = url;
        }

        public string Name { get; set; }

        public string Url { get; set; }
    }
}
