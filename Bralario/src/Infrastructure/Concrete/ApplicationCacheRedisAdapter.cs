/*
 * Caches values for one application in a two-level CacheManager cache: an in-process runtime cache
 * sits in front of Redis, and a Redis backplane links the two. GetCache builds that cache lazily,
 * once per process, and every instance shares it. The get-or-add and set methods prefix the
 * caller's key with the application name and read through the cache. On a miss they call the
 * supplied factory, then store the result through AddItemToCache with an absolute expiry and
 * record the key through UpdateRedisKeyList. The key index is either a process-wide dictionary or
 * a pipe-separated string kept in the cache itself, chosen once by GetUseKeyOfKeys. StartsWith and
 * ClearStartsWith read that index to find keys by prefix.
 */
using CacheManager.Core;
using CacheManager.Redis;
using KellermanSoftware.CompareNetObjects;
using Newtonsoft.Json;
using StackExchange.Redis;
using Bralario.Infrastructure.Models;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Web;

namespace Bralario.Infrastructure.Concrete
{
    public class ApplicationCacheRedisAdapter : IApplicationCache
    {
        /// <summary>
        /// None means the index mode is not decided yet; GetUseKeyOfKeys replaces it with
        /// RedisKeyOfKeys or InMemory on its first call.
        /// </summary>
        public enum KeyOfKeysUsage { None, RedisKeyOfKeys, InMemory }
        /// <summary>
        /// Name of the connection-strings entry that GetCache reads the Redis endpoint from.
        /// </summary>
        private static string RedisCacheConnectionString = "RedisCacheConnectionString";
        private static string AzureRedisCacheConnectionString = "AzureRedisCacheConnectionString";
        /// <summary>
        /// Prefix for every stored key; GetActualKey joins it to the caller's key with an
        /// underscore.
        /// </summary>
        private readonly string _applicationName = string.Empty;
        /// <summary>
        /// Sets how much of a key AddItemToCache keeps when it builds the command name for
        /// slow-store logging.
        /// </summary>
        private int _applicationNameLength = 1;
        /// <summary>
        /// Static, so all instances and all application names share one cache; only GetCache
        /// assigns it, under _cacheLockObject.
        /// </summary>
        private static ICacheManager<object> _Cache = null;
        private static Object _cacheLockObject = new Object();
        /// <summary>
        /// Shared by all instances and passed to the comparer in AddItemToCache's read-back check;
        /// each constructor adds DataRow again, which the set ignores as a duplicate.
        /// </summary>
        private static HashSet<Type> typesToIgnore = new HashSet<Type>();
        /// <summary>
        /// Public and static, so it can be set before first use; GetUseKeyOfKeys reads
        /// configuration only while this is still None.
        /// </summary>
        public static KeyOfKeysUsage useKeyOfKeys = KeyOfKeysUsage.None;
        /// <summary>
        /// Unprefixed key under which the pipe-separated key list is stored when the index lives in
        /// the cache.
        /// </summary>
        private readonly string _keysOfKey = "KeysOfKey";
        /// <summary>
        /// Per-instance store counter: it is reset after it passes 100, so the size check runs on
        /// every 101st store.
        /// </summary>
        protected long cacheStoreItem = 0;
        /// <summary>
        /// Maps each prefixed key to the UTC time it was last recorded in InMemory mode; each
        /// process has its own copy, so it lists only keys that this process wrote.
        /// </summary>
        private static ConcurrentDictionary<string, DateTime> keyDictionary = new ConcurrentDictionary<string, DateTime>();
        /// <summary>
        /// Per-instance count of index updates; it triggers the stale-key sweep every 10001
        /// updates.
        /// </summary>
        private long keyDictionaryUsage = 0;

        /// <summary>
        /// A null applicationName throws at the Length read below, so a name is required.
        /// </summary>
        public ApplicationCacheRedisAdapter(string applicationName)
        {
            _applicationName = applicationName;
            _applicationNameLength = _applicationName.Length;
            typesToIgnore.Add(typeof(DataRow));
        }

