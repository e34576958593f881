/*
 * One month of the forecast calendar. Days starts empty, and NumDays is a separate value that is
 * not counted from Days.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class ForecastMonthJson
	{
		public ForecastMonthJson()
		{
			Days = new List<ForecastDayJson>();
		}

		public DateTime StartDate { get; set; }
		public string Name { get; set; }
		public int NumDays { get; set; }
		public List<ForecastDayJson> Days { get; set; }
	}
}
