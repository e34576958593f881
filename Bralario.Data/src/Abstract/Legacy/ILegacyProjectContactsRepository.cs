/*
 * Declares reading all legacy project contacts over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyProjectContactsRepository
	{
		List<ProjectContact> FindAll(AccountConnection connection);
	}
}