        /// <summary>
        /// Every call takes the lock, even after the cache exists. If parsing or connecting throws,
        /// _Cache stays null, so the next call tries again from the start. The host and port
        /// extracted below are used only for the trace line, while the connection itself uses the
        /// whole parsed options.
        /// </summary>
        public static ICacheManager<object> GetCache()
        {
           lock (_cacheLockObject)
           {
                if (_Cache == null)
                {
                    if (UnitTestDetector.IsInUnitTest)
                    {
                    }
                    TraceLogger.LogTrace("Using connection string " + ConfigurationManager.ConnectionStrings[RedisCacheConnectionString].ConnectionString, null, false);
                    var connectionOptions = ConfigurationOptions.Parse(ConfigurationManager.ConnectionStrings[RedisCacheConnectionString].ConnectionString);
                    string hostName;
                    int port;
                    // Only the first endpoint is inspected; an endpoint of any other type throws
                    // before a connection is attempted.
                    if (connectionOptions.EndPoints[0] is IPEndPoint)
                    {
                        var endPoint = (IPEndPoint)connectionOptions.EndPoints[0];
                        hostName = endPoint.Address.ToString();
                        port = endPoint.Port;
                    }
                    else if (connectionOptions.EndPoints[0] is DnsEndPoint)
                    {
                        var endPoint = (DnsEndPoint)connectionOptions.EndPoints[0];
                        hostName = endPoint.Host;
                        port = endPoint.Port;
                    }
                    else
                    {
                        TraceLogger.LogError("Unexpected endpoint " + connectionOptions.EndPoints.GetType(), null);
                        throw new InvalidOperationException("Redis connection string invalid");
                    }

                    TraceLogger.LogTrace($"ApplicationCacheRedisAdapter: hostname {hostName} port {port}", null, false);


                    // Connect blocks until the connection is made or fails; a failure propagates
                    // out of GetCache.
                    var multiplexer = ConnectionMultiplexer.Connect(connectionOptions, null);

                    // Reads check the in-process handle first, then Redis. Passing true marks the
                    // Redis handle as the backplane source, so other processes drop their
                    // in-process copies when a key changes. PreserveReferencesHandling.All writes
                    // $id/$ref markers, so shared and cyclic references in a value survive the
                    // JSON round trip.
                    _Cache = CacheFactory.Build("myCache", settings =>
                    {
                        settings.WithSystemRuntimeCacheHandle("inProcessCache")
                                .And

                               .WithRedisConfiguration("redis", multiplexer).WithMaxRetries(50)
                               .WithRetryTimeout(400) // timeout
                               .WithRedisBackplane("redis")
                               .WithRedisCacheHandle("redis", true)
                            .And
                            .WithJsonSerializer(
                                serializationSettings: new JsonSerializerSettings
                                {
                                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                                    PreserveReferencesHandling = PreserveReferencesHandling.All
                                },
                                deserializationSettings: new JsonSerializerSettings
                                {
                                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                                    PreserveReferencesHandling = PreserveReferencesHandling.All
                                });
                    });
                }
                // Returned inside the lock, so no caller can see the field while it is half built.
                return _Cache;
            }
        }

        /// <summary>
        /// Clears the shared static field without taking the lock; the next GetCache call on any
        /// instance builds a new cache and a new connection.
        /// </summary>
        public void DangerResetCache()
        {
            _Cache = null;
        }


