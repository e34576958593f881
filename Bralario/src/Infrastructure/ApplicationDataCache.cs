/*
 * Wraps two lazily created caches and a blob store behind one static facade. Cache is an
 * ApplicationCacheRedisAdapter, or an ApplicationCacheMinimalCacheAdapter when the MinimalCache
 * setting is "true". InMemoryCache is an ApplicationCacheInMemoryAdapter, or a minimal adapter
 * under the same setting. Most methods pass straight to Cache, the InMemory* methods to
 * InMemoryCache, and the Blob* methods to the static ApplicationCacheBlobAdapter. Clear,
 * ClearStartsWith, Exists and StartsWith reach both caches, and IfGet tries the in-memory cache
 * before the shared one. The conditional variants skip caching entirely when their flag is false.
 */
using Microsoft.ApplicationInsights;
using Newtonsoft.Json;
using Bralario.Infrastructure.Concrete;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Runtime.Caching;


namespace Bralario.Infrastructure
{
    public class ApplicationDataCache
    {
        /// <summary>
        /// The shared cache instance. Only the Cache getter assigns it, so it keeps one instance
        /// for the life of the AppDomain.
        /// </summary>
        private static IApplicationCache _cache = null;
        private static IApplicationCache _inMemoryCache = null;
        /// <summary>
        /// One lock guards the creation of both caches, so their getters also wait on each other.
        /// </summary>
        static object lockObject = new object();

        private static IApplicationCache Cache
        {
            get
            {
                // The lock is taken on every read, not only on first use, so every cache call
                // briefly serializes here.
                lock (lockObject)
                {


                    if (_cache == null)
                    {
                        // The setting must equal "true" exactly. Any other value, or a missing
                        // key, picks the redis adapter. Because the choice is made once, changing
                        // the setting later has no effect on an instance that already exists.
                        if (ConfigurationManager.AppSettings["MinimalCache"] == "true")
                        {
                            TraceLogger.LogTrace("Warning: Exception Using minimal cache !!!! ");
                            _cache = new ApplicationCacheMinimalCacheAdapter();
                        }
                        else
                        {
                            TraceLogger.LogTrace("Using standard redis cache");
                            _cache = new ApplicationCacheRedisAdapter("Bralario");
                        }
                    }
                    return _cache;
                }
            }
        }

        /// <summary>
        /// Returns the same instance every other method uses, and creates it if no call has done so
        /// yet.
        /// </summary>
        public static IApplicationCache TestOnlyGetCache()
        {
            return Cache;
        }

        private static IApplicationCache InMemoryCache
        {
            get
            {       
                lock (lockObject)
                {
                    if (_inMemoryCache == null)
                    {
                        // This reads the same setting as Cache. In minimal mode each cache still
                        // gets its own separate minimal adapter instance.
                        if (ConfigurationManager.AppSettings["MinimalCache"] == "true")
                        {
                            TraceLogger.LogTrace("Warning Exception Using minimal cache !!!! ");
                            _inMemoryCache = new ApplicationCacheMinimalCacheAdapter();
                        }
                        else
                        {
                            TraceLogger.LogTrace("Using standard memory cache");
                            _inMemoryCache = new ApplicationCacheInMemoryAdapter();
                        }
                    }
                    return _inMemoryCache;
                }
            }
        }

        public static T GetOrAdd<T>(string key, Func<T> get) where T : class
        {
            return Cache.GetOrAdd(key, get);
        }


        /// <summary>
        /// When shouldCache is false, get runs on every call and nothing is stored. Any exception
        /// it throws is logged and null is returned. When shouldCache is true, exceptions are not
        /// caught here and behave as Cache.GetOrAdd lets them.
        /// </summary>
        public static T GetOrAddWithCachingCondition<T>(string key, bool shouldCache, Func<T> get) where T : class
        {
            if (shouldCache)
            {
                return Cache.GetOrAdd(key, get);
            }
            else
            {
                try
                {
                    return get();
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    return null;
                }
            }
        }

        public static T GetOrAddSemiPermanent<T>(string key, Func<T> get) where T : class
        {
            return Cache.GetOrAddSemiPermanent(key, get);
        }

        public static T GetOrAddShort<T>(string key, Func<T> get) where T : class
        {
            return Cache.GetOrAddShort(key, get);
        }

