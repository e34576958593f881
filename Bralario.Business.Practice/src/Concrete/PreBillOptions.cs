namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// How work in progress is picked for a pre-bill (AssignWipCriteria.SelectWipOption): every
    /// open entry of the stage, the entries within a date range, or (any other value) the entries
    /// the user ticked.
    /// </summary>
    public enum WipAssignmentOption
    {
        All = 1,
        DateRange = 2
    }

    /// <summary>
    /// How the difference between the pre-bill and the work in progress it takes is spread
    /// (AssignWipCriteria.MarkupOption).
    /// </summary>
    public enum MarkupOption
    {
        DoNotApply = 1,
        RevenueAllocation = 2,
        CostAllocation = 3
    }
}