        /// <summary>
        /// Reports whether a value, or the first element of a collection, comes from an assembly
        /// whose name contains "entityframework". It also checks the values of the readable
        /// properties, recursing with nestingLevel-1. AddItemToCache passes 2, so the item, its
        /// property values and their property values are checked, and a call with level 0 returns
        /// false.
        /// </summary>
        private bool IsItemEF(object item, int nestingLevel)
        {
            if (nestingLevel <= 0)
                return false;

            object theItem = item;
            // A string is IEnumerable as well, so for a string only its first character is
            // examined.
            IEnumerable enumerable = item as IEnumerable;

            if (enumerable != null)
            {
                // An empty collection leaves theItem null, and so counts as not EF.
                theItem = null;
                foreach (var obj in enumerable)
                {
                    theItem = obj;
                    break;
                }
            }

            if (theItem == null)
                return false;

            string asString = theItem.GetType().Assembly.ToString();
            if (asString.ToLower().Contains("entityframework"))
                return true;

            // Indexers are excluded, because GetValue with no index arguments cannot read them.
            IList<PropertyInfo> props = new List<PropertyInfo>(theItem
                            .GetType().GetProperties().Where(pt=>pt.CanRead)
                            .Where(p => p.GetIndexParameters().Length == 0));

            foreach (var prop in props)
            {
                // An exception thrown by a getter propagates out through AddItemToCache to the
                // calling method's catch block.
                var o = prop.GetValue(theItem, null);
                if (o != null)
                {
                    asString = o.GetType().Assembly.ToString();
                    if (asString.ToLower().Contains("entityframework"))
                        return true;

                    if(IsItemEF(o,nestingLevel-1))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes one item and, in debug mode or unit tests, also checks the value before storing
        /// and reads it back afterwards. Any throw here, including the EF rejection, reaches the
        /// public caller's catch block, so a freshly computed value is then lost and that caller
        /// returns null.
        /// </summary>
        private void AddItemToCache(CacheItem<object> storedItem)
        {

            DateTime startTime = DateTime.UtcNow;
            // The stopwatch starts before the EF check, so the 500 ms slow-store threshold
            // includes that reflection time.
            Stopwatch sw = Stopwatch.StartNew();

            // The EF check runs only in debug mode or unit tests; in other runs such values are
            // stored without this check.
            if (WellKnownConfig.OnDebugMode || UnitTestDetector.IsInUnitTest)
            {
                if (IsItemEF(storedItem.Value, 2))
                    throw new Exception("Can't store EF value in redis");
            }
            // CacheManager's Add does not overwrite an existing key, which is why the Set methods
            // remove the old entry first.
            GetCache().Add(storedItem);
            // Groups slow stores in the log. With application "shop" and key
            // "shop_order_12345_items", the first 24 characters are kept and digit runs become X,
            // giving "shop_order_X_items".
            string cmdName = Regex.Replace(storedItem.Key.Substring(0, Math.Min(storedItem.Key.Length, _applicationNameLength+20)), "[0-9]+", "X");
            if (sw.ElapsedMilliseconds > 500)
                TraceLogger.LogDependency("Redis", cmdName, storedItem.Key, startTime, sw.Elapsed, true);

            // Serializes the value only on sampled stores; the trace records the value type and
            // the current call stack when the JSON passes 5242880 characters.
            cacheStoreItem++;
            if (cacheStoreItem > 100)
            {
                cacheStoreItem = 0;
                if (storedItem.Value.ToJsonReferenceHandlingRecursive().Length > 5242880)
                {
                    TraceLogger.LogTrace("Cache storage too big for " + storedItem.Value.GetType(), null, false);
                    StackTrace stackTrace = new StackTrace();           // get call stack
                    TraceLogger.LogTrace("Cache storage too big for " + stackTrace.ToString(), null, false);
                }
            }
            // Reads the key back through the cache and compares the result with what was written.
            // The comparison ignores collection order, runtime types and the listed members,
            // treats null and empty strings as equal, and allows dates to differ by up to 10000
            // ms.
            if (WellKnownConfig.OnDebugMode || UnitTestDetector.IsInUnitTest)
            {

                var key = storedItem.Key;
                object got = GetCache()[key];

                var config = new ComparisonConfig();
                config.IgnoreCollectionOrder = true;
                config.IgnoreObjectTypes = true;
                config.MembersToIgnore.Add("_entityWrapper");
                config.MembersToIgnore.Add("OrganisationSlug");
                config.TypesToIgnore.AddRange(typesToIgnore.ToList());
                config.TreatStringEmptyAndNullTheSame = true;
                config.MaxMillisecondsDateDifference = 10000;
                config.MembersToIgnore.Add("BillingCurrency");

                CompareObjectResult res = storedItem.Value.CompareEx(got, config);

                // A mismatch is only logged in debug mode, but it throws in unit tests.
                if (res.AreEqual == false)
                {
                    if (got == null)
                    {
                        TraceLogger.LogTrace("Cache storage inconsistent between objects of type " + storedItem.GetType(), null, false);
                    }
                    else
                    {
                        TraceLogger.LogTrace("Cache storage inconsistent between objects of type " + got.GetType(), null, false);
                    }


                    if (UnitTestDetector.IsInUnitTest) throw new InvalidOperationException("Cache storage inconsistent between objects of type " + got?.GetType());
                }

                // In debug mode and unit tests the size check runs on every store, not only on the
                // sampled ones.
                if (storedItem.Value.ToJsonReferenceHandlingRecursive().Length > 5242880)
                {
                    TraceLogger.LogTrace("Cache storage too big for " + got?.GetType(), null, false);
                }
            }

        }


        /// <summary>
        /// Static, so the type is ignored by the read-back comparison of every instance from then
        /// on.
        /// </summary>
        public static void AddCompareTypeToIgnore(Type type)
        {
            typesToIgnore.Add(type);
        }

        /// <summary>
        /// Read-through with a 30-second absolute expiry. For application "shop", key "user_7" is
        /// looked up as "shop_user_7". A null from the factory is not cached, so the factory runs
        /// again on the next call. A stored value of another type fails the cast, which is logged,
        /// and the method returns null.
        /// </summary>
        public T GetOrAdd<T>(string key, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                {
                    return returnVal;
                }
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromSeconds(30));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetOrAdd, with a 3-day absolute expiry.
        /// </summary>
        public T GetOrAddSemiPermanent<T>(string key, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    return returnVal;
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromDays(3));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetOrAdd, with a 5-second absolute expiry.
        /// </summary>
        public T GetOrAddShort<T>(string key, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    return returnVal;
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromSeconds(5));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetOrAdd; the absolute expiry is the given number of seconds.
        /// </summary>
        public T GetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    return returnVal;
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromSeconds(seconds));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetOrAdd; the absolute expiry is the given number of minutes.
        /// </summary>
        public T GetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    return returnVal;
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromMinutes(minutes));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Same flow as GetOrAdd; the absolute expiry is the given number of days.
        /// </summary>
        public T GetOrAddDays<T>(string key, int days, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    return returnVal;
                returnVal = get();
                if (returnVal != null)
                {
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromDays(days));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Updates or creates an entry and returns nothing. A hit passes the stored value through
        /// onFound and stores the result with a fresh expiry of the given hours. A miss stores the
        /// result of onCreated. Only the miss branch records the key in the index, because a hit
        /// means the key was recorded already.
        /// </summary>
        public void SetOrCreateHours<T>(string key, int hours, Func<T> onCreated, Func<T, T> onFound) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                {
                    returnVal = onFound(returnVal);
                    // The entry is removed before it is re-added, because Add would leave the old
                    // value in place.
                    GetCache().Remove(actualKey); ;
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromHours(hours));
                    AddItemToCache(storedItem);
                }
                else
                {
                    returnVal = onCreated();
                    var storedItem = new CacheItem<object>(actualKey, returnVal, ExpirationMode.Absolute, TimeSpan.FromHours(hours));
                    AddItemToCache(storedItem);
                    UpdateRedisKeyList(actualKey);
                }
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Like GetOrAdd, but the factory's result is returned without being stored.
        /// </summary>
        public T GetOrDefault<T>(string key, Func<T> get) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                {
                    return returnVal;
                }
                returnVal = get();
                return returnVal;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Returns null on a miss, on a stored value of another type, or on any cache error; for a
        /// class type, default(T) is null.
        /// </summary>
        public T Get<T>(string key) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                {
                    return returnVal;
                }
                return default(T);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
            return default(T);
        }

