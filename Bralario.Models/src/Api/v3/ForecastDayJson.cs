/*
 * One day of a forecast calendar: its date, week number, a label without the year, and week-start
 * and weekend flags.
 */
using System;

namespace Bralario.Models.Api.v3
{
	public class ForecastDayJson
	{
		public DateTime Date { get; set; }
		public bool StartOfWeek { get; set; }
		public int WeekNo { get; set; }
		public string FormattedDateNoYear { get; set; }
		public bool IsWeekend { get; set; }
	}
}
