/*
 * Declares project budget operations: counting budget entries per task, applying modifications
 * together with stage and task estimates keyed by id, calculating a staff task rate for a stage at
 * a date, and creating one during import.
 */
using Bralario.Business.Practice.Models;
using Bralario.Models;

using System;
using System.Collections.Generic;

namespace Bralario.Business.Practice.Abstract
{
	public interface IBudgetService
	{
		Dictionary<long, int> GetTasksBudgetCountByProjectId(long organisationId, long projectId);
		void Update(long organisationId, long projectId, BudgetModifications modifications, Dictionary<long, decimal> stageBudgetEstimates, Dictionary<long, decimal> taskBudgetEstimates);
		TaskRateStaff Calculate(long organisationId, long projectId, long stageId, DateTime budgetDate, TaskRateStaff item);
		TaskRateStaff CreateForImport(long organisationId, TaskRateStaff item);
    }
}
