/*
 * Groups forecast graph points with number summaries. Both lists start empty, so results can be
 * appended directly.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class ForecastGraphData
	{
		public ForecastGraphData()
		{
			GraphData = new List<ForecastGraphJson>();
			NumbersSummary = new List<ForecastNumbersSummaryJson>();
		}

		public List<ForecastGraphJson> GraphData { get; set; }

		public List<ForecastNumbersSummaryJson> NumbersSummary { get; set; }
	}
}
