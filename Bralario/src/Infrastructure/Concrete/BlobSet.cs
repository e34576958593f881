/*
 * Wraps one blob container and makes its async storage calls synchronous by running each through
 * AsyncContext.Run, which blocks the caller until the call finishes; only UploadTextAsync stays
 * truly asynchronous. Construction lower-cases the name, creates the container if needed and
 * applies its access policy, which also decides whether GetSharedUrl can hand out read tokens.
 * Every upload follows one path: GetUploadBlob builds the block-blob reference with an optional
 * content type, the upload runs, and GetFileDetails turns the blob into a FileDetails. Expiry
 * metadata written by UploadTextWithExpiry is read back by RetrieveFileExpiry and acted on by
 * ClearExpiredBlobs.
 */
using Microsoft.WindowsAzure.Storage.Blob;
using Nito.AsyncEx;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// A BlobSet works with a specific Blob Container.
    /// The blob container is created if it does not exist.
    /// </summary>
    public class BlobSet : IBlobSet
    {
        #region Fields
        /// <summary>
        /// Metadata key for an application-level expiry date; UploadTextWithExpiry writes it and
        /// RetrieveFileExpiry and ClearExpiredBlobs read it, so all three must use this same key.
        /// </summary>
        public static readonly string EXPIRY_KEY = "expiry";
        private readonly CloudBlobContainer _container;
        /// <summary>
        /// Name of the stored access policy on the container; GetSharedUrl signs its tokens against
        /// this name, so it must match the policy added in SetAccessPolicy.
        /// </summary>
        private const string _sasPolicyName = "tmpfileread";
        /// <summary>
        /// Set from the config in SetAccessPolicy; while false, GetSharedUrl returns an empty
        /// string.
        /// </summary>
        private bool _useSas;
        #endregion

        #region Constructor
        public BlobSet(CloudBlobClient blobClient, BlobSetConfig config)
        {
            // Blob container names must be lower case, so the name is lower-cased before the
            // reference is made.
            _container = blobClient.GetContainerReference(config.ContainerName.ToLower());
            AsyncContext.Run(() => _container.CreateIfNotExistsAsync());

            // Permissions are reapplied on every construction, so each new BlobSet for a
            // shared-access container replaces the container's permission set and restarts the
            // token expiry window.
            SetAccessPolicy(config);
        }

        public void SetAccessPolicy(BlobSetConfig config)
        {
            _useSas = config.IsSharedAccess;
            var permissions = new BlobContainerPermissions();
            if (config.IsSharedAccess)
            {
                // The expiry is fixed relative to this call, e.g. with CreateForSharedAccess's
                // default of 30 * 4 = 120 minutes, tokens issued at any later time still stop
                // working 120 minutes after this call unless the policy is set again.
                var sasPolicy = new SharedAccessBlobPolicy
                {
                    SharedAccessExpiryTime = DateTime.UtcNow.AddMinutes(config.SharedAccessExpiryMinutes),
                    Permissions = SharedAccessBlobPermissions.Read
                };

                permissions.SharedAccessPolicies.Add(_sasPolicyName, sasPolicy);
                // Shared-access containers allow no anonymous access, so reads go only through
                // signed URLs from GetSharedUrl.
                permissions.PublicAccess = BlobContainerPublicAccessType.Off;
            }
            else
            {
                // Blob level lets anyone read a blob by its URL but not list the container; Off
                // requires credentials for every read.
                permissions.PublicAccess = config.IsPrivate ? BlobContainerPublicAccessType.Off : BlobContainerPublicAccessType.Blob;
            }

            AsyncContext.Run(() => _container.SetPermissionsAsync(permissions));
        }
        #endregion

        #region Methods

        public string GetSharedUrl(string name)
        {
            if (_useSas)
            {
                // An empty policy is passed so that the token takes its read permission and expiry
                // from the stored policy named here.
                var sasToken = _container.GetSharedAccessSignature(new SharedAccessBlobPolicy(), _sasPolicyName);
                return AbsoluteUri(name) + sasToken;
            }
            return string.Empty;
        }

        public IList<string> GetContents()
        {
            var baseUri = _container.Uri.ToString();
            BlobContinuationToken token = null;
            var result = new List<string>();
            do
            {
                // Flat listing (true) returns blobs from every virtual folder; the loop follows
                // continuation tokens until the service returns none.
                var getContentsTask = AsyncContext.Run(() => _container.ListBlobsSegmentedAsync(null, true, BlobListingDetails.None, default(int?), token, null, null));
                // Drops the container URI plus the separating slash, leaving the name relative to
                // the container, e.g. a blob at the container URI followed by "/reports/a.pdf"
                // yields "reports/a.pdf".
                result.AddRange(getContentsTask.Results.Select(x => x.Uri.ToString().Substring(baseUri.Length + 1)));
                token = getContentsTask.ContinuationToken;

            } while (token != null);

            return result;
        }

        /// <summary>
        /// Lists the whole container and filters on the client, so the cost grows with the
        /// container's size, not with the number of matches.
        /// </summary>
        public IList<string> StartsWith(string startOfKey)
        {
            var contents = GetContents();
            var startWithContents = contents.Where(blob=> blob.StartsWith(startOfKey));
            return startWithContents.ToList();
        }

        public void DeleteByPrefix(string prefix)
        {
            AsyncContext.Run(() => DeleteByPrefixAsync(prefix));
        }

        private async void DeleteByPrefixAsync(string prefix)
        {
            // The loop continues while the listing returns a continuation token, deleting each
            // page before fetching the next.
            BlobContinuationToken ctoken = new BlobContinuationToken();
            do
            {
                var result = await _container.ListBlobsSegmentedAsync(prefix, true, BlobListingDetails.None,
                                    default(int?), ctoken, null, null);
                ctoken = result.ContinuationToken;

                // All blobs of a page are deleted in parallel; items that are not CloudBlob give
                // null and are filtered out before WhenAll.
                await (System.Threading.Tasks.Task.WhenAll(result.Results.Select(item => (item as CloudBlob)?.DeleteIfExistsAsync())
                                                                                       .Where(task => task != null)));
            } while (ctoken != null);
        }

        /// <summary>
        /// Scans the full listing for an exact, case-sensitive match; Exist checks one blob
        /// directly instead of listing.
        /// </summary>
        public bool HasFile(string blobFileName)
        {
            var blobContents = GetContents();
            foreach(var blob in blobContents)
            {
                if (blob == blobFileName) return true;
            }
            return false;
        }
        /// <summary>
        /// Returns false for a null or empty key and also for any exception during the check, so a
        /// failed request cannot be told apart from a missing blob.
        /// </summary>
        public bool Exist(string key)
        {
            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    return AsyncContext.Run(() => _container.GetBlockBlobReference(key).ExistsAsync());
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Size in bytes of all blobs in this container
        /// </summary>
        /// <returns></returns>
        public long TotalSize()
        {
            long totalBytes = 0;
            BlobContinuationToken token = null;
            do
            {
                // Pages of up to 1000 blobs; each length comes from the listing itself, so no
                // per-blob attribute request is made.
                var result = AsyncContext.Run(() => _container.ListBlobsSegmentedAsync(null, true, BlobListingDetails.None, 1000, token, null, null));
                foreach (var blob in result.Results)
                {
                    var blockBlob = (CloudBlockBlob)blob;
                    totalBytes += blockBlob.Properties.Length;
                }
                token = result.ContinuationToken;

            } while (token != null);

            return totalBytes;
        }

        public string BaseUri()
        {
            return _container.Uri.ToString();
        }

        public string AbsoluteUri(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return string.Empty;
            }
            return _container.GetBlockBlobReference(name).Uri.AbsoluteUri;
        }

        public string GetFileType(string name)
        {
            // An empty or null name returns an empty string without calling the service.
            if (string.IsNullOrEmpty(name)) return "";
            Microsoft.WindowsAzure.Storage.Blob.CloudBlockBlob blob = _container.GetBlockBlobReference(name);

            TraceLogger.LogTrace("blobpath-" + blob?.Container?.Name + " -> blob.StorageUri:" + blob?.StorageUri?.ToString());

            // A fresh reference carries no properties, so the attributes must be fetched before
            // the content type can be read.
            AsyncContext.Run(() => blob.FetchAttributesAsync());

            return blob.Properties.ContentType.ToString();
        }

        public long GetFileSize(string name)
        {
            var blob = _container.GetBlockBlobReference(name);
            // As in GetFileType, the length is only known after the attribute fetch.
            AsyncContext.Run(() => blob.FetchAttributesAsync());

            // The length is returned as a long, so sizes above 2 GB are kept intact.
            return blob.Properties.Length;
        }

        public FileDetails UploadFromFile(string name, string uniqueName, string filePath, string contentType = null)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.UploadFromFileAsync(filePath));
            return GetFileDetails(name, blockBlob);
        }

        public FileDetails UploadFromStream(string name, string uniqueName, Stream stream, string contentType = null)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.UploadFromStreamAsync(stream));
            return GetFileDetails(name, blockBlob);
        }

        /// <summary>
        /// Sidestep the CloudBlockBlob.Upload methods to avoid using a memory stream
        /// </summary>
        /// <param name="name"></param>
        /// <param name="uniqueName"></param>
        /// <param name="onSaveToBlobStream"></param>
        /// <param name="contentType"></param>
        /// <returns></returns>
        public FileDetails UploadToBlobStream(string name, string uniqueName, Action<Stream> onSaveToBlobStream, string contentType = null)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            // Size stays 0 unless the callback writes bytes; GetFileDetails treats 0 as "not
            // supplied" and falls back to the blob's own length.
            long size = 0;
            using (var stream = AsyncContext.Run(() => blockBlob.OpenWriteAsync()))
            {
                onSaveToBlobStream(stream);
                // Position after the callback equals the number of bytes written, and is read
                // before disposing the stream, which completes the upload.
                size = stream.Position;
            }
            return GetFileDetails(name, blockBlob, size);
        }

        public FileDetails UploadFromBytes(string name, string uniqueName, byte[] bytes, string contentType = null)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.UploadFromByteArrayAsync(bytes, 0, bytes.Length));
            return GetFileDetails(name, blockBlob);
        }

        public FileDetails UploadText(string name, string uniqueName, string text)
        {
            var blockBlob = GetUploadBlob(uniqueName);
            AsyncContext.Run(() => blockBlob.UploadTextAsync(text));
            return GetFileDetails(name, blockBlob);
        }

        public FileDetails UploadTextWithExpiry(string name, string uniqueName, string text, DateTime expiry)
        {
            var details = UploadText(name, uniqueName, text);

            // A fresh reference is fetched before setting metadata so that SetMetadataAsync writes
            // the blob's current metadata back along with the expiry entry.
            var blockBlob = GetUploadBlob(uniqueName);
            AsyncContext.Run(() => blockBlob.FetchAttributesAsync());
            // The DateToString format must be one that StringToDate reads back in
            // ClearExpiredBlobs and RetrieveFileExpiry.
            blockBlob.Metadata[EXPIRY_KEY] = expiry.DateToString();
            AsyncContext.Run(() => blockBlob.SetMetadataAsync());
            return details;
        }
        /// <summary>
        /// When the blobs are stored in the blob cache we need to maintain an application specific expiry
        /// </summary>
        public void ClearExpiredBlobs()
        {
            // Only the container named blobcache (any case) may be swept; any other container
            // throws before anything is listed.
            if(!_container.Name.ToLower().Equals("blobcache".ToLower()))
            {
                throw new Exception("Expired blobs should only cleared from the cache");
            }

            BlobContinuationToken token = null;
            do
            {
                var result = AsyncContext.Run(() => _container.ListBlobsSegmentedAsync(null, true, BlobListingDetails.None, 1000, token, null, null));
                foreach (var listBlob in result.Results)
                {
                    var blob = (CloudBlockBlob)listBlob;
                    // One attribute request per blob, because a listing with
                    // BlobListingDetails.None carries no metadata; blobs without the expiry key
                    // are never deleted here.
                    AsyncContext.Run(() => blob.FetchAttributesAsync());
                    if (blob.Metadata.ContainsKey(EXPIRY_KEY))
                    {
                        var expiry = blob.Metadata[EXPIRY_KEY].StringToDate();
                        // Compared with UTC now, e.g. an expiry stored for an hour ago is deleted
                        // on this pass while one for tomorrow is kept.
                        if (expiry < DateTime.UtcNow)
                        {
                            TraceLogger.LogTrace("ClearExpiredBlobs deleting from " + _container.Name + " blob " + blob.Name);
                            AsyncContext.Run(() => blob.DeleteAsync());
                        }
                    }
                }
                token = result.ContinuationToken;

            } while (token != null);
        }

        /// <summary>
        /// Same steps as UploadText, but awaited instead of blocking the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<FileDetails> UploadTextAsync(string name, string uniqueName, string text)
        {
            var blockBlob = GetUploadBlob(uniqueName);
            await blockBlob.UploadTextAsync(text);
            return GetFileDetails(name, blockBlob);
        }

        public FileDetails UploadText(string name, string uniqueName, string text, string contentType)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.UploadTextAsync(text));
            return GetFileDetails(name, blockBlob);
        }

        public FileDetails RetrieveFileDetails(string name, string uniqueName, string contentType = null)
        {
            // The reference is only built here, nothing is uploaded; the fetch fills in the size
            // and content type that GetFileDetails copies.
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.FetchAttributesAsync());
            return GetFileDetails(name, blockBlob);
        }

        public FileExpiryDetails RetrieveFileExpiry(string name, string uniqueName, string contentType = null)
        {
            var blockBlob = GetUploadBlob(uniqueName, contentType);
            AsyncContext.Run(() => blockBlob.FetchAttributesAsync());
            IDictionary<string, string> metaData = new Dictionary<string, string>();
            // When no expiry metadata exists the expiry stays at 20 years from now, so callers see
            // the file as effectively not expiring, and the missing key is logged as an error.
            var model = new FileExpiryDetails
            {
                Name = name,
                UniqueName = uniqueName,
                Expiry = DateTime.Now.AddYears(20)
            };

            if (blockBlob.Metadata.ContainsKey(EXPIRY_KEY))
            {
                model.Expiry = blockBlob.Metadata[EXPIRY_KEY].StringToDate();
            }
            else
            {
                TraceLogger.LogError("Problem with blob " + name + "- expiry not found");
            }
            return model;
        }

        private CloudBlockBlob GetUploadBlob(string name, string contentType = null)
        {
            // Returns null for a null or empty name; a blank or whitespace content type leaves the
            // blob's default content type in place.
            if (string.IsNullOrEmpty(name)) return null;
            var blob = _container.GetBlockBlobReference(name);
            if (!string.IsNullOrWhiteSpace(contentType))
            {
                blob.Properties.ContentType = contentType;
            }
            return blob;
        }

        private FileDetails GetFileDetails(string name, CloudBlockBlob blob, long fileSize = 0)
        {
            // Zero means no size was passed, so the blob's Length property is used; an upload that
            // wrote no bytes also takes this path.
            if(fileSize == 0)
            {
                fileSize = blob.Properties.Length;
            }
            return new FileDetails
            {
                Name = name,
                UniqueName = blob.Name,
                Size = fileSize,
                ContentType = blob.Properties.ContentType,
                Location = blob.Uri.AbsoluteUri,
                BlobContainerName = blob.Container.Name
            };
        }

        public void Delete(string name)
        {
            // Calls DeleteAsync directly with no existence check, unlike the DeleteIfExistsAsync
            // used by DeleteByPrefix.
            AsyncContext.Run(() => _container.GetBlockBlobReference(name).DeleteAsync());
        }

        /// <summary>
        /// Download file from blobstore - being removed. 
        /// Replace with GetBlobStream
        /// </summary>
        /// <param name="name"></param>
        /// <param name="stream"></param>
        public void DownloadToStream(string name, Stream stream)
        {
            // Does nothing when the name is empty or the blob does not exist, leaving the stream
            // unchanged; the check and the download are two separate requests.
            if (!string.IsNullOrEmpty(name))
            {
                var blockBlobReference = _container.GetBlockBlobReference(name);
                if (blockBlobReference != null)
                {
                    if (AsyncContext.Run(() => blockBlobReference.ExistsAsync()))
                    {
                        AsyncContext.Run(() => blockBlobReference.DownloadToStreamAsync(stream));
                    }
                }
            }
        }
        public Stream GetBlobStream(string name)
        {
            // Returns null when the name is empty or the blob is missing; otherwise the caller
            // owns the returned read stream and must dispose it.
            if (!string.IsNullOrEmpty(name))
            {
                var blockBlobReference = _container.GetBlockBlobReference(name);
                if (blockBlobReference != null)
                {
                    if (AsyncContext.Run(() => blockBlobReference.ExistsAsync()))
                    {
                        return AsyncContext.Run(() => blockBlobReference.OpenReadAsync());
                    }
                }
            }
            return null;
        }

        

        public string GetText(string name)
        {
            // Downloads the whole blob as a single string in one call.
            return AsyncContext.Run(() => _container.GetBlockBlobReference(name).DownloadTextAsync());
        }
        #endregion
    }
}
