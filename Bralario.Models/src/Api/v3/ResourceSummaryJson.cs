/*
 * Describes one staff member's resourcing picture: rate details, allocation lines, leave, weekly
 * hours, and the projects and internal projects they work on. Two small helper types hold one
 * allocation line and one week's hour total.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
	public class ResourceSummaryJson
	{
		/// <summary>
		/// Five lists start empty so they serialise as arrays.
		/// </summary>
		public ResourceSummaryJson()
		{
			Lines = new List<ResourceSummaryLinesJson>();
			Leave = new List<LeaveJson>();
			WeeklyHoursSummary = new List<ResourcingWeeklyHoursJson>();
			InternalProjects = new List<ForecastProjectJson>();
			Projects = new List<ForecastProjectJson>();
		}

		public long Id { get; set; }
		public long? RateId { get; set; }
		public string Name { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string ImageUrl { get; set; }
		public string PrimaryRate { get; set; }
		public string PrimaryRateAbbreviation { get; set; } // for orb (e.g Assoc Dir = AD)
		/// <summary>
		/// The threshold is an int, while MaxUtilisation on the lines is a decimal.
		/// </summary>
		public int OverutilisedThreshold { get; set; }
		public List<ResourceSummaryLinesJson> Lines { get; set; }
		public List<LeaveJson> Leave { get; set; }
		public List<ResourcingWeeklyHoursJson> WeeklyHoursSummary { get; set; }
		public List<ForecastProjectJson> Projects { get; set; }
		public List<ForecastProjectJson> InternalProjects { get; set; }
		/// <summary>
		/// InternalWorkBreakdown and ProjectOfficeResources are not initialised, so they stay null
		/// until they are set.
		/// </summary>
		public ForecastWorkBreakdownJson InternalWorkBreakdown { get; set; }
		public System.DateTime FirstEmptyWeek { get; set; }
		public List<ProjectOfficeResourceJson> ProjectOfficeResources { get; set; }
		public long LoggedInContactId { get; set; }
		public long? ReportsToId { get; set; }
	}

	/// <summary>
	/// One allocation line, spanning from StartDate to EndDate, with an allocation type code and a
	/// maximum utilisation.
	/// </summary>
	public class ResourceSummaryLinesJson
	{
		public long ResourceEstimateId { get; set; }

		public System.DateTime StartDate { get; set; }
		public System.DateTime EndDate { get; set; }
		public int AllocationType { get; set; }
		public decimal MaxUtilisation { get; set; }
	}

	/// <summary>
	/// Total hours for one week. WeekNo is paired with Year, so the same week number in two
	/// different years stays distinct.
	/// </summary>
	public class ResourceTotalWeeklyHoursJson
	{
		public decimal TotalHours { get; set; }
		public int WeekNo { get; set; }
		public int Year { get; set; }
	}
}
