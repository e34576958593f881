using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Caching;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Class ApplicationCacheMinimalCacheAdapter.
    /// </summary>
    /// <seealso cref="Bralario.Infrastructure.Concrete.IApplicationCache" />
    public class ApplicationCacheMinimalCacheAdapter : IApplicationCache
    {
        /// <summary>
        /// The cache
        /// </summary>
        private readonly ObjectCache Cache = MemoryCache.Default;
        /// <summary>
        /// The _internal cache
        /// </summary>
        IApplicationCache _internalCache = null;
        /// <summary>
        /// The _cache time
        /// </summary>
        private int _cacheTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationCacheMinimalCacheAdapter"/> class.
        /// </summary>
        public ApplicationCacheMinimalCacheAdapter()
        {
            // Both this class and the inner adapter use MemoryCache.Default, so they share entries
            // with every other user of it in the process.
            TraceLogger.LogTraceOnce("ApplicationCacheMinimalCacheAdapter starting");

            this._internalCache = new ApplicationCacheInMemoryAdapter();

            // Three seconds is the fallback when the setting is missing, cannot be read, or is not
            // above zero.
            this._cacheTime = 3;
            try
            {
                if (ConfigurationManager.AppSettings["CacheTime"] != null)
                {
                    // If ToInt fails, the catch keeps the earlier value of 3.
                    this._cacheTime = ConfigurationManager.AppSettings["CacheTime"].ToInt();
                }
            }
            catch (Exception x)
            {
                TraceLogger.LogException(x);
                TraceLogger.LogError("Problem finding cacheTIme");
            }

            // Zero or negative values from settings would give entries that expire at once, so
            // they are replaced with 3.
            if (this._cacheTime <= 0)
            {
                this._cacheTime = 3; //Default
            }

            TraceLogger.LogTrace("Cache Time " + this._cacheTime.ToString());
        }

        /// <summary>
        /// Gets the or add.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public T GetOrAdd<T>(string key, Func<T> get) where T : class
        {
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            // Every GetOrAdd variant ignores its own lifetime and uses the configured seconds, for
            // example CacheTime 10 turns three days into ten seconds.
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            // The seconds argument is ignored in favour of the configured value.
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            return _internalCache.GetOrAddSeconds(key, this._cacheTime, get);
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
            // The value is neither cached nor returned; only the side effects of onCreated remain.
            var result = onCreated();

            //Looking up the cached value first could repeat several times in a single request and cause a display bug, so only the onCreated function is used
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
            return _internalCache.GetOrDefault(key, get);
        }

        /// <summary>
        /// Gets the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns>T.</returns>
        public T Get<T>(string key) where T : class
        {
            return _internalCache.Get<T>(key);
        }

        /// <summary>
        /// Sets the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Set<T>(string key, T value) where T : class
        {
            // Clear comes first because GetOrAddSeconds would otherwise return the existing entry
            // and not store the new value.
            _internalCache.Clear(key);
            // A null value is not stored, so after Set the key is absent.
            _internalCache.GetOrAddSeconds(key, this._cacheTime, () => value);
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
            // All Set variants drop their requested lifetime and use the configured seconds.
            this.Set(key, value);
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
            this.Set(key, value);
        }

        /// <summary>
        /// Sets the semi permanent.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void SetSemiPermanent<T>(string key, T value) where T : class
        {
            this.Set(key, value);
        }

        /// <summary>
        /// Clears the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Clear(string key)
        {
            this._internalCache.Clear(key);
        }

        /// <summary>
        /// Clears the starts with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        public void ClearStartsWith(string startOfKey)
        {
            this._internalCache.ClearStartsWith(startOfKey);
        }

        /// <summary>
        /// Startses the with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public List<string> StartsWith(string startOfKey)
        {
            return this._internalCache.StartsWith(startOfKey);
        }

        /// <summary>
        /// Existses the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.Boolean.</returns>
        public bool Exists(string key)
        {
            return this._internalCache.Exists(key);
        }
        /// <summary>
        /// Performs an action against an object from the cache if it exists
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="action"></param>
        public void IfGet<T>(string key, Action<T> action) where T : class
        {
            this._internalCache.IfGet(key, action);
        }
    }
}
