using System;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.WindowsAzure.Storage;
using Bralario.L10n;
using Bralario.Resources;

namespace Bralario.Infrastructure
{
    public static class WellKnownConfig
    {
        static string _blobUri;
        static bool? _onDebugMode;

        static string _databaseVersion;

        /// <summary>
        /// Cached after the first read. Debug mode appends a trailing slash. A missing
        /// "StorageConnectionString" throws here.
        /// </summary>
        public static string BlobUri
        {
            get
            {
                if (_blobUri==null)
                {
                    CloudStorageAccount storageAccount = CloudStorageAccount.Parse(ConfigurationManager.ConnectionStrings["StorageConnectionString"].ConnectionString);

                    if (OnDebugMode)
                    {
                        _blobUri = storageAccount.BlobEndpoint.AbsoluteUri + "/";
                    }
                    else
                    {
                        _blobUri = storageAccount.BlobEndpoint.AbsoluteUri;
                    }
                }

                return _blobUri;
            }
        }

        public static bool OnDebugMode
        {
            get
            {
                if (!_onDebugMode.HasValue)
                {
                    // Only the exact lowercase string "true" enables it; "True" does not.
                    if (ConfigurationManager.AppSettings["DebugMode"]== "true")
                    {
                        _onDebugMode = true;
                    }
                    else
                    {
                        _onDebugMode = false;
                    }
                }

                return (bool)_onDebugMode;
            }
        }

        /// <summary>
        /// Uses "SecondaryReadonlyConnection" only when requested and configured; otherwise the
        /// given string is returned unchanged.
        /// </summary>
        public static DatabaseConnectionConfig GetDatabaseConnectionConfig(string fullConnectionString, bool useSecondaryIfAvailable)
        {
            DatabaseConnectionConfig config = new DatabaseConnectionConfig();

            if (useSecondaryIfAvailable)
            {
                if (ConfigurationManager.ConnectionStrings["SecondaryReadonlyConnection"] != null)
                {
                   //get the secondary connection from the export settings - we wouldn't have been able to connect to any other database
                    var backupKey = "SecondaryReadonlyConnection";

                    config.ConnectionString = ConfigurationManager.ConnectionStrings[backupKey].ConnectionString;
                    return config;
                }
            }

           //default of the connection string properties
            config.ConnectionString = fullConnectionString;
            //end default

            return config;
        }

        /// <summary>
        /// The practice database connection for reading: "SecondaryReadonlyConnection" when it is
        /// configured, else "DefaultConnection". With throwExceptionIfUnfound, a missing
        /// connection string throws instead of giving a config without one.
        /// </summary>
        public static DatabaseConnectionConfig GetDatabaseConnectionConfig(bool throwExceptionIfUnfound)
        {
            var name = ConfigurationManager.ConnectionStrings["SecondaryReadonlyConnection"] != null ? "SecondaryReadonlyConnection" : "DefaultConnection";
            var setting = ConfigurationManager.ConnectionStrings[name];
            if (setting == null && throwExceptionIfUnfound)
            {
                throw new ConfigurationErrorsException($"Connection string {name} is not configured");
            }
            return new DatabaseConnectionConfig { Name = name, ConnectionString = setting?.ConnectionString };
        }

        public class DatabaseConnectionConfig
        {
            public string ConnectionString { get; set; }

            /// <summary>
            /// The name of the connection string, for contexts built by name.
            /// </summary>
            public string Name { get; set; }
        }

        public static string DatabaseVersion
        {
            get {
                return _databaseVersion;//overridden in each bit of code
            }
        }

        public static void SetDatabaseVersion(string version)//overridden in each bit of code
        {
            _databaseVersion = version;
        }

        /// <summary>
        /// Cached semi-permanently, so later setting changes are ignored. For example, "7" gives 7,
        /// while empty or "abc" gives 3.
        /// </summary>
        public static int GetGracePeriodDays
        {
            get
            {
                var cacheInt = ApplicationDataCache.GetOrAddSemiPermanent("GracePeriodCacheKey", () =>
                {
                    CacheInt result = new CacheInt();
                    var gracePeriodString = ConfigurationManager.AppSettings["SubscriptionGracePeriod"];

                    int defaultDaysGracePeriod = 3;//note default is 3, but they can override it within the subscription

                    result = new CacheInt { Value = (int)defaultDaysGracePeriod };

                    if (!string.IsNullOrEmpty(gracePeriodString))//gets the default from AppSettings
                    {
                        if (int.TryParse(gracePeriodString, out var val))
                        {
                            result = new CacheInt { Value = (int)val };
                        }
                    }

                    return result;
                });

                return cacheInt.Value;
            }
        }

        /// <summary>
        /// Builds the grace period expiry message for display, measured from midnight in the given time zone
        /// </summary>
        public static string GracePeriodExpiryMessage(string timeZoneId, DateTime expiry,int activeGracePeriodDaysRemaining)
        {
            // Example: local time 10:00, so delta is 10h. Expiry 4h ago or in the future gives
            // "expires today", 20h ago gives "expired yesterday", and 40h ago gives "expired 1
            // day(s) ago".
            var currentUserTimeZone = DateTime.UtcNow.AsLocalTime(timeZoneId);

            DateTime midNight = currentUserTimeZone.Date.ToUtcTime(timeZoneId);
            TimeSpan delta = DateTime.UtcNow - midNight;//The current time of day relative to midnight

            TimeSpan expired = DateTime.UtcNow - expiry;////How long ago did it expire
            string expiredMessage = $"expired {expired.Days} day(s) ago";
            if (expired < delta) //expired in the last 24 hours, but since midnight
            {
                expiredMessage = "expires today"; // expired less than a day from midnight = today
            }
            else if (expired < delta.Add(TimeSpan.FromHours(24)))//expired more than one day ago but less than 2 days ago
            {
                expiredMessage = "expired yesterday";//expired one day + from midnight = yesterday
            }

            return Strings.GracePeriodExpiredMessage.FormatString(expiredMessage, activeGracePeriodDaysRemaining.ToString());
        }
    }
}
