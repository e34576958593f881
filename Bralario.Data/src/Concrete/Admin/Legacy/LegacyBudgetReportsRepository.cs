/*
 * Keeps legacy budget reports in table storage, one partition per organisation. The partition key
 * combines the organisation id with the text budget, and the budget id is the row key. Create, Get
 * and GetAllForTable pass straight through to the base Add, Find and Query.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Models.Legacy;

namespace Bralario.Data.Concrete.Admin.Legacy
{
	public class LegacyBudgetReportsRepository : TableStorageRepository<LegacyBudgetReport>, ILegacyBudgetReportsRepository
	{
	    public LegacyBudgetReportsRepository(CloudTable table) : base(table)
	    {
	    }

	    public void Create(LegacyBudgetReport legacyBudgetReport)
	    {
	        Add(legacyBudgetReport);
	    }

	    public LegacyBudgetReport Get(string budgetId, long organisationId)
	    {
	        // A report is found only with the same organisation id it was created under, since
	        // that id is part of the partition key.
	        return Find(PartitionKey.Combine(organisationId.ToString(), "budget"), budgetId.ToString());
	    }

	    /// <summary>
	    /// Returns every report in the organisation's budget partition as a list.
	    /// </summary>
	    public IList<LegacyBudgetReport> GetAllForTable(long organisationId)
	    {
	        return Query(PartitionKey.Combine(organisationId.ToString(), "budget")).ToList();
	    }
	}
}
