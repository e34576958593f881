namespace Bralario.Models
{
    /// <summary>
    /// One column of a report table.
    /// </summary>
    public class ReportTableColumn
    {
        public string Name { get; set; }
        public string Header { get; set; }
        public string Format { get; set; }
        public string FilterType { get; set; }
        public string Alignment { get; set; }
        public string Totals { get; set; }
        public string Expression { get; set; }
    }
}
