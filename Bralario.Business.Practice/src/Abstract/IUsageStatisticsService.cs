/*
 * Declares refreshing usage statistics and reading them for a slug, either monthly over 12 months
 * or weekly over a given number of weeks.
 */
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Business.Practice.Abstract
{
    public interface IUsageStatisticsService
    {
        void Refresh();
        List<UsageStatistics> UsageStatisticsByMonthFor12Months(string slug);
        List<UsageStatistics> UsageStatisticsByWeek(string slug, int weeks);
    }
}
