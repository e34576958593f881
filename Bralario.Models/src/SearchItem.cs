namespace Bralario.Models
{
    /// <summary>
    /// One hit of a site search: the group it belongs to, the text shown for it, and the record.
    /// </summary>
    public class SearchItem
    {
        public SearchItem(string template, string text, object item)
        {
            Template = template;
            Text = text;
            Item = item;
        }

        public string Template { get; set; }
        public string Text { get; set; }
        public object Item { get; set; }
    }
}
