// Stand-in for CacheManager.Core's fluent configuration: the cache handles, retry settings and
// serializer the application cache chooses when it builds its cache.
using System;
using Newtonsoft.Json;
using StackExchange.Redis;

namespace CacheManager.Core
{
    /// <summary>
    /// The choices gathered by the configuration builder.
    /// </summary>
    public class CacheManagerConfiguration
    {
        public string Name { get; internal set; }
        public bool HasInProcessHandle { get; internal set; }
        public bool HasRedisHandle { get; internal set; }
        public bool HasBackplane { get; internal set; }
        public IConnectionMultiplexer RedisConnection { get; internal set; }
        public int MaxRetries { get; internal set; } = 50;
        public int RetryTimeout { get; internal set; } = 100;
        public JsonSerializerSettings SerializationSettings { get; internal set; } = new JsonSerializerSettings();
        public JsonSerializerSettings DeserializationSettings { get; internal set; } = new JsonSerializerSettings();
    }

    public class ConfigurationBuilderCachePart
    {
        internal ConfigurationBuilderCachePart(CacheManagerConfiguration configuration)
        {
            Configuration = configuration;
        }

        internal CacheManagerConfiguration Configuration { get; }

        /// <summary>
        /// Keeps values in this process as well (System.Runtime.Caching).
        /// </summary>
        public ConfigurationBuilderCacheHandlePart WithSystemRuntimeCacheHandle(string instanceName)
        {
            // The instanceName argument is ignored in this stub, and the MemoryCache is named
            // after the cache instead. CacheManager names the handle after this argument.
            Configuration.HasInProcessHandle = true;
            return new ConfigurationBuilderCacheHandlePart(this);
        }

        /// <summary>
        /// This stub does not check the count. CacheManager rejects a count below 1, but here it is
        /// kept, and Retry then makes a single attempt with no retry.
        /// </summary>
        public ConfigurationBuilderCachePart WithMaxRetries(int retries)
        {
            Configuration.MaxRetries = retries;
            return this;
        }

        /// <summary>
        /// Milliseconds to wait before a failed Redis call is tried again.
        /// </summary>
        public ConfigurationBuilderCachePart WithRetryTimeout(int timeoutMillis)
        {
            Configuration.RetryTimeout = timeoutMillis;
            return this;
        }

        public ConfigurationBuilderCachePart WithJsonSerializer(JsonSerializerSettings serializationSettings, JsonSerializerSettings deserializationSettings)
        {
            Configuration.SerializationSettings = serializationSettings ?? new JsonSerializerSettings();
            Configuration.DeserializationSettings = deserializationSettings ?? new JsonSerializerSettings();
            return this;
        }
    }

    public class ConfigurationBuilderCacheHandlePart
    {
        private readonly ConfigurationBuilderCachePart _parent;

        internal ConfigurationBuilderCacheHandlePart(ConfigurationBuilderCachePart parent)
        {
            _parent = parent;
        }

        public ConfigurationBuilderCachePart And
        {
            get { return _parent; }
        }
    }

    public static class CacheFactory
    {
        public static ICacheManager<object> Build(string cacheName, Action<ConfigurationBuilderCachePart> settings)
        {
            return Build<object>(cacheName, settings);
        }

        public static ICacheManager<T> Build<T>(string cacheName, Action<ConfigurationBuilderCachePart> settings)
        {
            var configuration = new CacheManagerConfiguration { Name = cacheName };
            settings(new ConfigurationBuilderCachePart(configuration));
            return new BaseCacheManager<T>(configuration);
        }
    }
}
