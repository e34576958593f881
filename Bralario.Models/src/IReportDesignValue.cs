namespace Bralario.Models
{
    /// <summary>
    /// A column or a grouping of a report design: the table and column it reads, how its value is
    /// formatted and filtered, and the key that tells repeated uses of one column apart.
    /// </summary>
    public interface IReportDesignValue
    {
        string Column { get; }
        string Table { get; }
        string Format { get; }
        string FilterType { get; }
        string GetUniqueColumn();
    }
}