        /// <summary>
        /// Same bypass rule as GetOrAddWithCachingCondition, but the cached path uses the short
        /// expiry.
        /// </summary>
        public static T GetOrAddWithCachingConditionShort<T>(string key, bool shouldCache, Func<T> get) where T : class
        {
            if (shouldCache)
            {
                return Cache.GetOrAddShort(key, get);
            }
            else
            {
                try
                {
                    return get();
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    return null;
                }
            }
        }


        /// <summary>
        /// Same bypass rule, with an expiry of the given number of seconds when caching.
        /// </summary>
        public static T GetOrAddWithCachingConditionSeconds<T>(string key, int seconds, bool shouldCache, Func<T> get) where T : class
        {
            if (shouldCache)
            {
                return Cache.GetOrAddSeconds(key, seconds, get);
            }
            else
            {
                try
                {
                    return get();
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    return null;
                }
            }
        }

        public static T GetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class
        {
            return Cache.GetOrAddSeconds(key, seconds, get);
        }

        /// <summary>
        /// Same bypass rule, with an expiry of the given number of minutes when caching.
        /// </summary>
        public static T GetOrAddWithCachingConditionMinutes<T>(string key, int minutes, bool shouldCache, Func<T> get) where T : class
        {
            if (shouldCache)
            {
                return Cache.GetOrAddMinutes(key, minutes, get);
            }
            else
            {
                try
                {
                    return get();
                }
                catch (Exception ex)
                {
                    TraceLogger.LogException(ex);
                    return null;
                }
            }
        }

        public static T GetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class
        {
            return Cache.GetOrAddMinutes(key, minutes, get);
        }

        public static T GetOrAddDays<T>(string key, int days, Func<T> get) where T : class
        {
            return Cache.GetOrAddDays(key, days, get);
        }

        public static void SetOrCreateHours<T>(string key, int hours, Func<T> onCreated, Func<T, T> onFound) where T : class
        {
            Cache.SetOrCreateHours(key, hours, onCreated, onFound);
        }


        public static T GetOrDefault<T>(string key, Func<T> get) where T : class
        {
            return Cache.GetOrDefault(key, get);
        }

        /// <summary>
        /// Reads the value as object and then casts it. A missing entry gives null, but a stored
        /// value of another type throws InvalidCastException instead of returning null. Only the
        /// shared cache is read, so values set through InMemorySet* are not found here.
        /// </summary>
        public static T Get<T>(string key) where T : class
        {
            object obj = Cache.Get<object>(key);
            if (obj != null)
            {
                return (T)obj;
            }
            return null;
        }

        public static void Set<T>(string key, T value) where T : class
        {
            Cache.Set(key, value);
        }
        public static void SetMinutes<T>(string key, T value, int minutes) where T : class
        {
             Cache.SetMinutes(key, value, minutes);
        }

        public static void SetSemiPermanent<T>(string key, T value) where T : class
        {
            Cache.SetSemiPermanent(key, value);
        }

        /// <summary>
        /// Removes the key from the shared cache first and then from the in-memory cache. Blob
        /// entries are not touched.
        /// </summary>
        public static void Clear(string key)
        {
            Cache.Clear(key);

            InMemoryCache.Clear(key);
        }

        public static void ClearStartsWith(string startOfKey)
        {
            Cache.ClearStartsWith(startOfKey);

            InMemoryCache.ClearStartsWith(startOfKey);
        }

        /// <summary>
        /// Merges matching keys from both caches, with shared-cache keys first. A key held in both
        /// caches appears twice, because duplicates are not removed. A null list from the shared
        /// cache is skipped.
        /// </summary>
        public static List<string> StartsWith(string startOfKey)
        {
            List<string> keys = new List<string>();

            if (Cache != null)
            {
                List<string> cacheKeys = Cache.StartsWith(startOfKey);
                if (cacheKeys != null)
                {
                    keys.AddRange(cacheKeys);
                }
            }

            if (InMemoryCache != null)
            {
                keys.AddRange(InMemoryCache.StartsWith(startOfKey));
            }
            return keys;
        }



        /// <summary>
        /// Short-circuits, so the in-memory cache is only asked when the shared cache reports no
        /// entry.
        /// </summary>
        public static bool Exists(string key)
        {
            return Cache.Exists(key) || InMemoryCache.Exists(key);
        }

        public static bool InMemoryExists(string key)
        {
            return InMemoryCache.Exists(key);
        }


