using System;
using System.Collections.Generic;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// One cache store (Redis, in memory or minimal) behind ApplicationDataCache. The GetOrAdd
    /// variants run get() on a miss and keep a non-null result for their own expiry.
    /// </summary>
    public interface IApplicationCache
    {
        T GetOrAdd<T>(string key, Func<T> get) where T : class;
        T GetOrAddSemiPermanent<T>(string key, Func<T> get) where T : class;
        T GetOrAddShort<T>(string key, Func<T> get) where T : class;
        T GetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class;
        T GetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class;
        T GetOrAddDays<T>(string key, int days, Func<T> get) where T : class;
        void SetOrCreateHours<T>(string key, int hours, Func<T> onCreated, Func<T, T> onFound) where T : class;
        /// <summary>
        /// Like GetOrAdd, but the result of get() is not stored.
        /// </summary>
        T GetOrDefault<T>(string key, Func<T> get) where T : class;
        T Get<T>(string key) where T : class;
        void Set<T>(string key, T value) where T : class;
        void SetSeconds<T>(string key, T value, int seconds) where T : class;
        void SetMinutes<T>(string key, T value, int minutes) where T : class;
        void SetSemiPermanent<T>(string key, T value) where T : class;
        void Clear(string key);
        void ClearStartsWith(string startOfKey);
        List<string> StartsWith(string startOfKey);
        bool Exists(string key);
        /// <summary>
        /// Runs the action only when a value is held for the key.
        /// </summary>
        void IfGet<T>(string key, Action<T> action) where T : class;
    }
}
