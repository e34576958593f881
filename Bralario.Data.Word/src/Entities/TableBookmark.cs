namespace Bralario.Data.Word.Entities
{
    /// <summary>
    /// A table placed in a template: the bookmark name that marks it, the data source that fills
    /// it and its number of columns.
    /// </summary>
    public class TableBookmark
    {
        public string TableName { get; set; }
        public string Source { get; set; }
        public int Columns { get; set; }
    }
}
