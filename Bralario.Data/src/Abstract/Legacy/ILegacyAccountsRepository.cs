/*
 * Declares listing legacy accounts and fetching one account's connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyAccountsRepository
	{
		List<Account> FindAll();
		/// <summary>
		/// Returns AccountConnection, the parameter type of the legacy FindAll and company Get
		/// members.
		/// </summary>
		AccountConnection GetConnectionString(long id);
	}
}
