using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Microsoft.WindowsAzure.Storage.RetryPolicies;
using Nito.AsyncEx;
using Bralario.Infrastructure.Abstract;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Hands out one cached IBlobSet per lower-cased container name, so each container has its
    /// existence check and access policy applied once per context instance.
    /// </summary>
    public class BlobContext : IBlobContext
    {
        #region Fields
        private readonly CloudBlobClient _blobClient;
        private Dictionary<string, IBlobSet> _containers;
        #endregion

        #region Constructor
        public BlobContext(string nameOfConnectionString)
        {
            _containers = new Dictionary<string, IBlobSet>();

            // Throws a NullReferenceException if no connection string with this name is
            // configured.
            var cloudStorageAccount = CloudStorageAccount.Parse(ConfigurationManager.ConnectionStrings[nameOfConnectionString].ConnectionString);
            _blobClient = cloudStorageAccount.CreateCloudBlobClient();
            // Every request made through this client retries up to 4 times, 20 seconds apart, so a
            // failing call can block for over a minute before it throws.
            var bro = new BlobRequestOptions
            {
                RetryPolicy = new LinearRetry(TimeSpan.FromSeconds(20), 4)
            };
            _blobClient.DefaultRequestOptions = bro;
        }
        #endregion

        #region Methods
        public CloudBlobClient GetClient()
        {
            return _blobClient;
        }

        /// <summary>
        /// Returns false rather than throwing for any name the storage library rejects, including
        /// null or empty.
        /// </summary>
        public bool ValidateContainerName(string containerName)
        {
            bool validName = false;
            try
            {
                NameValidator.ValidateContainerName(containerName);
                validName = true;
            }
            catch
            {
                validName = false;
            }
            return validName;
        }

        /// <summary>
        /// Get or create a cloud blob container
        /// </summary>
        /// <param name="containerName">Name of container</param>
        /// <returns>Blob container</returns>
        public CloudBlobContainer Container(string containerName)
        {
            // The cache key uses the name as passed, not the sandbox-redirected one, so two names
            // redirected to the same container still get separate cache entries.
            string containerNameIncludingSandbox = GetContainerNameIncludingForSandbox(containerName);

            // Passing false makes the config public, but only its name is used here; this method
            // never changes the container's access level.
            var config = new BlobSetConfig(containerNameIncludingSandbox, false);
            // The container reference is reused for 5 minutes, so CreateIfNotExists runs at most
            // once per account and name in that window.
            var dbContainer = ApplicationDataCache.InMemoryGetOrAddMinutes($"blob-context-container-{_blobClient.BaseUri}-{containerName}",
                5,
                () =>
                {
                    var container = _blobClient.GetContainerReference(config.ContainerName);

                    AsyncContext.Run(() => container.CreateIfNotExistsAsync());

                    return container;
                });
            return dbContainer;
        }

        /// <summary>
        /// Outside the live site in multi-tenant demo mode, any name containing "demo" goes to the
        /// shared zenlavelbeta container. The four listed names always keep their own container.
        /// </summary>
        public static string GetContainerNameIncludingForSandbox(string containerName)
        {
            if (containerName == "reportlogo" || 
                containerName == "contactlogo" || 
                containerName == "notification" || 
                containerName == "userimage")
            {
                return containerName;
            }

            // Both settings are compared exactly and case-sensitively, so a missing setting or
            // "True" counts as off.
            var midemo = ConfigurationManager.AppSettings["MultiTenantDemo"] == "true";
            if (midemo)
            {
                var livesite = ConfigurationManager.AppSettings["SynergyEnvironment"] == "live";
                if (!livesite)
                {
                    var containeriddemo = containerName.Contains("demo");
                    if (containeriddemo)
                    {
                        TraceLogger.LogTrace("Overriding container name " + containerName + " new value zenlavelbeta");
                        return "zenlavelbeta";
                    }
                }
            }

            return containerName;
        }

        /// <summary>
        /// Get or create blob set
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public IBlobSet BlobSet(string containerName)
        {
            // These four containers skip the sandbox redirect and are opened with public blob read
            // access.
            if (containerName == "reportlogo" ||
                containerName == "contactlogo" ||
                containerName == "notification" ||
                containerName == "userimage")
            {
                return this.BlobSet(new BlobSetConfig(containerName, false)); // false cos the container is public
            }
        
            string containerNameIncludingForSandbox = GetContainerNameIncludingForSandbox(containerName);

            // Other containers default to private access with no shared access signature.
            return BlobSet(new BlobSetConfig(containerNameIncludingForSandbox));
        }

        /// <summary>
        /// Get a blob container using the config - typically used for anonymoys read
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public IBlobSet BlobSet(BlobSetConfig config)
        {
            // Keys are lower-cased, so names differing only in case share one BlobSet. The
            // dictionary is not locked, so concurrent callers can race on Add.
            if (_containers.Keys.Contains(config.ContainerName.ToLower()))
            {
                return _containers[config.ContainerName.ToLower()];
            }

            var blobSet = new BlobSet(_blobClient, config);
            _containers.Add(config.ContainerName.ToLower(), blobSet);
            return blobSet;
        }

        /// <summary>
        /// Deletes the container and everything in it, and forgets its cached set.
        /// </summary>
        public void DropAllSets(string containerName)
        {
            var container = _blobClient.GetContainerReference(GetContainerNameIncludingForSandbox(containerName).ToLower());
            AsyncContext.Run(() => container.DeleteIfExistsAsync());
            _containers.Remove(containerName.ToLower());
        }
        #endregion

        #region Properties
        public ICurrentUser CurrentUser
        {
            get;
            set;
        }
        #endregion

        #region Dispose
        public void Dispose()
        {

        }
        #endregion
    }
}
