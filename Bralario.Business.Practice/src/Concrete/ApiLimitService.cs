/*
 * Counts API calls per application per UTC hour in the shared application cache and moves finished
 * hours into table storage. Each counter's key is "api_limit_", the application id, "_" and a
 * ten-digit yyyyMMddHH stamp, so a new counter starts every hour. Increment, IsExceeded and Flush
 * take the lock on this instance's locker object, while GetCurrentRate reads without it. Flush
 * copies each counter from an earlier hour into history and removes it from the cache, and
 * GetHistory reads those stored rows back.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Resources;
using Bralario.Business.Practice.Abstract;
using Bralario.Models.Share;

namespace Bralario.Business.Practice.Concrete
{
    public class ApiLimitService : IApiLimitService
    {
        private ITableUnitOfWork _table;
        
        /// <summary>
        /// lock object for the rate cache
        /// </summary>
        protected object locker = new object();

        public ApiLimitService(ITableUnitOfWork table)
        {
            _table = table;
        }

        public void Increment(long applicationId)
        {
            lock (locker)
            {
                try
                {
                    string dateStamp = DateTime.UtcNow.ToString("yyyyMMddHH");

                    // The first delegate creates a counter with Count 1 when the key is absent,
                    // and the second adds one to an existing counter. The key has the same form
                    // that GetCacheKey builds. Any exception is logged here instead of reaching
                    // the caller.
                    ApplicationDataCache.SetOrCreateHours("api_limit_" + applicationId + "_" + dateStamp, 24,
                        () => new ApiLimit()
                        {
                            ApplicationId = applicationId,
                            DateStamp = dateStamp,
                            Count = 1
                        },
                        (cachedObject) =>
                        {
                            cachedObject.Count = cachedObject.Count + 1;
                            return cachedObject;
                        });
                }
                catch(Exception e)
                {
                    TraceLogger.LogException(e);
                }
            }
        }

        /// <summary>
        /// Only the current hour's counter is checked. After 5000 calls in an hour Count is 5000
        /// and the result is false; the 5001st call makes it true. A missing counter or any
        /// exception also gives false.
        /// </summary>
        public bool IsExceeded(long applicationId)
        {
            lock (locker)
            {
                try
                {
                    ApiLimit rate = ApplicationDataCache.GetOrDefault<ApiLimit>(GetCacheKey(applicationId),
                        () => null);

                    if(rate != null && rate.Count > 5000)
                    {
                        return true;
                    }

                    return false;
                }
                catch (Exception)
                {
                    // if an error
                    return false;
                }
            }
        }

        public void Flush()
        {
            lock (locker)
            {
                // get a list of all the keys
                List<string> keys =
                    ApplicationDataCache.StartsWith("api_limit_");

                // create a timestamp to use for comparison on what is current
                string dateStamp = DateTime.UtcNow.ToString("yyyyMMddHH");

                // iterate over keys, excluding those for the current hour
                foreach (string key in keys.Where(s => !s.EndsWith(dateStamp)))
                {
                    // A listed key may hold no value when read. Such keys are skipped and not
                    // cleared.
                    ApiLimit limit = ApplicationDataCache.GetOrDefault<ApiLimit>(key, () => null);

                    if (limit != null)
                    {
                        // store the limit object in the table
                        _table.ApiLimits.AddHistoryLimit(limit);

                        // clear it out
                        ApplicationDataCache.Clear(key);
                    }
                }

            }
        }

        public IList<ApiLimit> GetHistory(long applicationId)
        {
            return _table.ApiLimits.GetApplicationHistory(applicationId);
        }

        /// <summary>
        /// Returns 0 when the application has no counter for the current UTC hour, including just
        /// after the hour rolls over.
        /// </summary>
        public int GetCurrentRate(long applicationId)
        {
            ApiLimit limit = ApplicationDataCache.GetOrDefault<ApiLimit>(GetCacheKey(applicationId), () => null);

            if (limit != null)
            {
                return limit.Count;
            }

            return 0;
        }

        private string GetCacheKey(long applicationId)
        {
            string dateStamp = DateTime.UtcNow.ToString("yyyyMMddHH");
            return "api_limit_" + applicationId + "_" + dateStamp;
        }
    }
}
