namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Resourcing and forecast recalculation for one organisation after an upgrade.
    /// </summary>
    public interface IUpgradeResourcingRecalculationService
    {
        void ForceRecalcForcastsAndResourcing(long organisationId);

        /// <summary>
        /// When doing the resource conversion projects from v4-2 might not have a proposal and tasks when converted to stage/task structure will not be autobudget if they had either a proposal or a manual budget so we need to set the auto budget to false
        /// </summary>
        void SetAutoBudgetFalseForNonProposalProjects(long organisationId);
        /// <summary>
        /// Builds the stage resourcing summary table for the organisation.
        /// </summary>
        void CreateStageResourcingSummaryTable(long organisationId);
    }
}
