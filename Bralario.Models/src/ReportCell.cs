namespace Bralario.Models
{
    /// <summary>
    /// One cell of a report row: the raw value, the text shown for it, and its layout.
    /// </summary>
    public class ReportCell
    {
        public object Value { get; set; }
        public string Display { get; set; }
        public string Alignment { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// Copies the cell; the value itself is shared.
        /// </summary>
        public ReportCell Clone()
        {
            return new ReportCell
            {
                Value = Value,
                Display = Display,
                Alignment = Alignment,
                Width = Width
            };
        }
    }
}
