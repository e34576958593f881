using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Class ApplicationCacheInMemoryAdapter.
    /// </summary>
    /// <seealso cref="Bralario.Infrastructure.Concrete.IApplicationCache" />
    public class ApplicationCacheInMemoryAdapter : IApplicationCache
    {
        /// <summary>
        /// The cache
        /// </summary>
        private readonly ObjectCache Cache = MemoryCache.Default;

        /// <summary>
        /// Gets the or add.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAdd<T>(string key, Func<T> get) where T : class
        {
            try
            {
                // The cast throws if a different type is cached under the key; the catch then logs
                // and returns null.
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }

                // A miss and a cached null look the same, so null results run the factory on every
                // call.
                result = get();
                if(result != null) {
                    // ObjectCache.Add does nothing if another thread stored the key since the
                    // lookup, leaving the other value cached while this caller gets its own
                    // result.
                    Cache.Add(key, result, DateTime.Now.AddSeconds(30));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Gets the or add semi permanent.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAddSemiPermanent<T>(string key, Func<T> get) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }
                
                result = get();
                if(result != null) {
                    // Three days from now; memory pressure or a process restart can still drop it
                    // earlier.
                    Cache.Add(key, result, DateTime.Now.AddDays(3));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }
        /// <summary>
        /// Gets the or add short.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAddShort<T>(string key, Func<T> get) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }

                result = get();
                if(result != null) {
                    // Five second lifetime for values that go stale quickly.
                    Cache.Add(key, result, DateTime.Now.AddSeconds(5));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Gets or add seconds.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="seconds">The seconds.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }

                result = get();
                if(result != null) {
                    // MemoryCache rejects an absolute expiry that is already past, so a zero or
                    // negative value is caught and logged and nothing is stored.
                    Cache.Add(key, result, DateTime.Now.AddSeconds(seconds));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Gets or add minutes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="minutes">The minutes.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }

                result = get();
                if(result != null) {
                    Cache.Add(key, result, DateTime.Now.AddMinutes(minutes));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Gets or add days.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="days">The days.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAddDays<T>(string key, int days, Func<T> get) where T : class
        {
            try
            {
                var result = (T)Cache[key];
                if (result != null)
                {
                    return result;
                }

                result = get();
                if (result != null)
                {
                    Cache.Add(key, result, DateTime.Now.AddDays(days));
                }
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Sets the or create hours.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="hours">The hours.</param>
        /// <param name="onCreated">The on created.</param>
        /// <param name="onFound">The on found.</param>
        public void SetOrCreateHours<T>(string key, int hours, Func<T> onCreated, Func<T, T> onFound) where T : class
        {
            try
            {
                var result = (T)Cache[key];
                if (result != null)
                {
                    // The value from onFound is written back with a fresh expiry of the given hours.
                    result = onFound(result);
                    if (result != null) Cache.Set(key, result, DateTime.Now.AddHours(hours));
                }
                else
                {
                    result = onCreated();
                    // Add throws on a null value; the catch logs it and nothing is stored.
                    Cache.Add(key, result, DateTime.Now.AddHours(hours));
                }
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
            }
        }

        /// <summary>
        /// Gets the or default.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrDefault<T>(string key, Func<T> get) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }

                // The factory result is returned without being cached.
                result = get();
                return result;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns>T.</returns>
        public T Get<T>(string key) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if (result != null) {
                    return result;
                }
                return null;
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                return null;
            }
        }

        /// <summary>
        /// Sets the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Set<T>(string key, T value) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                // Remove then Add, because Add will not replace an existing key.
                if(result != null) Cache.Remove(key);
                // A null value makes Add throw; the exception is logged and the key is left
                // removed.
                Cache.Add(key, value, DateTime.Now.AddSeconds(30));
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
            }
        }

        /// <summary>
        /// Sets the seconds.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="seconds">The seconds.</param>
        public void SetSeconds<T>(string key, T value, int seconds) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if(result != null) Cache.Remove(key);
                Cache.Add(key, value, DateTime.Now.AddSeconds(seconds));
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
            }
        }

        /// <summary>
        /// Sets the minutes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <param name="minutes">The minutes.</param>
        public void SetMinutes<T>(string key, T value, int minutes) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if(result != null) Cache.Remove(key);
                Cache.Add(key, value, DateTime.Now.AddMinutes(minutes));
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
            }
        }

        /// <summary>
        /// Sets the semi permanent.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetSemiPermanent<T>(string key, T value) where T : class
        {
            try
            {
                var result = (T) Cache[key];
                if(result != null) Cache.Remove(key);
                Cache.Add(key, value, DateTime.Now.AddDays(3));
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
            }
        }
        /// <summary>
        /// Clears the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Clear(string key)
        {
            // MemoryCache.Default is shared, so this clears the key for every adapter in the
            // process.
            if(Cache.Get(key) != null) Cache.Remove(key);
        }

        /// <summary>
        /// Clears the starts with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        public void ClearStartsWith(string startOfKey)
        {
            // Keys are collected into a list before removal so the cache is not changed while it
            // is being enumerated.
            var deadControls = Cache.Where((c) => (c.Key.StartsWith(startOfKey))).Select( (c) => c.Key).ToList();
            deadControls.ForEach(key => Cache.Remove(key));
        }

        /// <summary>
        /// Startses the with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> StartsWith(string startOfKey)
        {
            return Cache.Where(c => (c.Key.StartsWith(startOfKey))).Select(c => c.Key).ToList();
        }

        /// <summary>
        /// Existses the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.Boolean.</returns>
        public bool Exists(string key)
        {
            return Cache.Get(key) != null;
        }
        /// <summary>
        /// Performs an action against an object from the cache if it exists
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="action"></param>
        public void IfGet<T>(string key, Action<T> action) where T : class
        {
            // The value can expire between Exists and Get; the null check below covers that.
            if (Exists(key))
            {
                var value = Get<T>(key);
                if(value != null) 
                    action(value);
            }
        }
    }
}