        /// <summary>
        /// A non-null in-memory hit runs action with that value and the shared cache is never
        /// consulted. Otherwise Cache.IfGet decides whether action runs.
        /// </summary>
        public static void IfGet<T>(string key, Action<T> action) where T : class
        {
            T value = InMemoryCache.Get<T>(key);

            if (value != null)
            {
                action(value);
            }
            else
            {
                Cache.IfGet(key, action);
            }
        }

        /// <summary>
        /// The InMemory* methods touch only the in-memory cache. Get and the plain GetOrAdd family
        /// never see these entries, but Clear, Exists and StartsWith do.
        /// </summary>
        public static T InMemoryGetOrAddSeconds<T>(string key, int cacheIntervalInSeconds, Func<T> getExpensiveObject) where T : class
        {
            return InMemoryCache.GetOrAddSeconds(key, cacheIntervalInSeconds, getExpensiveObject);
        }

        public static T InMemoryGetOrAddShort<T>(string key, Func<T> get) where T : class
        {
            return InMemoryCache.GetOrAddShort(key, get);
        }


        public static T InMemoryGetOrAdd<T>(string key, Func<T> get) where T : class
        {
            return InMemoryCache.GetOrAdd(key, get);
        }

        public static T InMemoryGetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class
        {
            return InMemoryCache.GetOrAddMinutes(key, minutes, get);
        }

        public static T InMemoryGetOrDefault<T>(string key, Func<T> get) where T : class
        {
            return InMemoryCache.GetOrDefault(key, get);
        }

        public static void InMemorySetMinutes<T>(string key, T value, int minutes) where T : class
        {
            InMemoryCache.SetMinutes(key, value, minutes);
        }

        public static void InMemorySetSeconds<T>(string key, T value, int seconds) where T : class
        {
            InMemoryCache.SetSeconds(key, value, seconds);
        }

        /// <summary>
        /// Prefixes the key only when MultiTenantDemo is "true". For example, key "rates" with
        /// server "web1" becomes "web1_rates". Otherwise the key is returned unchanged.
        /// </summary>
        public static string AddServerNameToKey(string key, string serverName)
        {
            if (ConfigurationManager.AppSettings["MultiTenantDemo"] == "true")
            {
                return string.Format("{0}_{1}", serverName, key);
            }

            return key;
        }


        #region BlobCache

        /// <summary>
        /// The Blob methods call static members of ApplicationCacheBlobAdapter and are independent
        /// of both caches above. Clear and ClearStartsWith do not reach blobs, so blob entries need
        /// BlobClear or BlobClearStartsWith.
        /// </summary>
        public static T BlobGetOrAdd<T>(string key, Func<T> get) where T : class, new()
        {
            return Concrete.ApplicationCacheBlobAdapter.GetOrAdd(key, get);
        }

        public static T BlobGetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class, new()
        {
            return Concrete.ApplicationCacheBlobAdapter.GetOrAddSeconds(key, seconds, get);
        }


        public static T BlobGetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class, new()
        {
            return Concrete.ApplicationCacheBlobAdapter.GetOrAddMinutes(key, minutes, get);
        }


        public static void BlobSet<T>(string key, T value) where T : class
        {
            Concrete.ApplicationCacheBlobAdapter.Set(key, value);
        }

        public static void BlobSetMinutes<T>(string key, T value, int minutes) where T : class, new()
        {
            Concrete.ApplicationCacheBlobAdapter.SetMinutes(key, value, minutes);
        }

        public static T BlobGetOrDefault<T>(string key, Func<T> get) where T : class
        {
            return Concrete.ApplicationCacheBlobAdapter.GetOrDefault(key, get);
        }

        public static T BlobGet<T>(string key) where T : class, new()
        {
            return Concrete.ApplicationCacheBlobAdapter.Get<T>(key);
        }

        public static void BlobClear(string key)
        {
            Concrete.ApplicationCacheBlobAdapter.Clear(key);
        }

        public static void BlobClearStartsWith(string startOfKey)
        {
            Concrete.ApplicationCacheBlobAdapter.ClearStartsWith(startOfKey);
        }

        public static bool BlobExists(string key)
        {
            return Concrete.ApplicationCacheBlobAdapter.Exists(key);
        }

        public static List<string> BlobStartsWith(string startOfKey)
        {
            return Concrete.ApplicationCacheBlobAdapter.StartsWith(startOfKey);
        }

        public static void ClearExpiredBlobs()
        {
            Concrete.ApplicationCacheBlobAdapter.ClearExpiredBlobs();
        }

        #endregion
    }
}
