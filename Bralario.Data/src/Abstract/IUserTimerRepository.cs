/*
 * Declares management of user timers: add, update, delete one or all of a user's timers, and
 * lookups by id, group, user, task, page and weekly date range.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
	public interface IUserTimerRepository
	{
		UserTimer AddTimer(long organisationId, UserTimer userTimer);
		void Delete(UserTimer userTimer);
		/// <summary>
		/// Takes only a user name, with no timer.
		/// </summary>
		void DeleteUser(string userName);
		void Update(UserTimer userTimer);
		UserTimer GetById(string id);
		IList<UserTimer> GetTimersByGroupId(string userName, string groupId);
		IList<UserTimer> GetRunningTimerByGroupId(string userName, string groupId);
		IList<UserTimer> GetAllTimers();
		/// <summary>
		/// Marked Obsolete, so every call site draws a warning; the overload below adds
		/// organisationId.
		/// </summary>
		[Obsolete]
		IList<UserTimer> GetAllTimersForUser(string userName);
		IList<UserTimer> GetAllTimersForUser(long organisationId, string userName);
		IList<UserTimer> GetRunningTimersByUser(string userName);
		/// <summary>
		/// Paging is a single page number with no page size.
		/// </summary>
		IList<UserTimer> GetPaged(string userName, int page);
		IList<UserTimer> GetTimersForUserForTask(string userName, long taskId);
		/// <summary>
		/// The date parameters are named as UTC values.
		/// </summary>
		IList<UserTimer> GetWeeklyUserTimerByUserName(string userName, DateTime fromDateUtc, DateTime toDateUtc);
	}
}
