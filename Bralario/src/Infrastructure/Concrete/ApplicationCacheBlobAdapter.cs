using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Infrastructure.Concrete
{
	/// <summary>
	/// Class ApplicationCacheBlobAdapter.
	/// </summary>
	public class ApplicationCacheBlobAdapter
    {
        /// <summary>
        /// Gets the BLOB set.
        /// </summary>
        /// <returns></returns>
        private static IBlobSet GetBlobSet()
        {
	        // Every call builds a new context and blob set from the named connection setting, so
	        // no storage handle is shared between calls.
	        var blobContext = new BlobContext("StorageConnectionString");
			var cacheName = "blobcache";
			// The second argument is 2 * 60 = 120; what it governs inside BlobSetConfig is not
			// shown here.
			BlobSetConfig blobSetConfig = BlobSetConfig.CreateForSharedAccess(cacheName, 2 * 60);
			return blobContext.BlobSet(blobSetConfig);
        }

        /// <summary>
        /// Gets the BLOB set for testing only.
        /// </summary>
        /// <returns></returns>
        public static IBlobSet GetBlobSetForTestingOnly()
        {
            return GetBlobSet();
        }

        /// <summary>
        /// Checks that the file exists and has not expired; expired files are deleted.
        /// </summary>
        /// <param name="blobSet">The BLOB set.</param>
        /// <param name="fileName">Name of the file.</param>
        /// <returns><c>true</c> if the file exists and has not expired, <c>false</c> otherwise</returns>
        private static bool CheckFileExist(IBlobSet blobSet, string fileName)
        {
	        if (blobSet.Exist(fileName))
	        {
		        // The container name and file name are both the key, matching how the upload
		        // methods below store each value.
		        var expiryDetails = blobSet.RetrieveFileExpiry(containerName: fileName, fileName: fileName);
		                
		        // Expiry is compared against UTC, so every expiry written to storage must also be
		        // in UTC.
		        if (expiryDetails.Expiry < DateTime.UtcNow)
		        {
			        // An expired blob is deleted as a side effect of this check, so an existence
			        // test can remove data.
			        blobSet.Delete(fileName);
			        return false;
		        }
		        return true;
			}
			return false;
		}

        /// <summary>
        /// Gets the or add.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public static T GetOrAdd<T>(string key, Func<T> get) where T : class, new()
		{
			// Any failure, including storage or JSON errors, is logged and turned into a null
			// result, so callers cannot tell a failure from a missing value.
			try
			{
				var blobSet = GetBlobSet();

				if (CheckFileExist(blobSet, key))
				{
					var jsonValue = blobSet.GetText(key);
					var value = jsonValue.FromJson<T>();

					// A blob that deserializes to null is treated as a miss, and the factory runs
					// and overwrites it.
					if (value != null)
					{
						return value;
					}
				}

				var result = get();
				// A null from the factory is returned without being stored, so it is asked for
				// again on the next call.
				if (result != null)
				{
					// Fixed lifetime of 30 seconds from now in UTC, for example 10:00:00 gives an
					// expiry of 10:00:30.
					blobSet.UploadTextWithExpiry(key, key, result.ToJson(), DateTime.UtcNow.AddSeconds(30));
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
        public static T GetOrAddSeconds<T>(string key, int seconds, Func<T> get) where T : class, new()
		{
			try
			{
				var blobSet = GetBlobSet();

				if (CheckFileExist(blobSet, key))
				{
					var jsonValue = blobSet.GetText(key);
					var value = jsonValue.FromJson<T>();

					if (value != null)
					{
						return value;
					}
				}

				var result = get();
				if (result != null)
				{
					// A zero or negative seconds value gives an expiry at or before now, so the
					// next read deletes the blob and calls the factory again.
					blobSet.UploadTextWithExpiry(key, key, result.ToJson(), DateTime.UtcNow.AddSeconds(seconds));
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
        public static T GetOrAddMinutes<T>(string key, int minutes, Func<T> get) where T : class, new()
		{
			try
			{
				var blobSet = GetBlobSet();

				if (CheckFileExist(blobSet, key))
				{
					var jsonValue = blobSet.GetText(key);
					var value = jsonValue.FromJson<T>();

					if (value != null)
					{
						return value;
					}
				}

				var result = get();
				if (result != null)
				{
					// Minutes are added to UTC now, so 5 gives an expiry five minutes later
					// whatever the server's local zone.
					blobSet.UploadTextWithExpiry(key, key, result.ToJson(), DateTime.UtcNow.AddMinutes(minutes));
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
        /// Sets the specified key.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public static void Set<T>(string key, T value) where T : class
		{
			try
			{
				var blobSet = GetBlobSet();
				if (CheckFileExist(blobSet, key)) 
				{
					// The old blob is removed before the upload; between the two steps the key
					// reads as absent.
					Clear(key);
				}
				// Same 30 second lifetime as GetOrAdd, in UTC.
				blobSet.UploadTextWithExpiry(key, key, value.ToJson(), DateTime.UtcNow.AddSeconds(30));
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
        public static void SetMinutes<T>(string key, T value, int minutes) where T : class, new()
		{
			// Unlike Set, this has no try block, so storage and serialization errors reach the
			// caller.
			var blobSet = GetBlobSet();
			if (CheckFileExist(blobSet, key))
			{
				Clear(key);
			}
			blobSet.UploadTextWithExpiry(key, key, value.ToJson(), DateTime.UtcNow.AddMinutes(minutes));
		}

        /// <summary>
        /// Gets the or default.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="get">The get.</param>
        /// <returns>T.</returns>
        public static T GetOrDefault<T>(string key, Func<T> get) where T : class
		{
			try
			{
				var blobSet = GetBlobSet();

				if (CheckFileExist(blobSet, key))
				{
					var jsonValue = blobSet.GetText(key);
					// Deserializes with JsonConvert directly instead of FromJson, and T does not
					// need a parameterless constructor here.
					var value = (T)JsonConvert.DeserializeObject(jsonValue, typeof(T));

					if (value != null)
					{
						return value;
					}

					// The factory result is returned but never written back, so this method only
					// reads the cache.
					value = get();
					return value;
				}

				return get();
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
        public static T Get<T>(string key) where T : class, new()
		{
			try
			{
				IBlobSet blobSet = GetBlobSet();

				if (CheckFileExist(blobSet, key))
				{
					var jsonValue = blobSet.GetText(key);
					var value = jsonValue.FromJson<T>();

					if (value != null) 
					{
						return value;
					}
				}
				return default(T);
			}
			catch (Exception)
			{
				// The exception itself is not passed to the logger here, only a fixed message.
				TraceLogger.LogError("Exception ApplicationCacheBlobAdapter");
				return default(T);
			}
		}

        /// <summary>
        /// Clears the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public static void Clear(string key)
		{
            var blobSet = GetBlobSet();
            // Uses the raw existence check, so an expired blob is also deleted here.
            if (blobSet.Exist(key)) {
				blobSet.Delete(key);
			}
		}

        /// <summary>
        /// Clears the starts with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        public static void ClearStartsWith(string startOfKey)
		{
			IBlobSet blobSet = GetBlobSet();

			// Removes every blob whose name starts with the prefix, expired or not.
			blobSet.DeleteByPrefix(startOfKey);
		}

        /// <summary>
        /// Existses the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>System.Boolean.</returns>
        public static bool Exists(string key)
		{
			var blobSet = GetBlobSet();
			// Because CheckFileExist deletes expired blobs, calling Exists can delete data.
			return CheckFileExist(blobSet, key);
		}

        /// <summary>
        /// Startses the with.
        /// </summary>
        /// <param name="startOfKey">The start of key.</param>
        /// <returns>List&lt;System.String&gt;.</returns>
        public static List<string> StartsWith(string startOfKey)
		{
			var blobSet = GetBlobSet();

			var filesMatchingStartOfKey = new List<string>();

			foreach (var file in blobSet.StartsWith(startOfKey).ToList())
			{
				// Each match is checked for expiry one by one, which deletes expired matches while
				// the list is built.
				if (CheckFileExist(blobSet, file))
				{
					filesMatchingStartOfKey.Add(file);
				}
			}
			return filesMatchingStartOfKey;
		}

        public static void ClearExpiredBlobs()
        {
	        var blobSet = GetBlobSet();
	        // Cleanup of expired blobs is handed to the blob set; nothing else in this class calls
	        // it.
	        blobSet.ClearExpiredBlobs();
		}
    }
}
