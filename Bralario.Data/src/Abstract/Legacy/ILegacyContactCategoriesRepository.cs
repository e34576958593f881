/*
 * Declares reading all legacy contact categories over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyContactCategoriesRepository
	{
		List<ContactCategory> FindAll(AccountConnection connection);
	}
}
