/*
 * Hooks around saving entity changes: PreSaveEntity receives one entity with its EntityState, and
 * PostSaveChanges takes flags for suppressing API tasks, running project financial calculations
 * asynchronously with or without invoicing, and suppressing forecasting. The queue methods and the
 * organisation list add recalculation work for a project, for a list of stage ids, or for the
 * stages of a project. Two debug-only methods start a financial recalculation or a stage forecast
 * recalculation directly.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ICallbackHandler
    {
        void Reset();

        void PreSaveEntity(bool suppressAPITasks, object entity, System.Data.Entity.EntityState state);

        void PostSaveChanges(bool suppressAPITasks, bool asyncProjectFinancialCalculations, bool asyncProjectFinancialCalculationsWithInvoicing, bool SuppressForecasting);

        void QueueProjectFinancialsReCalculation(long organisationId, long projectId);

        /// <summary>
        /// The source defaults to UnknownListUpdate when a caller omits it.
        /// </summary>
        void AddToOrganisationListForRecalculateResourcing(long organisationId, WellKnownConstants.ResourcingRecalculationSource source = WellKnownConstants.ResourcingRecalculationSource.UnknownListUpdate);

        void QueueStageForecastRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc);

        void QueueStageResourcingRecalculation(long organisationId, List<long> stageIds, bool includeProjectFinancialsRecalc, WellKnownConstants.ResourcingRecalculationSource source);

        void QueueStageForecastRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc);

        void QueueStageResourcingRecalculationByProjectId(long organisationId, long projectId, bool includeProjectFinancialsRecalc, WellKnownConstants.ResourcingRecalculationSource source);

        void DebugOnlyCallRecalFinancials(long orgId, long projectId, bool includeInvoices, bool includeDrafts);

        void DebugOnlyRecalculateStageForecast(long orgId, long stageId);
    }
}
