/*
 * Declares reading all legacy financial history over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyFinancialHistoryRepository
	{
		List<FinancialHistory> FindAll(AccountConnection connection);
	}
}
