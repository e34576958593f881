/*
 * Declares one operation that creates automatic budgets for an organisation's existing projects.
 */
namespace Bralario.Business.Common.Abstract
{
    public interface ICreateAutomaticBudgetsService
    {
        void CreateAutomaticBudgetsForExistingProjects(long organisationId);
    }
}
