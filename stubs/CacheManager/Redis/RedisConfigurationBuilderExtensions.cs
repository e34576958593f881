// Stand-in for CacheManager.Redis's configuration extensions: a Redis cache handle over an
// existing StackExchange.Redis connection, and the Redis backplane.
using CacheManager.Core;
using StackExchange.Redis;

namespace CacheManager.Redis
{
    public static class RedisConfigurationBuilderExtensions
    {
        public static ConfigurationBuilderCachePart WithRedisConfiguration(this ConfigurationBuilderCachePart part, string configurationKey, IConnectionMultiplexer redisClient)
        {
            part.Configuration.RedisConnection = redisClient;
            return part;
        }

        /// <summary>
        /// Tells the other processes using the same Redis to drop their in-process copy of a key
        /// that changed here.
        /// </summary>
        public static ConfigurationBuilderCachePart WithRedisBackplane(this ConfigurationBuilderCachePart part, string redisConfigurationKey)
        {
            part.Configuration.HasBackplane = true;
            return part;
        }

        public static ConfigurationBuilderCacheHandlePart WithRedisCacheHandle(this ConfigurationBuilderCachePart part, string redisConfigurationKey, bool isBackplaneSource = true)
        {
            part.Configuration.HasRedisHandle = true;
            return new ConfigurationBuilderCacheHandlePart(part);
        }
    }
}
