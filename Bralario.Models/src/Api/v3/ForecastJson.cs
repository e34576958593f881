/*
 * A response shape for a forecast view. It holds a date window given by a first date, an offset
 * and a day count, then paging fields, then lists of projects, months, statuses, types, rate
 * types, offices, graph points, resources and summaries. The constructor creates every list empty,
 * so any section left unfilled serialises as an empty array unless a caller sets it to null.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class ForecastJson
	{
		public ForecastJson()
		{
			this.Projects = new List<ForecastProjectJson>();
			Months = new List<ForecastMonthJson>();
            ProjectStatuses = new List<ForecastProjectStatusJson>();
            ProjectTypes = new List<ForecastProjectTypeJson>();
            RateTypes = new List<ForecastRateTypeJson>();
			GraphData = new List<ForecastGraphJson>();
			Resources = new List<ResourceSummaryJson>();
			NumbersSummary = new List<ForecastNumbersSummaryJson>();
			HoursSummary = new List<ResourceTotalWeeklyHoursJson>();
            Offices = new List<ForecastOfficeJson>();
		}

		/// <summary>
		/// Nothing here derives DaysFromFirstDate or TotalDays from FirstDate or from Months;
		/// whoever fills the object must keep them consistent.
		/// </summary>
		public DateTime FirstDate { get; set; }
		public int DaysFromFirstDate { get; set; }
		public int TotalDays { get; set; }
		/// <summary>
		/// None of the paging values is computed from Projects here, so TotalPages, TotalItems,
		/// PageNumber and HasMorePages must be set together by the caller.
		/// </summary>
		public int TotalPages { get; set; }
		public int TotalItems { get; set; }
		public int PageNumber { get; set; }
		public bool HasMorePages { get; set; }
		public bool IsSearchFiltered { get; set; }
		public List<ForecastProjectJson> Projects { get; set; }
		public List<ForecastMonthJson> Months { get; set; }
        public List<ForecastProjectStatusJson> ProjectStatuses { get; set; }
        public List<ForecastProjectTypeJson> ProjectTypes { get; set; }
        public List<ForecastRateTypeJson> RateTypes { get; set; }
		public List<ForecastGraphJson> GraphData { get; set; }
		public List<ResourceSummaryJson> Resources { get; set; }
		public List<ForecastNumbersSummaryJson> NumbersSummary { get; set; }
		public List<ResourceTotalWeeklyHoursJson> HoursSummary { get; set; }
        public List<ForecastOfficeJson> Offices { get; set; }
	}
}