        /// <summary>
        /// Replaces the value with a 30-second expiry. If the existing entry holds another type,
        /// the cast throws and is logged, and the new value is not written.
        /// </summary>
        public void Set<T>(string key, T value) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    GetCache().Remove(actualKey); ;
                var storedItem = new CacheItem<object>(actualKey, value, ExpirationMode.Absolute, TimeSpan.FromSeconds(30));
                AddItemToCache(storedItem);
                UpdateRedisKeyList(actualKey);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Same as Set, with the expiry given in seconds.
        /// </summary>
        public void SetSeconds<T>(string key, T value, int seconds) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    GetCache().Remove(actualKey); ;
                var storedItem = new CacheItem<object>(actualKey, value, ExpirationMode.Absolute, TimeSpan.FromSeconds(seconds));
                AddItemToCache(storedItem);
                UpdateRedisKeyList(actualKey);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }
        /// <summary>
        /// Same as Set, with the expiry given in minutes.
        /// </summary>
        public void SetMinutes<T>(string key, T value, int minutes) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    GetCache().Remove(actualKey); ;
                var storedItem = new CacheItem<object>(actualKey, value, ExpirationMode.Absolute, TimeSpan.FromMinutes(minutes));
                AddItemToCache(storedItem);
                UpdateRedisKeyList(actualKey);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }

        /// <summary>
        /// Same as Set, with a 3-day expiry.
        /// </summary>
        public void SetSemiPermanent<T>(string key, T value) where T : class
        {
            string actualKey = GetActualKey(key);
            try
            {
                T returnVal = (T)GetCache()[actualKey];
                if (returnVal != null)
                    GetCache().Remove(actualKey);
                var storedItem = new CacheItem<object>(actualKey, value, ExpirationMode.Absolute, TimeSpan.FromDays(3));
                AddItemToCache(storedItem);
                UpdateRedisKeyList(actualKey);
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
            }
        }
        /// <summary>
        /// The finally block drops the key from the index even if Remove throws; that exception
        /// still reaches the caller.
        /// </summary>
        public void Clear(string key)
        {
            string actualKey = GetActualKey(key);
            try
            {
                GetCache().Remove(actualKey);
            }
            finally
            {
                UpdateRedisKeyList(actualKey, true);
            }
        }


        /// <summary>
        /// Removes every key whose prefixed name starts with the prefixed argument; for application
        /// "shop", "user_" matches "shop_user_1" and "shop_user_2". A failed removal is logged and
        /// the loop continues. In InMemory mode only keys recorded by this process are found.
        /// </summary>
        public void ClearStartsWith(string startOfKey)
        {
            if (GetUseKeyOfKeys() == KeyOfKeysUsage.InMemory)
            {
                string actualStartOfKey = GetActualKey(startOfKey);
                // The list is copied first, so keys removed from the dictionary inside the loop do
                // not change the set being walked.
                var listOfKey = keyDictionary.Keys.Where(a => a.StartsWith(actualStartOfKey)).Select(a => a).ToList();

                foreach (string key in listOfKey)
                {

                    try
                    {
                        GetCache().Remove(key);
                        UpdateRedisKeyList(key, true);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.LogException(ex);
                    }
                }
            }
            else
            {

                string actualStartOfKey = GetActualKey(startOfKey);
                string actualKeyOfKeys = GetActualKey(_keysOfKey);
                var keyOfKeys = (string)GetCache()[actualKeyOfKeys];
                // A missing or empty list means no key has been recorded, so there is nothing to
                // remove.
                if (string.IsNullOrEmpty(keyOfKeys))
                {
                    return;
                }
                var listOfKey = keyOfKeys.Split('|').ToList();

                var keys = listOfKey.Where(a => a.StartsWith(actualStartOfKey)).Select(a => a).ToList();
                foreach (string key in keys)
                {

                    try
                    {
                        GetCache().Remove(key);
                        // In this mode each removal rewrites the shared list, so n matching keys
                        // cost n list updates.
                        UpdateRedisKeyList(key, true);
                    }
                    catch (Exception ex)
                    {
                        TraceLogger.LogException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the matching keys with the application prefix stripped, so "shop_user_1" comes
        /// back as "user_1". Entries can outlive their cache item, so listed keys may already have
        /// expired; unlike ClearStartsWith, errors are not caught here.
        /// </summary>
        public List<string> StartsWith(string startOfKey)
        {
            if (GetUseKeyOfKeys() == KeyOfKeysUsage.InMemory)
            {
                string actualStartOfKey = GetActualKey(startOfKey);
                return keyDictionary.Keys.Where(a => a.StartsWith(actualStartOfKey)).Select(a => GetPassedKey( a)).ToList();
            }
            else
            {
                string actualStartOfKey = GetActualKey(startOfKey);
                string actualKeyOfKeys = GetActualKey(_keysOfKey);
                var keyOfKeys = (string)GetCache()[actualKeyOfKeys];
                // A missing or empty list yields an empty result rather than null.
                if (string.IsNullOrEmpty(keyOfKeys))
                {
                    return new List<string>();
                }
                var listOfKey = keyOfKeys.Split('|').ToList();

                return listOfKey.Where(a => a.StartsWith(actualStartOfKey)).Select(a => GetPassedKey(a)).ToList();
               
            }
        }


        /// <summary>
        /// Any cache error is logged and reported as false.
        /// </summary>
        public bool Exists(string key)
        {

            try
            {
                string actualKey = GetActualKey(key);
                return GetCache().Get(actualKey) != null;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Reads twice; if the entry expires between Exists and Get, or holds another type, Get
        /// returns null and the action is skipped.
        /// </summary>
        public void IfGet<T>(string key, Action<T> action) where T : class
        {
            if (Exists(key))
            {
                T value = this.Get<T>(key);
                if (value != null)
                {
                    action(value);
                }
            }
        }

        /// <summary>
        /// Decides the index mode on first use: the app setting "KeyOfKeys" equal to exactly "1"
        /// selects the Redis list, and any other value, including a missing one, selects InMemory.
        /// The choice then holds for the life of the process.
        /// </summary>
        public static KeyOfKeysUsage GetUseKeyOfKeys()
        {
            if (useKeyOfKeys == KeyOfKeysUsage.None)
            {
                var usage = KeyOfKeysUsage.InMemory;
                if (System.Configuration.ConfigurationManager.AppSettings["KeyOfKeys"] == "1")
                {
                    usage = KeyOfKeysUsage.RedisKeyOfKeys;
                }
                useKeyOfKeys = usage;
                TraceLogger.LogTraceOnce("Using "+ useKeyOfKeys.ToString(), null);
            }
                return useKeyOfKeys;
        }


        /// <summary>
        /// Records or forgets one prefixed key in whichever index GetUseKeyOfKeys selects; the
        /// callers always pass prefixed keys.
        /// </summary>
        private void UpdateRedisKeyList(string key, bool isKeyRemoved = false)
        {
            if (GetUseKeyOfKeys() == KeyOfKeysUsage.InMemory)
            {
                if (isKeyRemoved)
                {
                    if (keyDictionary.ContainsKey(key))
                    {
                        DateTime dateTime;
                        keyDictionary.TryRemove(key, out dateTime);
                    }

                }
                else
                {
                    // Recording a key again refreshes its timestamp, which keeps it out of the
                    // sweep below.
                    keyDictionary[key] = DateTime.UtcNow;
                }
                // Removals count toward the sweep as well as additions.
                keyDictionaryUsage++;
                if (keyDictionaryUsage > 10000)
                {
                    keyDictionaryUsage = 0;
                    // Keys not refreshed for two hours are dropped once their cache entry is gone.
                    // Keys whose entry still lives (3-day or multi-day expiry) are kept, so they
                    // still show up in StartsWith and ClearStartsWith.
                    foreach (var item in keyDictionary)
                    {
                        // remove keys older than two hours whose entry has expired
                        if ((DateTime.UtcNow - item.Value).TotalSeconds > 2 * 60 * 60 && !GetCache().Exists(item.Key))
                        {
                            DateTime dateTime;
                            keyDictionary.TryRemove(item.Key, out dateTime);
                        }
                    }
                }
            }
            else
            {
                // The shared string is changed through AddOrUpdate, which reapplies the change
                // when another update from this or other processes happened in between.
                string actualKeyOfKeys = GetActualKey(_keysOfKey);
                // Rebuilds the list from its current value, which is null when the list is
                // missing. Given "shop_a|shop_b", adding "shop_c" gives "shop_a|shop_b|shop_c" and
                // removing "shop_a" gives "shop_b". A key already present is not added twice, and
                // a removal drops every copy of it.
                Func<object, object> applyChange = current =>
                {
                    var keyOfKeys = current as string;
                    if (string.IsNullOrEmpty(keyOfKeys))
                    {
                        keyOfKeys = string.Empty;
                    }
                    var listOfKey = keyOfKeys.Split('|').ToList();
                    if (listOfKey.Any(k => k == key))
                    {
                        if (isKeyRemoved)
                        {
                            listOfKey.RemoveAll(val => val == key);
                        }
                    }
                    else
                    {
                        if (!isKeyRemoved)
                            listOfKey.Add(key);
                    }
                    return string.Join("|", listOfKey);
                };
                // Sliding expiry, so the list lasts as long as it is touched at least once every 2
                // days. A missing list is added; an existing one is updated in place.
                var keyOfKeysItem = new CacheItem<object>(actualKeyOfKeys, applyChange(null), ExpirationMode.Sliding, TimeSpan.FromDays(2));
                // For a missing list the stored value is applyChange(null): "" splits into one
                // empty entry, so adding "shop_a" stores "|shop_a", and a removal stores an empty
                // string.
                GetCache().AddOrUpdate(keyOfKeysItem, applyChange);
            }

        }
        /// <summary>
        /// With application "shop", key "user_7" becomes "shop_user_7"; a null key formats as empty
        /// and gives "shop_".
        /// </summary>
        private string GetActualKey(string key)
        {

            return string.Format("{0}_{1}", _applicationName, key);
        }

        /// <summary>
        /// Strips the prefix by length without checking it is present: "shop_user_1" loses its
        /// first 5 characters and becomes "user_1".
        /// </summary>
        private string GetPassedKey(string actualKey)
        {
            var applicationNameWithSeparator = string.Format("{0}_", _applicationName);
            return actualKey.Remove(0, applicationNameWithSeparator.Length);
        }
    }
}
