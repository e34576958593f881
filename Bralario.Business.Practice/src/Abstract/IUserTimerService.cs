/*
 * Declares the operations on user timers. These cover adding, starting, stopping, updating and
 * deleting a timer, listing running, paused and weekly unapplied timers, and linking timers to
 * projects and organisations. Two UserTimer types are in use: the alias at the top binds UserTimer
 * to Bralario.Business.Practice.Models, while GetTimersByGroupId and UpdateTime name
 * Bralario.Models.UserTimer in full. Some members are keyed by userName alone and others also by
 * organisationId.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using UserTimer = Bralario.Business.Practice.Models.UserTimer;
using WeeklyUserTimer = Bralario.Business.Practice.Models.WeeklyUserTimer;

namespace Bralario.Business.Practice.Abstract
{
    public interface IUserTimerService
    {
        /// <summary>
        /// Add takes an organisationId, while Start, Stop, Update and Delete take only the timer
        /// object.
        /// </summary>
        UserTimer Add(long organisationId, UserTimer userTimer);
        UserTimer Start(UserTimer userTimer);
        UserTimer Stop(UserTimer userTimer);
        UserTimer Update(UserTimer userTimer);
        void Delete(UserTimer userTimer);
        IList<UserTimer> GetAllUserTimerByUserName(string userName);
        IList<WeeklyUserTimer> GetUnappliedTimersForWeek(long organisationId, string userName, DateTime date);
        IList<WeeklyUserTimer> GetWeeklyUserTimerByGroupId(string userName, string groupId);

        IList<UserTimer> GetAllRunningByUsername(long organisationId, string userName);
        /// <summary>
        /// Takes no user or organisation, unlike GetAllRunningByUsername.
        /// </summary>
        IList<UserTimer> GetAllRunningTimers();

        /// <summary>
        /// Gets a paginated list of timers for the specified user
        /// </summary>
        /// <param name="page">Page number to retrieve. First Page = 1</param>
        PagingList<UserTimer> GetPagedPausedTimers(long organisationId, string userName, int page, DateTime? date = null);


        void SetUserTimerAsRead(string userName, string id, string timesheetGroupId);
        bool IsAnyTimerRuning(string userName);
        UserTimer ChangeProject(UserTimer userTimer);
        IList<UserOrganisation> GetUserOrganisationsForLinkedProjects(string userName);
        IList<UserOrganisationProject> GetUserOrganisationProjects(long organisationId, string userName, bool includeOffice);
        IList<Bralario.Models.UserTimer> GetTimersByGroupId(string username, string groupId);

        /// <summary>
        /// Identifies the timer by a string id and takes the duration as a double. It returns the
        /// Bralario.Models type, not the aliased one.
        /// </summary>
        Bralario.Models.UserTimer UpdateTime(string id, double duration);

        void StopExpiredTimers();
        /// <summary>
        /// Takes an OrganisationUser and a task id with the duration in seconds, not a timer.
        /// </summary>
        void AddDuration(OrganisationUser organisation, long taskId, double durationInSeconds);

        /// <summary>
        /// Overload of GetPagedPausedTimers that takes a UserTimerCriteria in place of a page
        /// number and optional date.
        /// </summary>
        PagingList<UserTimer> GetPagedPausedTimers(long organisationId, string userName, UserTimerCriteria criteria);
    }
}
