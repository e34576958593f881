using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bralario.Business.Practice.Concrete;
using Bralario.Data.Concrete;
using Bralario.Infrastructure;
using Bralario.Models.Share;
using StackExchange.Redis;
using Xunit;

namespace Bralario.Tests.Infrastructure
{
    /// <summary>
    /// The application cache (ApplicationDataCache) as the services use it: over Redis on
    /// 127.0.0.1:6379 by default, over process memory when MinimalCache is "true", and over blob
    /// storage (Azurite) for its Blob* calls. Needs .ci/start-servers.
    /// </summary>
    public class ApplicationCacheTests
    {
        private static string NewKey()
        {
            return "t-infra-" + Guid.NewGuid().ToString("N");
        }

        private static bool InRedis(string key)
        {
            using (var redis = ConnectionMultiplexer.Connect("127.0.0.1:6379"))
            {
                return redis.GetDatabase().KeyExists("Bralario_" + key);
            }
        }

        [Fact]
        public void GetOrAdd_KeepsTheValueInRedisForOtherProcessesUntilCleared()
        {
            var key = NewKey();
            var calls = 0;
            Func<CacheInt> get = () => new CacheInt { Value = 40 + ++calls };

            Assert.Equal(41, ApplicationDataCache.GetOrAdd(key, get).Value);
            Assert.Equal(41, ApplicationDataCache.GetOrAdd(key, get).Value);
            Assert.True(InRedis(key));
            using (var other = new SettingsDomain())
            {
                Assert.Equal(41, other.Create<CacheHost>().Get(key));
                ApplicationDataCache.Clear(key);
                // The other process drops its in-process copy when the backplane message arrives.
                var host = other.Create<CacheHost>();
                for (var i = 0; i < 40 && host.Get(key) != -1; i++) Thread.Sleep(50);
                Assert.Equal(-1, host.Get(key));
            }
            Assert.False(ApplicationDataCache.Exists(key));
            Assert.Equal(42, ApplicationDataCache.GetOrAdd(key, get).Value);
        }

        [Fact]
        public void ClearStartsWith_RemovesOnlyTheKeysUnderThePrefix()
        {
            var prefix = NewKey() + "_org7_";
            var other = NewKey();
            ApplicationDataCache.SetMinutes(prefix + "rates", new CacheInt { Value = 1 }, 5);
            ApplicationDataCache.SetMinutes(prefix + "staff", new CacheInt { Value = 2 }, 5);
            ApplicationDataCache.SetMinutes(other, new CacheInt { Value = 3 }, 5);

            Assert.Equal(new[] { prefix + "rates", prefix + "staff" }, ApplicationDataCache.StartsWith(prefix).OrderBy(k => k));
            ApplicationDataCache.ClearStartsWith(prefix);

            Assert.Empty(ApplicationDataCache.StartsWith(prefix));
            Assert.Null(ApplicationDataCache.Get<CacheInt>(prefix + "rates"));
            Assert.False(InRedis(prefix + "staff"));
            Assert.Equal(3, ApplicationDataCache.Get<CacheInt>(other).Value);
        }

        /// <summary>
        /// With KeyOfKeys "1" the keys are listed in one Redis entry that every process shares;
        /// keys set from several threads at once are all listed, and clearing their prefix removes
        /// them all.
        /// </summary>
        [Fact]
        public void KeyListInRedis_KeepsKeysSetAtOnceForClearing()
        {
            var prefix = NewKey() + "_org7_";
            using (var keyList = new SettingsDomain("KeyOfKeys", "1"))
            {
                Assert.Equal(new[] { 40, 0 }, keyList.Create<CacheHost>().SetAtOnceThenClear(prefix, 40));
            }
        }

        /// <summary>
        /// MinimalCache "true" keeps values in the process only, each for CacheTime seconds
        /// whatever lifetime the caller asked for.
        /// </summary>
        [Fact]
        public void MinimalCache_KeepsValuesInMemoryForCacheTimeSeconds()
        {
            var key = NewKey();
            using (var minimal = new SettingsDomain("MinimalCache", "true", "CacheTime", "2"))
            {
                var host = minimal.Create<CacheHost>();
                Assert.Equal(new[] { 1, 1, 2 }, host.GetOrAddDaysAcrossCacheTime(key, 3000));
                Assert.Equal("ApplicationCacheMinimalCacheAdapter", host.AdapterName());
            }
            Assert.False(InRedis(key));
        }

