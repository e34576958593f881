/*
 * Declares reading all legacy contact statuses over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyContactStatusRepository
	{
		List<ContactStatus> FindAll(AccountConnection connection);
	}
}
