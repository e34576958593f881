/*
 * Declares reading all legacy employees over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyEmployeeRepository
	{
		List<Employee> FindAll(AccountConnection connection);
	}
}
