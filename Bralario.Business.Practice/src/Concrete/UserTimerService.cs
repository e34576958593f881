/*
 * Keeps per-user work timers, where one logical timer is every stored segment row sharing a
 * GroupId. Starting, adding or changing a timer writes or rewrites segment rows, and stopping
 * turns the running segment's elapsed whole seconds into its stored Duration. Reads fold a group's
 * rows into one UserTimer: metadata comes from a chosen row, and the duration is the stored sum
 * plus the live elapsed time of a running segment. Weekly reads spread durations over the user's
 * local days as hours for timesheets. Every change that can alter whether a user has a running
 * timer clears that user's cached running count, so IsAnyTimerRuning recounts on its next call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Common.Concrete;
using Bralario.Business.Practice.Abstract;
using Bralario.Business.Practice.Models;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Strings = Bralario.L10n.Strings;
using DomainModel = Bralario.Models.UserTimer;
using ModelProject = Bralario.Models.Project;
using ModelUserTimerHistory = Bralario.Models.UserTimerHistory;
using OrganisationUser = Bralario.Models.OrganisationUser;
using UserOrganisation = Bralario.Models.UserOrganisation;
using UserOrganisationProject = Bralario.Models.UserOrganisationProject;
using UserProject = Bralario.Models.UserProject;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Practice.Concrete
{
	/// <summary>
	/// Timer rows are read and written through _table, while projects, tasks, stages and
	/// organisations are read through _db. CurrentUser, from the base, supplies the user name and
	/// time zone that most group queries are scoped by.
	/// </summary>
	public class UserTimerService : BasePracticeService, IUserTimerService
	{
		#region Fields
		/// <summary>
		/// All three are set once in the constructor: _db for relational lookups, _table for timer
		/// and timer-history rows, _userIdentityService for the profiles StopExpiredTimers reads.
		/// </summary>
		private IDatabaseUnitOfWork _db;
		private ITableUnitOfWork _table;
		private IUserIdentityService _userIdentityService;
		#endregion

		#region Constructor
		public UserTimerService(ITableUnitOfWork table, IDatabaseUnitOfWork db, IPracticeDbContext context, ICurrentUser currentUser, IUserIdentityService userIdentityService)
			: base(context, currentUser)
		{
			_db = db;
			_table = table;
			_userIdentityService = userIdentityService;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Durations above one day, of either sign, throw. A positive Duration is first stored as a
		/// stopped segment that starts now and ends Duration seconds later. A running segment with
		/// the same GroupId is then always added, so the group carries on counting. For example,
		/// Duration 600 gives a 600 s stopped row plus a running row starting now.
		/// </summary>
		public UserTimer Add(long organisationId, UserTimer userTimer)
		{
			if (DurationTooLarge(userTimer.Duration))
				throw new ValidationException(Strings.InvalidRange);

			if (userTimer.Duration > 0)
				userTimer = AddTimer(organisationId, userTimer, false);

			// The first AddTimer call assigns a GroupId when the caller gave none and writes it
			// back onto userTimer, so this call and the final lookup use the same group.
			AddTimer(organisationId, userTimer, true);
			ApplicationDataCache.Clear(timerIsRunningCacheKey(userTimer.UserName));

			return GetUserTimerByGroupId(userTimer.GroupId);
		}

		public UserTimer Start(UserTimer userTimer)
		{
			// Any running segment of the group is closed first, so the new running segment is
			// never the second running row in its group.
			Stop(userTimer);

			// The first row returned for the group supplies the project, stage, task and text, so
			// a resumed timer keeps its links even when the caller sent only a GroupId.
			var lastGroupTimer = _table.UserTimers.GetTimersByGroupId(CurrentUser.UserName, userTimer.GroupId).FirstOrDefault();
			if (lastGroupTimer != null)
			{
				userTimer.UserName = lastGroupTimer.UserName;
				userTimer.Text = lastGroupTimer.Text;
				userTimer.OrganisationId = lastGroupTimer.OrganisationId;
				userTimer.OrganisationName = lastGroupTimer.OrganisationName;
				userTimer.ProjectId = lastGroupTimer.ProjectId;
				userTimer.ProjectName = lastGroupTimer.ProjectName;
				userTimer.StageId = lastGroupTimer.StageId;
				userTimer.StageName = lastGroupTimer.StageName;
				userTimer.TaskName = lastGroupTimer.TaskName;
				userTimer.TaskId = lastGroupTimer.TaskId;
				// Add sees the caller's Duration, so a positive value also records a stopped
				// segment. When the group has no rows at all, nothing is added.
				userTimer = Add(userTimer.OrganisationId, userTimer);
			}
			if (!string.IsNullOrEmpty(userTimer.UserName)){
				ApplicationDataCache.Clear(timerIsRunningCacheKey(userTimer.UserName));
			}

			return GetUserTimerByGroupId(userTimer.GroupId);
		}

		/// <summary>
		/// A timer without a GroupId comes back unchanged. Otherwise the group's running row for
		/// the given user, or for the current user when none is given, is closed.
		/// </summary>
		public UserTimer Stop(UserTimer userTimer)
		{
			if (userTimer != null && userTimer.GroupId == null){
				return userTimer;
			}

			var username = !string.IsNullOrEmpty(userTimer.UserName) ? userTimer.UserName : CurrentUser.UserName;
			var lastTimer = _table.UserTimers.GetRunningTimerByGroupId(username, userTimer.GroupId).FirstOrDefault();
			if (lastTimer != null)
			{
				lastTimer.EndDate = DateTime.UtcNow;
				lastTimer.IsRunning = false;
				// Math.Round uses banker's rounding, so whole elapsed seconds are added to what
				// the row already held. Example: Duration 300, started 150.4 s ago, gives 150 +
				// 300 = 450.
				lastTimer.Duration = Math.Round(DateTime.UtcNow.Subtract(lastTimer.StartDate).TotalSeconds, 0) + lastTimer.Duration;
				_table.UserTimers.Update(lastTimer);
				ApplicationDataCache.Clear(timerIsRunningCacheKey(lastTimer.UserName));
			}

			return GetUserTimerByGroupId(userTimer.GroupId);
		}

		/// <summary>
		/// Every row of the group gets the new Text and the project-derived fields. An unknown
		/// ProjectId unlinks the timer: ids are set to 0 and names to empty. A known one takes the
		/// names and slug from the project's Organisation and the stage and task values from the
		/// caller.
		/// </summary>
		public UserTimer Update(UserTimer userTimer)
		{
			var allgroupTimers = _table.UserTimers.GetTimersByGroupId(CurrentUser.UserName, userTimer.GroupId).ToList();
			foreach (var groupTimer in allgroupTimers)
			{
				groupTimer.Text = userTimer.Text;
				var project = _db.Projects.GetById(userTimer.ProjectId);
				if (project == null)
				{
					groupTimer.ProjectId = 0;
					groupTimer.ProjectName = "";
					groupTimer.OrganisationId = 0;
					groupTimer.OrganisationName = "";
					groupTimer.OrganisationSlug = "";
					groupTimer.StageId = 0;
					groupTimer.StageName = "";
					groupTimer.TaskId = 0;
					groupTimer.TaskName = "";
				}
				else
				{
					groupTimer.ProjectId = userTimer.ProjectId;
					groupTimer.ProjectName = project.Name;
					groupTimer.OrganisationId = project.Organisation.Id;
					groupTimer.OrganisationName = project.Organisation.Name;
					groupTimer.OrganisationSlug = project.Organisation.Slug;
					groupTimer.StageId = userTimer.StageId;
					groupTimer.StageName = userTimer.StageName;
					groupTimer.TaskId = userTimer.TaskId;
					groupTimer.TaskName = userTimer.TaskName;
				}

				_table.UserTimers.Update(groupTimer);
			}

			return GetUserTimerByGroupId(userTimer.GroupId);
		}

		/// <summary>
		/// OrganisationId and ProjectId are copied onto every row unconditionally. Names are
		/// refreshed, and stage and task are reset to 0 and empty, only when the project is found;
		/// otherwise the old names stay on the rows.
		/// </summary>
		public UserTimer ChangeProject(UserTimer userTimer)
		{
			var allGroupTimers = _table.UserTimers.GetTimersByGroupId(CurrentUser.UserName, userTimer.GroupId).ToList();
			var project = _db.Projects.GetById(userTimer.ProjectId);
			foreach (var groupTimer in allGroupTimers)
			{
				groupTimer.OrganisationId = userTimer.OrganisationId;
				groupTimer.ProjectId = userTimer.ProjectId;
				if (project != null)
				{
					groupTimer.ProjectName = project.Name;
					groupTimer.OrganisationName = project.Organisation.Name;
					groupTimer.StageName = "";
					groupTimer.StageId = 0;
					groupTimer.TaskName = "";
					groupTimer.TaskId = 0;
				}
				_table.UserTimers.Update(groupTimer);

			}

			if (!string.IsNullOrEmpty(CurrentUser.UserName)){
				ApplicationDataCache.Clear(timerIsRunningCacheKey(CurrentUser.UserName));
			}

			return GetUserTimerByGroupId(userTimer.GroupId);
		}

		/// <summary>
		/// All of the current user's rows in the group are removed. The first non-empty UserName
		/// among them picks the cache key to clear, and an empty group clears nothing.
		/// </summary>
		public void Delete(UserTimer userTimer)
		{
			var userTimers = _table.UserTimers.GetTimersByGroupId(CurrentUser.UserName, userTimer.GroupId).ToList();
			var userName = "";
			foreach (var timer in userTimers)
			{
				if (string.IsNullOrEmpty(userName) && !string.IsNullOrEmpty(timer.UserName))
				{
					userName = timer.UserName;
				}
				_table.UserTimers.Delete(timer);
			}

			if (!string.IsNullOrEmpty(userName))
			{
				ApplicationDataCache.Clear(timerIsRunningCacheKey(userName));
			}
		}

		/// <summary>
		/// Week boundaries are taken in the user's time zone and converted to UTC. The end is the
		/// day after the last day, so the whole last local day is covered. Only rows not yet on a
		/// timesheet (TimesheetId 0) that either belong to organisationId or to no organisation (0)
		/// are kept.
		/// </summary>
		public IList<WeeklyUserTimer> GetUnappliedTimersForWeek(long organisationId, string userName, DateTime date)
		{
			var startUTC = date.FirstDayOfWeek().ToUtcTime(CurrentUser.TimezoneId);
			var endUTC = date.LastDayOfWeek().AddDays(1).ToUtcTime(CurrentUser.TimezoneId);
			var list = _table.UserTimers.GetWeeklyUserTimerByUserName(userName, startUTC.ToUniversalTime(), endUTC.ToUniversalTime()).
				Where(t => ((t.OrganisationId == 0) || (t.OrganisationId == organisationId)) && t.TimesheetId == 0).ToList();
			// Project numbers are fetched one row at a time, and only for rows linked to a
			// project.
			list.ForEach(t => { if (t.ProjectId > 0) t.ProjectNumber = _db.Projects.GetNumberById(organisationId, t.ProjectId); });

			return GroupWeeklyTimers(list, startUTC);
		}

		/// <summary>
		/// Builds one WeeklyUserTimer per GroupId. The first row of each group supplies the labels,
		/// and groups with any running row are left out. The list copy is shallow, so the caller's
		/// rows are converted to local time as well.
		/// </summary>
		private IList<WeeklyUserTimer> GroupWeeklyTimers(IList<DomainModel> ungroupedList, DateTime startUTC)
		{
			IList<DomainModel> ungroupedEnumerable = new List<DomainModel>(ungroupedList);
			// The groups hold the same row objects, so the later in-place conversion to local time
			// is seen through each group's items.
			var allGroups = ungroupedEnumerable.GroupBy(t => (new { t.GroupId }))
								.Select(g => new { info = g.FirstOrDefault(), items = g }).ToList();

			var groupedTimers = new List<WeeklyUserTimer>();

			if (ungroupedEnumerable == null) { return groupedTimers; }

			foreach (DomainModel t in ungroupedEnumerable)
			{
				// Change our times to local.
				t.StartDate = t.StartDate.AsLocalTime(CurrentUser.TimezoneId);
				if (t.EndDate != null)
				{
					t.EndDate = t.EndDate.Value.AsLocalTime(CurrentUser.TimezoneId);
				}
			}

			//Get all the dates for the current week.
			var startDate = startUTC.AsLocalTime(CurrentUser.TimezoneId);
			var thisWeek = startDate.DatesInWeek();

			foreach (var group in allGroups)
			{
				// A group still running has no final duration yet, so it is not offered for a
				// timesheet.
				if (IsRunning(ungroupedEnumerable.Where(a => a.GroupId == group.info.GroupId).ToList())) continue;

				var obj = new WeeklyUserTimer();
				obj.Text = group.info.Text;
				obj.GroupId = group.info.GroupId;
				obj.ProjectId = group.info.ProjectId;
				obj.ProjectNumber = group.info.ProjectNumber;
				obj.ProjectName = group.info.ProjectName;
				obj.TimesheetId = group.info.TimesheetId;
				obj.TaskId = group.info.TaskId;
				obj.TaskName = group.info.TaskName;
				obj.StageId = group.info.StageId;
				obj.StageName = group.info.StageName;

				//we will send back an id that will just be a string of the ids of all the usertimers we've groups together in this object
				var items = group.items.ToList();
				// The Id joins every grouped row id with commas, e.g. "a,b,c". A group always has
				// at least one row, so Aggregate has a seed.
				obj.Id = items.Select(s => s.Id).Aggregate((current, next) => current + "," + next);

				foreach (var weekday in thisWeek)
				{
					double result = 0;
					// Only rows starting on that local day whose Text matches the group's first
					// row count toward the day.
					foreach (var item in items.Where(item => item.StartDate.DateToInt() == weekday.DateToInt() && item.Text == obj.Text))
						result += item.Duration;

					// Seconds become hours rounded to two places, e.g. 5400 s gives 1.50, and the
					// three lists stay aligned as one entry per day.
					obj.DailyHours.Add(decimal.Round(((decimal)result / 3600), 2));
					obj.DatesInWeek.Add(weekday.ToISODate());
					obj.DaysInWeek.Add(weekday.Day);
				}
				groupedTimers.Add(obj);
			}

			return groupedTimers.ToList();
		}

		/// <summary>
		/// Spreads one group over calendar weeks, producing one WeeklyUserTimer for each Monday
		/// from the week of the earliest start up to the latest start. Only dates and daily hours
		/// are filled in. An empty group returns an empty list.
		/// </summary>
		public IList<WeeklyUserTimer> GetWeeklyUserTimerByGroupId(string userName, string groupId)
		{
			List<WeeklyUserTimer> timers = new List<WeeklyUserTimer>();

			List<DomainModel> all = _table.UserTimers.GetTimersByGroupId(userName, groupId).ToList();
			if (all.Count == 0)
			{
				return new List<WeeklyUserTimer>();
			}

			foreach (DomainModel t in all)
			{
				// Change our times to local.
				t.StartDate = t.StartDate.AsLocalTime(CurrentUser.TimezoneId);
				if (t.EndDate != null)
				{
					t.EndDate = t.EndDate.Value.AsLocalTime(CurrentUser.TimezoneId);
				}
			}

			// Find the start date
			DateTime start = all.Min(x => x.StartDate).FirstDayOfWeek();

			// Find the end date
			DateTime end = all.Max(x => x.StartDate);

			TimeSpan totalWeeks = end - start;
			int drift = 0;

			// Every day of the span is walked and only Mondays become week starts. Example:
			// earliest start Wednesday the 3rd, so start is the week start Monday the 1st; latest
			// start Tuesday the 16th gives 16 days and the Mondays 1st, 8th and 15th.
			var startingDates = Enumerable.Range(drift, totalWeeks.Days + 1)
				.Select(d => new { dayNum = d, curr = start.AddDays(d + 0) })
				.Where(a => a.curr.DayOfWeek == DayOfWeek.Monday)
				.Select(a => a.curr).ToList();

			foreach (DateTime week in startingDates)
			{
				WeeklyUserTimer obj = new WeeklyUserTimer();

				for (int i = 0; i < 7; i++)
				{
					DateTime day = week.AddDays(i);

					obj.DatesInWeek.Add(day.ToISODate());
					obj.DaysInWeek.Add(day.Day);

					// Each row's Duration is cast to int before summing, so fractional seconds are
					// dropped. Rows are matched by their local start day.
					decimal hours = (decimal)all.Where(x => x.StartDate.DateToInt() == day.DateToInt()).Sum(x => (int)x.Duration);
					obj.DailyHours.Add(decimal.Round((hours / (decimal)3600), 2));
				}

				// Only add to list if there are hours in the week
				if (obj.DailyHours.Sum() > 0)
				{
					timers.Add(obj);
				}
			}

			return timers;
		}

		public IList<UserTimer> GetAllUserTimerByUserName(string userName)
		{
			// Rows are sorted newest start first before grouping. GroupBy keeps the order in which
			// keys first appear, so groups come out with the most recently started first.
			var all = _table.UserTimers.GetAllTimersForUser(userName).OrderByDescending(user => user.StartDate);
			var list = all.ToList();

			if (list == null)
				return null;

			return this.groupTimers(list);
		}

		public IList<UserTimer> GetAllRunningTimers()
		{
			// One UserTimer per GroupId is built over every row GetAllTimers yields.
			// StopExpiredTimers walks this result.
			var all = _table.UserTimers.GetAllTimers();
			var list = all.ToList();
			return this.groupTimers(list);
		}

		/// <summary>
		/// Rows under organisationId and rows with no organisation (0) are merged. Every row of any
		/// group that has a running row is then kept, so each grouped total includes the group's
		/// earlier stopped segments.
		/// </summary>
		public IList<UserTimer> GetAllRunningByUsername(long organisationId, string userName)
		{
			var all = _table.UserTimers.GetAllTimersForUser(organisationId, userName).ToList();
			var orgLessTimers = _table.UserTimers.GetAllTimersForUser(0, userName).ToList();
			var allTimers = new List<DomainModel>();

			if(all != null)
				allTimers.AddRange(all);

			if(orgLessTimers != null)
				allTimers.AddRange(orgLessTimers);

			var runningGroupIds = allTimers.Where(x => x.IsRunning).Select(t => t.GroupId).ToList();
			
			var runningGroupTimers = allTimers.Where(s => runningGroupIds.Contains(s.GroupId)).OrderByDescending(user => user.StartDate);
			var list = runningGroupTimers.ToList();
			if (list == null)
				return null;

			return this.groupTimers(list);
		}

		/// <summary>
		/// Groups with any running row are excluded. FilterType 1 keeps the ten most recently
		/// started groups. FilterType 2 keeps groups ending on or after UTC midnight seven days
		/// ago. FilterType 3 sorts every group by latest start. Any other value keeps the
		/// newest-start-first grouping order. Page is 1-based, so page 2 of size 10 skips 10.
		/// </summary>
		public PagingList<UserTimer> GetPagedPausedTimers(long organisationId, string userName, UserTimerCriteria criteria)
		{
			List<DomainModel> unfilteredList = _table.UserTimers.GetAllTimersForUser(organisationId, userName).ToList();
			List<DomainModel> orgLessTimers = _table.UserTimers.GetAllTimersForUser(0, userName).ToList();
			List<DomainModel> all = new List<DomainModel>();

			if (unfilteredList != null)
			{
				all.AddRange(unfilteredList);
			}

			if (orgLessTimers != null)
			{
				all.AddRange(orgLessTimers);
			}

			List<string> runningGroupIds = all.Where(x => x.IsRunning).Select(t => t.GroupId).ToList();

			List<DomainModel> pausedTimers = all.Where(s => !runningGroupIds.Contains(s.GroupId)).OrderByDescending(user => user.StartDate).ToList();

			if (pausedTimers == null)
				return null;

			//Group timers
			List<UserTimer> list = groupTimers(pausedTimers).ToList();

			//Apply filtering here
			switch (criteria.FilterType)
			{
				case 1:

					list = list.OrderByDescending(eachTimer => eachTimer.MostRecentStartDate).Take(10).ToList();

					break;
				case 2:
					var sevenDaysBack = DateTime.UtcNow.Date.AddDays(-7);
					// EndDate here is that of the group's latest-created row, and a null EndDate
					// compares false, so such a group is dropped.
					list = list.Where(eachTimer => eachTimer.EndDate >= sevenDaysBack)
						.OrderByDescending(eachTimer => eachTimer.MostRecentStartDate).ToList();

					break;
				case 3:
					list = list.OrderByDescending(eachTimer => eachTimer.MostRecentStartDate).ToList();
					break;
			}

			var paginatedList = list.Where(s => !s.IsRunning)
				.Skip((criteria.Page - 1) * criteria.PageSize)
				.Take(criteria.PageSize).ToList();
            
			// The total count is taken from the filtered list, not from the page.
			return new PagingList<UserTimer>(list.ToList().Count, criteria.Page, criteria.PageSize, paginatedList);
		}

		/// <summary>
		/// Unlike the criteria overload, this reads only organisationId's rows and uses a fixed
		/// page size of 5. With no date, every paused group is paged in newest-start-first order.
		/// </summary>
		public PagingList<UserTimer> GetPagedPausedTimers(long organisationId, string userName, int page, DateTime? date = null)
		{
			List<DomainModel> all = _table.UserTimers.GetAllTimersForUser(organisationId, userName).ToList();
			
			List<string> runningGroupIds = all.Where(x => x.IsRunning).Select(t => t.GroupId).ToList();

			List<DomainModel> pausedTimers = all.Where(s => !runningGroupIds.Contains(s.GroupId)).OrderByDescending(user => user.StartDate).ToList();

			if (pausedTimers == null)
				return null;

			List<UserTimer> list = groupTimers(pausedTimers).ToList();

			//if filtering by date, do it here
			if (date.HasValue)
			{
				var startOfDateWeek = date.Value.FirstDayOfWeek();
				var startOfThisWeek = DateTime.UtcNow.FirstDayOfWeek();

				// A date in an earlier week keeps groups whose last EndDate falls from that week's
				// start through the current week's start inclusive. A date in the current UTC week
				// keeps the ten latest-ending groups instead.
				if (startOfDateWeek.Date != startOfThisWeek.Date)
				{
					list = list.Where(s => s.EndDate.Value.Date >= startOfDateWeek.Date && s.EndDate.Value.Date <= startOfThisWeek.Date).ToList();
				}
                else
                {
	                list = list.OrderByDescending(t => t.EndDate).Take(10).ToList();
                }
			}

			int pageSize = 5;

			var paginatedList = list.Where(s => !s.IsRunning)
				.Skip((page - 1) * pageSize)
				.Take(pageSize).ToList();

			return new PagingList<UserTimer>(list.ToList().Count, page, pageSize, paginatedList);
		}

		public IList<DomainModel> GetTimersByGroupId(string username, string groupId)
		{
			return _table.UserTimers.GetTimersByGroupId(username, groupId);
		}

		/// <summary>
		/// Only Duration is overwritten. EndDate and the running flag are left as they were, and
		/// the running-count cache is not cleared.
		/// </summary>
		public DomainModel UpdateTime(string id, double duration)
		{
			var timer = _table.UserTimers.GetById(id);
			timer.Duration = duration;
			_table.UserTimers.Update(timer);
			return timer;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Builds one UserTimer per GroupId. The latest-created row supplies the labels, the
		/// earliest-created row the StartDate, and the stored durations plus any live running time
		/// the Duration.
		/// </summary>
		private IList<UserTimer> groupTimers(IList<DomainModel> list)
		{
			var allGroups = list.GroupBy(t => (new { t.GroupId }))
				.Select(g => new { g, currentGroup = list.Where(d => d.GroupId == g.Key.GroupId).ToList() })
				.Select(a => new { a.g, a.currentGroup, lastItem = getLastItemInGroup(a.currentGroup) })
				.Where(a => CalculateRunningTime(a.currentGroup, a.g.Sum(c => c.Duration)) <= TimeSpan.MaxValue.TotalSeconds)
				.Select(s => new UserTimer
				{
					GroupId = s.lastItem.GroupId,
					Text = s.lastItem.Text,
					Duration = CalculateRunningTime(s.currentGroup, s.g.Sum(c => c.Duration)),
					IsRunning = IsRunning(s.currentGroup),
					StartDate = getFirstItemInGroup(s.currentGroup).StartDate,
					EndDate = getLastItemInGroup(s.currentGroup).EndDate,
					DurationDisplay = DurationDisplay(CalculateRunningTime(s.currentGroup, s.g.Sum(c => c.Duration))),
					Details = GetDetails(s.currentGroup),
					UserName = s.lastItem.UserName,
					OrganisationId = s.lastItem.OrganisationId,
					OrganisationName = s.lastItem.OrganisationName,
					OrganisationSlug = s.lastItem.OrganisationSlug,
					ProjectId = s.lastItem.ProjectId,
					ProjectName = s.lastItem.ProjectName,
					TaskName = s.lastItem.TaskName,
					TaskId = s.lastItem.TaskId,
					StageName = s.lastItem.StageName,
					StageId = s.lastItem.StageId,
					MostRecentStartDate = s.currentGroup.Select(eachTimer => eachTimer.StartDate).Max(),
					IsToday = HasTimerBeenRunToday(s.currentGroup)
				})
				.ToList();

			return allGroups;
		}

		/// <summary>
		/// The result is true when any row is running, or when any stopped row was created on the
		/// current UTC date. An empty list gives false.
		/// </summary>
		private bool HasTimerBeenRunToday(List<DomainModel> timers)
		{
			bool runToday = false;

			foreach (var each in timers)
			{
				if (!each.IsRunning)
				{
					if (each.CreatedOn.Date == DateTime.UtcNow.Date)
					{
						runToday = true;
					}
				}
				else
				{
					runToday = true;
				}
			}

			return runToday;
		}

		/// <summary>
		/// Each row is copied into history tagged with timesheetGroupId, and then all rows are
		/// deleted. Every history row is therefore written before any timer row is removed. Each
		/// row must be stopped, since EndDate.Value is read.
		/// </summary>
		public void SetUserTimerAsRead(string userName, string groupId, string timesheetGroupId)
		{
			IList<DomainModel> timers = _table.UserTimers.GetTimersByGroupId(userName, groupId);
			foreach (var timer in timers)
			{
				var history = new ModelUserTimerHistory();
				history.StartDate = timer.StartDate;
				history.EndDate = timer.EndDate.Value;
				history.UserName = timer.UserName;
				history.Text = timer.Text;
				history.GroupId = timer.GroupId;
				history.Duration = timer.Duration;
				history.TimesheetGroupId = timesheetGroupId;
				history.OrganisationId = timer.OrganisationId;
				history.ProjectId = timer.ProjectId;
				history.ProjectName = timer.ProjectName;
				history.TaskName = timer.TaskName;
				history.TaskId = timer.TaskId;
				history.StageName = timer.StageName;
				history.StageId = timer.StageId;
				_table.UserTimerHistory.AddTimerHistory(history);
			}

			foreach (var timer in timers)
			{
				_table.UserTimers.Delete(timer);
			}
		}

		/// <summary>
		/// The count of the user's running rows is cached under the per-user key and rebuilt only
		/// after a change clears it. Any non-zero count means true.
		/// </summary>
		public bool IsAnyTimerRuning(string userName)
		{
			var result = ApplicationDataCache.GetOrAdd(timerIsRunningCacheKey(userName), () => new CacheInt
			{
				Value = _table.UserTimers.GetRunningTimersByUser(userName).Count()
			});

			if (result != null && result.Value != 0)
				return true;

			return false;
		}

		/// <summary>
		/// For each grouped timer whose owner's profile sets a daily stop time, the stop instant
		/// for the profile's current day is worked out in UTC. The group is stopped when it began
		/// no later than that instant and the instant has passed. A group with no running row is
		/// only re-read by Stop.
		/// </summary>
		public void StopExpiredTimers()
		{
			var runningTimers = this.GetAllRunningTimers();
			var now = DateTime.UtcNow;

			foreach (var timer in runningTimers)
			{
				if (!string.IsNullOrEmpty(timer.UserName))
				{
					var profile = _userIdentityService.GetUserProfile(timer.UserName);
					if (profile != null)
					{
						if (profile.TimerDailyStopTime.HasValue)
						{
							var stopDate = GetStopDate(profile.TimerDailyStopTime.Value, profile);

							if (!(timer.StartDate > stopDate) && stopDate < now)
							{
								this.Stop(timer);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// stopTime is read as hours times 100 plus minutes, e.g. 1730 gives hour 17, minute 30 and
		/// minuteOfDay 1050. That offset is added to the date of profile.UserNow, and the result is
		/// converted from the profile's time zone to UTC.
		/// </summary>
		private DateTime GetStopDate(long stopTime, Identity.Models.SynergyUser profile)
		{
			int hour = (int)(stopTime / 100);
			int minute = (int)(stopTime % 100);
			int minuteOfDay = (hour * 60) + minute;

			var now = profile.UserNow;
			var stopDate = now.Date.AddMinutes(minuteOfDay);

			var from = TimeZoneInfo.FindSystemTimeZoneById(profile.GetTimezoneOrDefault);

			var to = TimeZoneInfo.Utc;
			return TimeZoneInfo.ConvertTime(stopDate, from, to);
		}

		/// <summary>
		/// Records a finished segment of durationInSeconds that ends now against a task. If the
		/// user already has a timer on that task, the segment joins its GroupId so the time adds to
		/// it; otherwise a new group starts. A task not found in the organisation makes this a
		/// no-op.
		/// </summary>
		public void AddDuration(OrganisationUser organisation, long taskId, double durationInSeconds)
		{
			var task = _db.Tasks.GetById(organisation.Id, taskId);
			if (task == null)
				return;

			var timer = _table.UserTimers.GetTimersForUserForTask(CurrentUser.UserName, taskId)?.FirstOrDefault();
			var groupId = timer?.GroupId ?? Guid.NewGuid().ToString();

			var userTimer = new DomainModel
			{
				UserName = CurrentUser.UserName,
				OrganisationId = organisation.Id,
				OrganisationName = organisation.OrganisationName,
				ProjectId = task.ProjectId,
				ProjectName = task.Project.Name,
				StageId = task.StageId,
				StageName = task.Stage.Name,
				TaskName = task.Name,
				TaskId = task.Id,
				Text = task.Name,
				Duration = durationInSeconds,
				IsRunning = false,
				EndDate = DateTime.UtcNow,
				GroupId = groupId,
				OrganisationSlug = organisation.Slug,
				ProjectNumber = task.Project.Number,
				StartDate = DateTime.UtcNow.AddSeconds(-durationInSeconds),
			};

			_table.UserTimers.AddTimer(organisation.Id, userTimer);
			ApplicationDataCache.Clear(timerIsRunningCacheKey(CurrentUser.UserName));
		}
		
		/// <summary>
		/// Applies the same closing arithmetic as Stop to one given row, then clears its owner's
		/// running-count cache.
		/// </summary>
		private void StopTimer(DomainModel timer)
		{
			timer.EndDate = DateTime.UtcNow;
			timer.IsRunning = false;
			timer.Duration = Math.Round(DateTime.UtcNow.Subtract(timer.StartDate).TotalSeconds, 0) + timer.Duration;
			_table.UserTimers.Update(timer);
			ApplicationDataCache.Clear(timerIsRunningCacheKey(timer.UserName));
		}

		/// <summary>
		/// Builds one segment starting now. A stopped segment gets EndDate = start + Duration and
		/// that Duration. A running segment leaves both unset, so its time is added when it is
		/// stopped.
		/// </summary>
		private UserTimer AddTimer(long organisationId, UserTimer userTimer, bool isRunning)
		{
			var timerEntity = new DomainModel();

			timerEntity.StartDate = DateTime.UtcNow;

			if (!isRunning)
			{
				timerEntity.EndDate = timerEntity.StartDate.AddSeconds(userTimer.Duration);
				timerEntity.Duration = userTimer.Duration;
			}

			timerEntity.IsRunning = isRunning;
			timerEntity.Text = userTimer.Text;
			timerEntity.UserName = userTimer.UserName;
			timerEntity.OrganisationId = userTimer.OrganisationId;
			
			// Project, task and stage are resolved only when a ProjectId is given. A found project
			// overrides OrganisationId and supplies the names and slug. Task and stage names are
			// fetched only when the caller left them empty.
			if (userTimer.ProjectId > 0)
			{
				var project = _db.Projects.GetById(organisationId, userTimer.ProjectId, false, false, false);

				timerEntity.ProjectId = userTimer.ProjectId;
				if (project != null)
				{
					timerEntity.OrganisationId = project.OrganisationId;
					timerEntity.OrganisationName = project.Organisation.Name;

					timerEntity.ProjectId = project.Id;
					timerEntity.ProjectName = project.Name;
					// The caller's object is mutated and returned, not the stored entity.
					userTimer.ProjectName = project.Name; //for the view - not saved to timer
					timerEntity.OrganisationSlug = project.Organisation.Slug;
				}
				else
				{
					timerEntity.ProjectName = userTimer.ProjectName; //probably erroring but better than nothing
				}

				if (userTimer.TaskId > 0)
				{
					if (string.IsNullOrEmpty(userTimer.TaskName))
					{
						var task = _db.Tasks.GetById(organisationId, userTimer.TaskId);
						if (task != null)
						{
							timerEntity.TaskId = task.Id;
							timerEntity.TaskName = task.Name;
						}
					}
					else
					{
						timerEntity.TaskId = userTimer.TaskId;
						timerEntity.TaskName = userTimer.TaskName;
					}
				}

				if (userTimer.StageId > 0)
				{
					if (string.IsNullOrEmpty(userTimer.StageName))
					{
						var stage = _db.Stages.GetById(organisationId, userTimer.StageId);
						if (stage != null)
						{
							timerEntity.StageId = stage.Id;
							timerEntity.StageName = stage.Name;
						}
					}
					else
					{
						timerEntity.StageId = userTimer.StageId;
						timerEntity.StageName = userTimer.StageName;
					}
				}
			}

			// A missing GroupId gets a new Guid, which is copied back so later calls join the same
			// group.
			if (userTimer.GroupId == null)
			{
				timerEntity.GroupId = Guid.NewGuid().ToString();
				userTimer.GroupId = timerEntity.GroupId;
			}
			else
			{
				timerEntity.GroupId = userTimer.GroupId;
			}
			
			_table.UserTimers.AddTimer(organisationId, timerEntity);

			return userTimer;
		}

		/// <summary>
		/// Rows are read under the base's UserName, and grouping uses the full descriptive key. If
		/// rows disagree on any label, several results appear, but each is computed over every row
		/// of the GroupId and only the first is returned. An empty group gives null.
		/// </summary>
		private UserTimer GetUserTimerByGroupId(string groupId)
		{
			var allTimers = _table.UserTimers.GetTimersByGroupId(UserName, groupId).ToList();

			if (allTimers == null)
				return null;

			var allGroups = allTimers.GroupBy(
					t => (new
					{
						t.GroupId,
						t.Text,
						t.UserName,
						t.ProjectId,
						t.ProjectName,
						t.OrganisationId,
						t.OrganisationName,
						t.OrganisationSlug,
						t.StageName,
						t.StageId,
						t.TaskId,
						t.TaskName
					}))
				.Select(g => new { g, currentGroup = allTimers.Where(d => d.GroupId == g.Key.GroupId).ToList() })
				.Where(a => CalculateRunningTime(a.currentGroup, a.g.Sum(c => c.Duration)) <= TimeSpan.MaxValue.TotalSeconds)
				.Select(s => new UserTimer
				{
					GroupId = s.g.Key.GroupId,
					Text = s.g.Key.Text,
					Duration = CalculateRunningTime(s.currentGroup, s.g.Sum(c => c.Duration)),
					IsRunning = IsRunning(s.currentGroup),
					StartDate = getFirstItemInGroup(s.currentGroup).StartDate,
					EndDate = getLastItemInGroup(s.currentGroup).EndDate,
					DurationDisplay = DurationDisplay(CalculateRunningTime(s.currentGroup, s.g.Sum(c => c.Duration))),
					Details = GetDetails(s.currentGroup),
					UserName = s.g.Key.UserName,
					OrganisationId = s.g.Key.OrganisationId,
					OrganisationName = s.g.Key.OrganisationName,
					OrganisationSlug = s.g.Key.OrganisationSlug,
					ProjectId = s.g.Key.ProjectId,
					ProjectName = s.g.Key.ProjectName,
					StageName = s.g.Key.StageName,
					StageId = s.g.Key.StageId,
					TaskId = s.g.Key.TaskId,
					TaskName = s.g.Key.TaskName,
					IsToday = HasTimerBeenRunToday(s.currentGroup)
				})
				.ToList();

			return allGroups.FirstOrDefault();
		}

		private string GetDetails(List<DomainModel> userTimers)
		{
			// The earliest-created row's start, in the user's time zone, formatted as two-digit
			// day, abbreviated month and four-digit year under the current culture.
			return string.Format("{0}", (getFirstItemInGroup(userTimers).StartDate.AsLocalTime(CurrentUser.TimezoneId)).ToString("dd MMM yyyy"));
		}

		/// <summary>
		/// True when any row in the list is running; an empty list is false.
		/// </summary>
		private bool IsRunning(List<DomainModel> userTimers)
		{
			if (userTimers.Where(a => a.IsRunning).FirstOrDefault() != null)
			{
				return true;
			}

			return false;
		}

		private bool DurationTooLarge(double seconds)
		{
			// The limit is 86400 s in either sign, and exactly one day is allowed.
			return 1 * 24 * 3600 < Math.Abs(seconds);
		}

		/// <summary>
		/// Renders days, hours and minutes with localized labels; seconds never appear. Totals
		/// under a minute show as "&lt; 1" plus the minute label. Example: 3720 s is 1 hour 2
		/// minutes, formatted from Strings.hour and Strings.mins.
		/// </summary>
		private static string DurationDisplay(double seconds)
		{
			if (TimeSpan.MaxValue.TotalSeconds <= seconds)
				return "Too long";

			var ts = TimeSpan.FromSeconds(seconds);
			// seconds + (60 - seconds) is 60, so when only whole hours and more than ten seconds
			// are present, one minute is added. Example: 45 s becomes 105 s and shows as 1 minute;
			// 3645 s shows as 1 hour 1 minute.
			if (ts.Seconds > 10 && ts.Minutes < 1)
				ts = ts.Add(TimeSpan.FromSeconds(seconds + (60 - seconds)));


			var display = "";

			if (ts.Hours > 0)
			{
				if (ts.Hours == 1)
				{
					if (ts.Minutes < 1)
						display = string.Format("{0} {1}", ts.Hours, Strings.hour);
					else
					{
						if (ts.Minutes == 1)
						{
							display = string.Format("{0} {2} {1} {3}", ts.Hours, ts.Minutes, Strings.hour, Strings.min);
						}
						else
						{
							display = string.Format("{0} {2} {1} {3}", ts.Hours, ts.Minutes, Strings.hour, Strings.mins);
						}
					}
				}
				else
				{
					if (ts.Minutes < 1)
						display = string.Format("{0} {1}", ts.Hours, Strings.hours);
					else
					{
						if (ts.Minutes == 1)
						{
							display = string.Format("{0} {2} {1} {3}", ts.Hours, ts.Minutes, Strings.hours, Strings.min);
						}
						else
						{
							display = string.Format("{0} {2} {1} {3}", ts.Hours, ts.Minutes, Strings.hours, Strings.mins);
						}
					}
				}
			}
			else
			{
				if (ts.Minutes < 1)
					display = string.Format("< 1 {0}", Strings.min);
				else
				{
					if (ts.Minutes == 1)
					{
						display = string.Format("{0} {1}", ts.Minutes, Strings.min);
					}
					else
					{
						display = string.Format("{0} {1}", ts.Minutes, Strings.mins);
					}
				}
			}

			// Days go in front of the hour and minute text, e.g. 90000 s gives 1 day followed by 1
			// hour, using Day or Days by count.
			if (ts.Days > 0)
			{
				display = string.Format("{0} {1} {2}", ts.Days, ts.Days > 1 ? Strings.Days : Strings.Day, display);
			}


			return display;
		}

		/// <summary>
		/// The earliest by CreatedOn, or null for an empty list.
		/// </summary>
		private DomainModel getFirstItemInGroup(List<DomainModel> userTimers)
		{
			return userTimers.OrderBy(t => t.CreatedOn).FirstOrDefault();
		}

		/// <summary>
		/// The latest by CreatedOn, or null for an empty list. CalculateRunningTime treats this row
		/// as the running one.
		/// </summary>
		private DomainModel getLastItemInGroup(List<DomainModel> userTimers)
		{
			return userTimers.OrderByDescending(t => t.CreatedOn).FirstOrDefault();
		}

		/// <summary>
		/// A stopped group returns its stored sum. A running group adds whole seconds since the
		/// latest-created row's start. Example: stored 450 with a segment started 120 s ago gives
		/// 570.
		/// </summary>
		private double CalculateRunningTime(List<DomainModel> userTimers, double totalseconds)
		{
			double runningTime = 0;
			if (!IsRunning(userTimers))
			{
				runningTime = totalseconds;
			}
			else
			{
				var runningRecord = getLastItemInGroup(userTimers);
				runningTime = Math.Round(DateTime.UtcNow.Subtract(runningRecord.StartDate).TotalSeconds, 0);
				runningTime = runningTime + totalseconds;
			}

			return runningTime;
		}

		private string timerIsRunningCacheKey(string username)
		{
			// One key per user, shared by every method that clears it and by IsAnyTimerRuning that
			// fills it.
			return string.Format("usertimer_isrunning_{0}", username);
		}

		/// <summary>
		/// Lists an organisation's projects with status Current or Ideas, labelled with that
		/// organisation's name and id, sorted by organisation and then by name.
		/// </summary>
		public IList<UserOrganisationProject> GetUserOrganisationProjects(long organisationId, string userName, bool includeOffice)
		{
			var organisationProjects = new List<UserOrganisationProject>();
			var organisation = _db.Organisations.GetById(organisationId);

			var organisiationAndItsProjects = _db.Projects.All(organisation.Id)
				.Where(p => p.StatusTypeId == (long)StatusType.Current || p.StatusTypeId == (long)StatusType.Ideas)
				.OrderBy(p => p.Name)
				.ToList();
			organisationProjects.AddRange(organisiationAndItsProjects.Select(p => new UserOrganisationProject
			{
				Id = p.Id,
				Name = p.Name,
				Number = p.Number,
				Organisation = organisation.Name,
				OrganisationId = organisation.Id
			}));

			return organisationProjects.OrderBy(p => p.Organisation).ThenBy(p => p.Name).ToList();
		}

		public IList<UserOrganisation> GetUserOrganisationsForLinkedProjects(string userName)
		{
			// Each of the user's active organisations is listed with its Current or Ideas projects
			// sorted by name. Projects is a lazy projection over an already loaded list.
			var userOrganisations = _db.Organisations.GetUserActiveOrganisations(userName)
				.Select(o => new UserOrganisation { Id = o.Id, Name = o.OrganisationName, Slug = o.Slug }
				).ToList();

			userOrganisations.ForEach(o =>
				{
					var projectsInOrganisation = _db.Projects.All(o.Id)
						.Where(p => p.StatusTypeId == (long)StatusType.Current || p.StatusTypeId == (long)StatusType.Ideas)
						.OrderBy(p => p.Name)
						.ToList();
					o.Projects = projectsInOrganisation.Select(p => new UserProject { Id = p.Id, Name = p.Name });
				}
			);
			return userOrganisations;
		}
		#endregion
	}


}
