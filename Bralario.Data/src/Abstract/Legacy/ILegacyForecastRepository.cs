/*
 * Declares reading all legacy forecasts over one connection.
 */
using System.Collections.Generic;
using Bralario.Models.Legacy;

namespace Bralario.Data.Abstract.Legacy
{
	public interface ILegacyForecastRepository
	{
		List<Forecast> FindAll(AccountConnection connection);
	}
}
