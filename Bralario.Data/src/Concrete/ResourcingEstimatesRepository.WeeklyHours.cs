/*
 * Expands each resourcing estimate of one stage into one row per calendar day, by pairing it with
 * every date-dimension row between its start and end dates, then rolls those days up into ISO
 * weeks per estimate. Both queries stay composed as one database query using SqlFunctions, which
 * runs only when ToList is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data.Entity.SqlServer;

using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Mapping;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data;

namespace Bralario.Data.Concrete
{
	public partial class ResourcingEstimatesRepository : EfRepository<IPracticeDbContext, ResourcingEstimate>, IResourcingEstimatesRepository
	{
		public List<ResourcingEstimateWeeklyData> GetResourcingEstimateWeeklyHoursByStageId(long organisationId, long stageId)
		{
			// WEEKDAY parts treated as working days; under SQL Server's default DATEFIRST of 7
			// these are Monday to Friday.
			List<int> dateList = new List<int>() { 2, 3, 4, 5, 6 };

			var query = from eachLine in this.Context.ResourcingEstimates
						from eachDate in this.Context.DateDimensions
						where eachLine.OrganisationId == organisationId
						&& eachDate.Date >= eachLine.StartDate  //Between EstimatedLine start and end date
						&& eachDate.Date <= eachLine.EndDate
						&& eachLine.Stage.Id == stageId
						select new
						{
							Week = SqlFunctions.DatePart("ISO_WEEK", eachDate.Date),
							Year = SqlFunctions.DatePart("YEAR", SqlFunctions.DateAdd("day", 26 - SqlFunctions.DatePart("ISO_WEEK", eachDate.Date), eachDate.Date)),
							Hours = (dateList.Contains((int)SqlFunctions.DatePart("WEEKDAY", eachDate.Date).Value)) ? eachLine.Hours : 0,
							StageResourcingSummaryId = eachLine.StageResourcingSummaryId,
							StaffHoursPerDay = (eachLine.StaffHoursPerDay.HasValue && dateList.Contains((int)SqlFunctions.DatePart("WEEKDAY", eachDate.Date).Value)) ? eachLine.StaffHoursPerDay.Value : 0,
							ResourcingEstimateId = eachLine.Id,
							StartDate = eachLine.StartDate.Value,
							EndDate = eachLine.EndDate.Value,
							RateId = eachLine.RateId,
							StaffId = eachLine.StaffId.HasValue ? eachLine.StaffId.Value : 0,
							IsWeekday = (dateList.Contains((int)SqlFunctions.DatePart("WEEKDAY", eachDate.Date).Value)),
							Percent = eachLine.Percent,
							StaffPercent = (eachLine.StaffPercent.HasValue) ? eachLine.StaffPercent.Value : 0,
							StageStartDate = eachLine.Stage.StartDate,
							StageEndDate = eachLine.Stage.EndDate,
						};

			// The group key includes the estimate id, so the Min and Max values below carry that
			// estimate's own fields. Hours takes Max, which gives the line's hours if the week has
			// any weekday and 0 otherwise. StaffHours sums the daily weekday values, and
			// DetailCount counts the weekdays.
			var dataResult = from eachResult in query
							 group eachResult by new { eachResult.Year, eachResult.Week, eachResult.ResourcingEstimateId } into eachGrouped

							 select new ResourcingEstimateWeeklyData
							 {
								 Year = eachGrouped.Key.Year.Value,
								 WeekNo = eachGrouped.Key.Week.Value,
								 ResourcingEstimateId = eachGrouped.Key.ResourcingEstimateId,
								 Hours = eachGrouped.Max(line => line.Hours),
								 StaffHours = eachGrouped.Sum(line => line.StaffHoursPerDay),
								 DetailCount = eachGrouped.Count(line => line.IsWeekday),
								 StageResourcingSummaryId = eachGrouped.Max(line => line.StageResourcingSummaryId.Value),
								 StartDate = eachGrouped.Min(line => line.StartDate),
								 EndDate = eachGrouped.Max(line => line.EndDate),
								 RateId = eachGrouped.Max(line => line.RateId),
								 StaffId = eachGrouped.Max(line => line.StaffId),
								 Percent = eachGrouped.Max(line => line.Percent),
								 StaffPercent = eachGrouped.Max(line => line.StaffPercent),
								 StageStartDate = eachGrouped.Max(line => line.StageStartDate.Value),
								 StageEndDate = eachGrouped.Max(line => line.StageEndDate.Value),
							 };

			// Orders by summary, then ISO year and week, so each summary's weeks come out
			// chronologically.
			return dataResult.OrderBy(line => line.StageResourcingSummaryId).ThenBy(line => line.Year).ThenBy(line => line.WeekNo).ToList();
		}
	}
}
