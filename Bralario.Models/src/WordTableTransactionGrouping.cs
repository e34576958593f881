namespace Bralario.Models
{
    /// <summary>
    /// How transaction rows are combined in a document's transaction table: not at all, one row
    /// per rate, or one row per rate description and rate value.
    /// </summary>
    public enum WordTableTransactionGrouping
    {
        None,
        ByRate,
        RateDescriptionRateValue
    }
}
