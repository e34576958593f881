/*
 * Declares reading all legacy project statuses over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyProjectStatusRepository
	{
		List<ProjectStatus> FindAll(AccountConnection connection);
	}
}
