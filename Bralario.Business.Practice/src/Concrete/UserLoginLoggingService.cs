/*
 * Records at most one login entry per site slug and user per day in table storage, and reads back
 * the latest entry. Slug and user name are lowercased before every lookup and write, so entries
 * match regardless of case. The last known entry is cached for 20 minutes, so repeat requests in
 * the same day usually avoid a storage read.
 */
using System;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class UserLoginLoggingService: IUserLoginLoggingService
    {
        private ITableUnitOfWork _tableUnitOfWork;

        public UserLoginLoggingService(ITableUnitOfWork tableUnitOfWork)
        {
            _tableUnitOfWork = tableUnitOfWork;
        }

        public void TrackForCurrentUser(string slug)
        {
            slug = slug.ToLower();
            string username = _tableUnitOfWork.CurrentUser.UserName.ToLower();

            string cacheKey = $"user_login_log_{slug}--{username}";
            
            UserLoginLog userLoginLog = ApplicationDataCache.GetOrAddSeconds(
                cacheKey
                , 1200 //20 mins cache is enough
                , () =>
                {
                    UserLoginLog lastLog = _tableUnitOfWork.UserLoginLogs.Latest(slug, username);
                    // With no stored entry, a placeholder dated a day back makes the check below
                    // treat today as new. For example, a first visit at 09:00 gives a placeholder
                    // at 09:00 yesterday. Its date is before today, so an entry for today's
                    // midnight is added, while a later visit that day finds today's date and adds
                    // nothing.
                    if (lastLog == null)
                    {
                        lastLog = new UserLoginLog()
                        {
                            Slug = slug,
                            UserName = username,
                            Date = _tableUnitOfWork.CurrentUser.UserNow.AddDays(-1)//because we set date forward in Add call
                        };
                    }

                    return lastLog;
                });
            
            if (userLoginLog.Date.Date < _tableUnitOfWork.CurrentUser.UserNow.Date)
            {
                userLoginLog.Date = _tableUnitOfWork.CurrentUser.UserNow.Date;
                _tableUnitOfWork.UserLoginLogs.Add(userLoginLog.Slug, userLoginLog.UserName, userLoginLog.Date);
                
                // The updated entry is written back to the cache so that later calls on the same
                // day skip the add.
                ApplicationDataCache.Set(cacheKey, userLoginLog);
            }
        }
        
        public DateTime? LastAccessDate(string slug, string username)
        {
            // Null or empty input and a missing entry both give null.
            if (string.IsNullOrEmpty(slug) || string.IsNullOrEmpty(username))
            {
                return null;
            }
            
            slug = slug.ToLower();
            username = username.ToLower();
            
            UserLoginLog lastLog = _tableUnitOfWork.UserLoginLogs.Latest(slug, username);
            if (lastLog == null)
            {
                return null;
            }
            else
            {
                return lastLog.Date;
            }
        }
        
    }
}
