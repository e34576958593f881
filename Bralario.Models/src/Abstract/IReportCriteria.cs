namespace Bralario.Models.Abstract
{
    /// <summary>
    /// What a report run is for: the organisation and report, whether it is a preview, how many
    /// rows it may return, and overrides of the report's own cost and merge settings.
    /// </summary>
    public interface IReportCriteria
    {
        long OrganisationId { get; }
        long ReportId { get; }
        bool ForceActualCosts { get; }
        bool ForceNoMerge { get; }
        bool ForPreview { get; }
        bool ForceShowRows { get; }
        bool IsStaffExpenseReport { get; }
        int ReportResultLimit { get; }
    }
}
