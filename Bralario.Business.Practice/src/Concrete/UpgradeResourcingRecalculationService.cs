/*
 * Runs organisation-wide maintenance steps: recalculating forecasts, adjusting auto-budget
 * settings and building stage resourcing summaries from resourcing estimates. The first two
 * delegate to the forecast service, while the summary build works directly on the unit of work
 * with its SuppressAPITasks flag turned on and restores the caller's value at the end.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using System;

namespace Bralario.Business.Practice.Concrete
{
    public class UpgradeResourcingRecalculationService : IUpgradeResourcingRecalculationService
    {
        private readonly IForecastService forecastService;
        private readonly IDatabaseUnitOfWork unitOfWork;

        public UpgradeResourcingRecalculationService(IForecastService forecastService, IDatabaseUnitOfWork unitOfWork)
        {
            this.forecastService = forecastService;
            this.unitOfWork = unitOfWork;
        }

        public void ForceRecalcForcastsAndResourcing(long organisationId)
        {
            // The forecast is recalculated before the current per-day value is copied to past
            // months, so the copy uses freshly computed values.
            forecastService.RecalculateForecast(organisationId, true);
            forecastService.CopyCurrentPerDayValueToPastMonths(organisationId);
        }

        public void SetAutoBudgetFalseForNonProposalProjects(long organisationId)
        {
            forecastService.SetAutoBudgetFalseForNonProposalProjects(organisationId);
        }

        public void CreateStageResourcingSummaryTable(long organisationId)
        {
            // The caller's flag value is kept so the finally block can restore it, whether the
            // loop completes or throws.
            var origSuppressTaskValue = unitOfWork.SuppressAPITasks;
            unitOfWork.SuppressAPITasks = true;
            try
            {
                var counter = 0;
                var idList = unitOfWork.ResourcingEstimates.GetStageIdListFromEstimates(organisationId);
                foreach (long stageId in idList)
                {
                    unitOfWork.StageResourcingSummaries.CreateSummaryFromResourceEstimates(organisationId, stageId);
                    // Saving after each stage means a failure partway through leaves the summaries
                    // of earlier stages already saved.
                    unitOfWork.SaveChanges();
                    counter++;
                    // Reset context every 50 records so we don't run into performance issues with the change tracking
                    if (counter % 50 == 0)
                    {
                        // For example, after the 50th and 100th stages counter % 50 is 0, so the
                        // context is reset twice for 120 stages.
                        unitOfWork.Reset();
                        // The flag is set again after Reset so suppression stays in force for the
                        // remaining stages, whatever state Reset leaves it in.
                        unitOfWork.SuppressAPITasks = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                unitOfWork.SuppressAPITasks = origSuppressTaskValue;
            }
        }
    }
}
