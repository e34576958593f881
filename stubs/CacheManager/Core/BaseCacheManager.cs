// Stand-in for CacheManager.Core's cache manager: an in-process layer (System.Runtime.Caching)
// in front of Redis. Values go to Redis as JSON with their type name; reads fill the in-process
// layer for the time the value has left. With the backplane on, every add or remove is
// published, and the other processes drop their in-process copy of that key.
using System;
using System.Runtime.Caching;
using System.Threading;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace CacheManager.Core
{
    public class BaseCacheManager<T> : ICacheManager<T>, IDisposable
    {
        private readonly CacheManagerConfiguration _configuration;
        private readonly MemoryCache _memory;
        private readonly IDatabase _redis;
        private readonly ISubscriber _subscriber;
        private readonly RedisChannel _channel;
        private readonly string _instanceId = Guid.NewGuid().ToString("N");

        private class StoredValue
        {
            public string Type { get; set; }
            public string Json { get; set; }
            public ExpirationMode Mode { get; set; }
            public long TimeoutTicks { get; set; }
        }

        public BaseCacheManager(CacheManagerConfiguration configuration)
        {
            _configuration = configuration;
            if (configuration.HasInProcessHandle || configuration.RedisConnection == null)
            {
                _memory = new MemoryCache("CacheManager." + configuration.Name);
            }
            if (configuration.HasRedisHandle && configuration.RedisConnection != null)
            {
                _redis = configuration.RedisConnection.GetDatabase();
                if (configuration.HasBackplane && _memory != null)
                {
                    _channel = new RedisChannel("CacheManager.Backplane." + configuration.Name, RedisChannel.PatternMode.Literal);
                    _subscriber = configuration.RedisConnection.GetSubscriber();
                    _subscriber.Subscribe(_channel, OnBackplaneMessage);
                }
            }
        }

        /// <summary>
        /// This stub's indexer can only be read. In CacheManager the indexer can also be set, which
        /// puts the value under the key.
        /// </summary>
        public T this[string key]
        {
            get { return Get(key); }
        }

        public bool Add(CacheItem<T> item)
        {
            if (_redis != null)
            {
                var stored = new StoredValue
                {
                    Type = item.Value.GetType().AssemblyQualifiedName,
                    Json = JsonConvert.SerializeObject(item.Value, _configuration.SerializationSettings),
                    Mode = item.ExpirationMode,
                    TimeoutTicks = item.ExpirationTimeout.Ticks
                };
                var added = Retry(() => _redis.StringSet(item.Key, JsonConvert.SerializeObject(stored), Expiry(item.ExpirationMode, item.ExpirationTimeout), When.NotExists));
                if (!added)
                {
                    return false;
                }
                Publish(item.Key);
            }
            else if (_memory.Contains(item.Key))
            {
                return false;
            }

            if (_memory != null)
            {
                _memory.Set(item.Key, item.Value, Policy(item.ExpirationMode, item.ExpirationTimeout));
            }
            return true;
        }

        public T AddOrUpdate(CacheItem<T> addItem, Func<T, T> updateValue)
        {
            // This loop has no bound and goes on until either the add or the update succeeds.
            // CacheManager gives up after MaxRetries rounds and returns the default value.
            while (!Add(addItem))
            {
                if (_redis == null)
                {
                    lock (_memory)
                    {
                        var held = _memory.Get(addItem.Key);
                        if (held != null)
                        {
                            var updated = updateValue((T)held);
                            _memory.Set(addItem.Key, updated, Policy(addItem.ExpirationMode, addItem.ExpirationTimeout));
                            return updated;
                        }
                    }
                    continue;
                }
                var raw = Retry(() => _redis.StringGet(addItem.Key));
                if (raw.IsNullOrEmpty)
                {
                    continue;
                }
                var stored = JsonConvert.DeserializeObject<StoredValue>(raw);
                var value = updateValue(ValueOf(stored));
                stored.Type = value.GetType().AssemblyQualifiedName;
                stored.Json = JsonConvert.SerializeObject(value, _configuration.SerializationSettings);
                // Written only while the key still holds what was read; else read and update again.
                var json = JsonConvert.SerializeObject(stored);
                if (Retry(() =>
                {
                    var transaction = _redis.CreateTransaction();
                    transaction.AddCondition(Condition.StringEqual(addItem.Key, raw));
                    transaction.StringSetAsync(addItem.Key, json, Expiry(stored.Mode, new TimeSpan(stored.TimeoutTicks)));
                    return transaction.Execute();
                }))
                {
                    _memory?.Remove(addItem.Key);
                    Publish(addItem.Key);
                    return value;
                }
            }
            return addItem.Value;
        }

        public bool Exists(string key)
        {
            if (_memory != null && _memory.Contains(key))
            {
                return true;
            }
            return _redis != null && Retry(() => _redis.KeyExists(key));
        }

        public T Get(string key)
        {
            if (_memory != null)
            {
                var local = _memory.Get(key);
                if (local != null)
                {
                    return (T)local;
                }
            }
            if (_redis == null)
            {
                return default(T);
            }

            var raw = Retry(() => _redis.StringGet(key));
            if (raw.IsNullOrEmpty)
            {
                return default(T);
            }
            var stored = JsonConvert.DeserializeObject<StoredValue>(raw);
            var value = ValueOf(stored);

            var timeout = new TimeSpan(stored.TimeoutTicks);
            if (stored.Mode == ExpirationMode.Sliding && timeout > TimeSpan.Zero)
            {
                Retry(() => _redis.KeyExpire(key, timeout));
            }
            if (_memory != null && value != null)
            {
                if (stored.Mode == ExpirationMode.Absolute)
                {
                    var left = Retry(() => _redis.KeyTimeToLive(key));
                    if (left.HasValue && left.Value > TimeSpan.Zero)
                    {
                        _memory.Set(key, value, Policy(ExpirationMode.Absolute, left.Value));
                    }
                }
                else
                {
                    _memory.Set(key, value, Policy(stored.Mode, timeout));
                }
            }
            return value;
        }

        public bool Remove(string key)
        {
            var removed = false;
            if (_memory != null)
            {
                removed = _memory.Remove(key) != null;
            }
            if (_redis != null)
            {
                removed = Retry(() => _redis.KeyDelete(key)) || removed;
                Publish(key);
            }
            return removed;
        }

        public void Dispose()
        {
            if (_subscriber != null)
            {
                _subscriber.Unsubscribe(_channel);
            }
            _memory?.Dispose();
        }

        private void Publish(string key)
        {
            if (_subscriber != null)
            {
                Retry(() => _subscriber.Publish(_channel, _instanceId + "|" + key));
            }
        }

        private void OnBackplaneMessage(RedisChannel channel, RedisValue message)
        {
            var text = (string)message;
            var separator = text.IndexOf('|');
            if (separator < 0 || text.Substring(0, separator) == _instanceId)
            {
                return;
            }
            _memory.Remove(text.Substring(separator + 1));
        }

        /// <summary>
        /// The value a stored entry holds, read as the type it was written with.
        /// </summary>
        private T ValueOf(StoredValue stored)
        {
            var type = System.Type.GetType(stored.Type, false) ?? typeof(T);
            return (T)JsonConvert.DeserializeObject(stored.Json, type, _configuration.DeserializationSettings);
        }

        private static TimeSpan? Expiry(ExpirationMode mode, TimeSpan timeout)
        {
            if ((mode == ExpirationMode.Absolute || mode == ExpirationMode.Sliding) && timeout > TimeSpan.Zero)
            {
                return timeout;
            }
            return null;
        }

        private static CacheItemPolicy Policy(ExpirationMode mode, TimeSpan timeout)
        {
            var policy = new CacheItemPolicy();
            if (mode == ExpirationMode.Absolute && timeout > TimeSpan.Zero)
            {
                policy.AbsoluteExpiration = DateTimeOffset.UtcNow.Add(timeout);
            }
            else if (mode == ExpirationMode.Sliding && timeout > TimeSpan.Zero)
            {
                policy.SlidingExpiration = timeout;
            }
            return policy;
        }

        /// <summary>
        /// Retries a Redis call that failed on the connection, as often and as far apart as
        /// configured, then lets the last failure through.
        /// </summary>
        private TResult Retry<TResult>(Func<TResult> call)
        {
            for (var attempt = 1; ; attempt++)
            {
                try
                {
                    return call();
                }
                catch (Exception ex) when ((ex is RedisConnectionException || ex is RedisTimeoutException) && attempt < _configuration.MaxRetries)
                {
                    Thread.Sleep(_configuration.RetryTimeout);
                }
            }
        }
    }
}