        [Fact]
        public void BlobCache_ServesTheStoredValueUntilItsExpiry()
        {
            var key = NewKey();
            var calls = 0;
            Func<CacheInt> get = () => new CacheInt { Value = ++calls };

            Assert.Equal(1, ApplicationDataCache.BlobGetOrAdd(key, get).Value);
            Assert.Equal(1, ApplicationDataCache.BlobGetOrAddMinutes(key, 5, get).Value);
            Assert.True(ApplicationDataCache.BlobExists(key));

            ApplicationDataCache.BlobSetMinutes(key, new CacheInt { Value = 9 }, -1);
            Assert.Null(ApplicationDataCache.BlobGet<CacheInt>(key));
            Assert.DoesNotContain(key, Bralario.Infrastructure.Concrete.ApplicationCacheBlobAdapter.GetBlobSetForTestingOnly().GetContents());
            Assert.Equal(2, ApplicationDataCache.BlobGetOrAdd(key, get).Value);
            ApplicationDataCache.BlobClear(key);
        }

        /// <summary>
        /// API calls are counted per application and UTC hour in the cache; past hours are moved
        /// into the table history by Flush, and more than 5000 calls in the hour exceed the limit.
        /// </summary>
        [Fact]
        public void ApiLimit_CountsCallsPerHourAndFlushesPastHoursToHistory()
        {
            var applicationId = 900000000L + new Random().Next(99999999);
            var limits = new ApiLimitService(new TableUnitOfWork(null));
            limits.Increment(applicationId);
            limits.Increment(applicationId);
            Assert.Equal(2, limits.GetCurrentRate(applicationId));
            Assert.False(limits.IsExceeded(applicationId));

            ApplicationDataCache.SetOrCreateHours("api_limit_" + applicationId + "_2020010100", 24,
                () => new ApiLimit { ApplicationId = applicationId, DateStamp = "2020010100", Count = 7 }, l => l);
            limits.Flush();
            var history = limits.GetHistory(applicationId).Single();
            Assert.Equal(new object[] { "2020010100", 7 }, new object[] { history.DateStamp, history.Count });
            Assert.Equal(2, limits.GetCurrentRate(applicationId));

            var stamp = DateTime.UtcNow.ToString("yyyyMMddHH");
            ApplicationDataCache.SetOrCreateHours<ApiLimit>("api_limit_" + applicationId + "_" + stamp, 24, () => null, l => { l.Count = 5000; return l; });
            limits.Increment(applicationId);
            Assert.True(limits.IsExceeded(applicationId));
        }
    }

    public class CacheHost : MarshalByRefObject
    {
        public int Get(string key)
        {
            return ApplicationDataCache.Get<CacheInt>(key)?.Value ?? -1;
        }

        public string AdapterName()
        {
            return ApplicationDataCache.TestOnlyGetCache().GetType().Name;
        }

        /// <summary>
        /// The keys listed under the prefix after setting count keys from several threads at once,
        /// and the values left after clearing the prefix.
        /// </summary>
        public int[] SetAtOnceThenClear(string prefix, int count)
        {
            // Connects this domain's cache before the threads start, so that a slow first connect
            // while they hold the thread pool cannot drop a key.
            ApplicationDataCache.StartsWith(prefix);
            Parallel.For(0, count, new ParallelOptions { MaxDegreeOfParallelism = 8 }, i => ApplicationDataCache.SetMinutes(prefix + i, new CacheInt { Value = i }, 5));
            var listed = ApplicationDataCache.StartsWith(prefix).Count;
            ApplicationDataCache.ClearStartsWith(prefix);
            return new[] { listed, Enumerable.Range(0, count).Count(i => ApplicationDataCache.Get<CacheInt>(prefix + i) != null) };
        }

        /// <summary>
        /// The calls of the factory seen after a first read, an immediate second read, and a read
        /// after waiting.
        /// </summary>
        public int[] GetOrAddDaysAcrossCacheTime(string key, int waitMilliseconds)
        {
            var calls = 0;
            Func<CacheInt> get = () => new CacheInt { Value = ++calls };
            var first = ApplicationDataCache.GetOrAddDays(key, 5, get).Value;
            var second = ApplicationDataCache.GetOrAddDays(key, 5, get).Value;
            Thread.Sleep(waitMilliseconds);
            var third = ApplicationDataCache.GetOrAddDays(key, 5, get).Value;
            return new[] { first, second, third };
        }
    }
}
