/*
 * Manages running and stopped user timers in Azure Table Storage through the generic table storage
 * repository. Most reads start from Query(userName) and narrow it with Equal filters on timer
 * fields. DeleteUser removes by PartitionKey equal to the user name, so a user's timers share one
 * partition. GetPaged adds an application cache in front of the per-user query.
 */
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    public class UserTimerRepository : TableStorageRepository<UserTimer>, IUserTimerRepository
    {
        public UserTimerRepository(CloudTable table)
            : base(table)
        {

        }

        public UserTimer AddTimer(long organisationId, UserTimer userTimer)
        {
            userTimer.OrganisationId = organisationId;
            // CreatedOn takes the caller's StartDate rather than the insert time.
            userTimer.CreatedOn = userTimer.StartDate; //to set dates in ASC Order
            this.Add(userTimer);
            return userTimer;
        }

        public UserTimer GetById(string id)
        {
            return this.FindByUniqueId(id);
        }

        public void Delete(UserTimer userTimer)
        {
            this.Remove(userTimer);
        }
        
        public void DeleteUser(string userName)
        {
            // Deletes every entity in the user's partition in batches rather than one request per
            // timer.
            this.RemoveAllByBatches(x => x.PartitionKey == userName);
        }

        public void Update(UserTimer userTimer)
        {
            this.Set(userTimer);
        }

        public IList<UserTimer> GetTimersByGroupId(string userName, string groupId)
        {
            return this.Query(userName).Equal(x => x.GroupId, groupId).ToList();
        }

        public IList<UserTimer> GetRunningTimerByGroupId(string userName, string groupId)
        {
            return
                this.Query(userName).Equal(x => x.GroupId, groupId).Equal(x => x.IsRunning, true).ToList();
        }

        /// <summary>
        /// Despite the name, only timers with IsRunning true are returned, and they come from all
        /// users because the query is not limited to one user.
        /// </summary>
        public IList<UserTimer> GetAllTimers()
        {
            return
                this.All().Equal(x => x.IsRunning, true).ToList();
        }

        [Obsolete]
        public IList<UserTimer> GetAllTimersForUser(string userName)
        {
            return this.Query(userName).ToList();
        }

        public IList<UserTimer> GetAllTimersForUser(long organisationId, string userName)
        {
            return this.Query(userName).Equal(x => x.OrganisationId, organisationId).ToList();
        }

        public IList<UserTimer> GetTimersForUserForTask(string userName, long taskId)
        {
            return this.Query(userName).Equal(x => x.TaskId, taskId).ToList();
        }

        /// <summary>
        /// The factory loads every timer for the user under the key user_timers_paged_{userName}.
        /// Later calls with the same user name get the cached list, so timers added since are
        /// missing until that key is cleared. The page argument does not change the result.
        /// </summary>
        public IList<UserTimer> GetPaged(string userName, int page)
        {
            var cacheKey = string.Format("user_timers_paged_{0}", userName);
            var timers = ApplicationDataCache.GetOrAdd(cacheKey, () => this.Query(userName).ToList());
            if (timers == null) return null;

            return timers;
        }

        public IList<UserTimer> GetRunningTimersByUser(string userName)
        {
            return this.Query(userName).Equal(x => x.IsRunning, true).ToList();
        }

        /// <summary>
        /// The range is half-open on StartDate: greater than or equal to fromDateUtc and strictly
        /// less than toDateUtc. So a range from one Monday midnight to the next includes a timer
        /// started at the first midnight but not one started at the second.
        /// </summary>
        public IList<UserTimer> GetWeeklyUserTimerByUserName(string userName, DateTime fromDateUtc, DateTime toDateUtc)
        {
            string fromDateFilterCondition = TableQuery.GenerateFilterConditionForDate("StartDate", QueryComparisons.GreaterThanOrEqual, fromDateUtc);
            string toDateFilterCondition = TableQuery.GenerateFilterConditionForDate("StartDate", QueryComparisons.LessThan, toDateUtc);
            string combinedQuery = TableQuery.CombineFilters(fromDateFilterCondition, "and", toDateFilterCondition);

            return this.Query(userName).Where(combinedQuery).ToList();
        }


    }

}
