namespace Bralario.Models
{
    /// <summary>
    /// One column that a report expression names in square brackets: the join path to its table,
    /// the column as "Table.Column", and the bracketed text it came from.
    /// </summary>
    public class ExpressionColumn
    {
        public string Path { get; set; }
        public string Column { get; set; }
        public string As { get; set; }
    }
}
