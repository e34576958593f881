/*
 * Declares reading all legacy categories over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyCategoriesRepository
	{
		List<Category> FindAll(AccountConnection connection);
	}
}
