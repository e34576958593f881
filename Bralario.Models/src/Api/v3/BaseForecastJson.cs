/*
 * A request shape with an integer command type, three lists of stage ids and a list of filter
 * options. None of the lists is created here, so each stays null until it is set.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class BaseForecastJson
	{
		public int CommandType { get; set; }

		public List<long> RequiredStageIds { get; set; }

		public List<long> ResourceStageIds { get; set; }

		public List<long> TableViewStageIds { get; set; }

		public List<FilterOption> FilterOptions { get; set; }
	}
}
