/*
 * Declares storing and reading legacy budget reports per organisation.
 */
using System.Collections.Generic;
using Bralario.Models.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyBudgetReportsRepository
	{
		void Create(LegacyBudgetReport legacyBudgetTranslation);
		/// <summary>
		/// Looked up by legacy id within an organisation.
		/// </summary>
		LegacyBudgetReport Get(string legacyId, long organisationId);
		IList<LegacyBudgetReport> GetAllForTable(long organisationId);
	}
}
