/*
 * Contract for SaaS metrics. It offers two parameterless maintenance calls, Refresh and
 * UpdateExchangeRates. It reads three metric families: product level, ARPU and client.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Admin.Abstract
{
    public interface ISaasMetricsService
    {
        void Refresh();
        void UpdateExchangeRates();

        // Methods for Product Level
        List<SaasMetricProductLevel> ProductLevelsByMonthFor12Months();
        /// <summary>
        /// Each family follows the same four-way pattern: by month or by week, with or without the
        /// twelve-month window.
        /// </summary>
        List<SaasMetricProductLevel> ProductLevelsByMonth();
        List<SaasMetricProductLevel> ProductLevelsByWeekFor12Months();
        List<SaasMetricProductLevel> ProductLevelsByWeek();

        // Methods for ARPU
        List<SaasMetricARPU> ARPUsByMonthFor12Months();
        List<SaasMetricARPU> ARPUsByMonth();
        List<SaasMetricARPU> ARPUsByWeekFor12Months();
        List<SaasMetricARPU> ARPUsByWeek();

        // Methods for Client
        List<SaasMetricClient> ClientsByMonthFor12Months();
        List<SaasMetricClient> ClientsByMonth();
        List<SaasMetricClient> ClientsByWeekFor12Months();
        List<SaasMetricClient> ClientsByWeek();
    }
}
