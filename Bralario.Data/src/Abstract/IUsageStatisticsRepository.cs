/*
 * Declares upserting usage statistics and reading them per organisation and period string, with a
 * count limit.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUsageStatisticsRepository
	{
		void Upsert(UsageStatistics item);
		List<UsageStatistics> All(long organisationId, string period, int limit);
	}
}
