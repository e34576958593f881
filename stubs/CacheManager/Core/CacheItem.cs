// Stand-in for CacheManager.Core's cache item and expiration modes.
using System;

namespace CacheManager.Core
{
    public enum ExpirationMode
    {
        Default = 0,
        None = 1,
        Sliding = 2,
        Absolute = 3
    }

    /// <summary>
    /// A key, its value and how long the value is kept: from now (Absolute) or from the last read
    /// (Sliding).
    /// </summary>
    public class CacheItem<T>
    {
        public CacheItem(string key, T value)
            : this(key, value, ExpirationMode.None, TimeSpan.Zero)
        {
        }

        public CacheItem(string key, T value, ExpirationMode expiration, TimeSpan timeout)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            Key = key;
            Value = value;
            ExpirationMode = expiration;
            ExpirationTimeout = timeout;
        }

        public string Key { get; }

        public T Value { get; }

        public ExpirationMode ExpirationMode { get; }

        public TimeSpan ExpirationTimeout { get; }
    }
}
