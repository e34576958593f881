using System;
using System.Collections.Generic;
using System.IO;
using Bralario.Infrastructure.Models;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// Files in one blob container, addressed by name.
    /// </summary>
    public interface IBlobSet
    {
        string GetSharedUrl(string name);
        IList<string> GetContents();
        IList<string> StartsWith(string startOfKey);
        void DeleteByPrefix(string prefix);
        bool Exist(string key);
        /// <summary>
        /// Whether the container lists a blob of this name.
        /// </summary>
        bool HasFile(string blobFileName);
        long TotalSize();
        string GetFileType(string name);

        FileDetails UploadFromStream(string name, string uniqueName, Stream stream, string contentType = null);
        FileDetails UploadFromBytes(string name, string uniqueName, byte[] bytes, string contentType = null);
        FileDetails UploadText(string name, string uniqueName, string text);
        FileDetails UploadText(string name, string uniqueName, string text, string contentType);
        /// <summary>
        /// The expiry is kept in the blob's metadata; ClearExpiredBlobs deletes blobs past it.
        /// </summary>
        FileDetails UploadTextWithExpiry(string name, string uniqueName, string text, DateTime expiry);
        void ClearExpiredBlobs();
        FileExpiryDetails RetrieveFileExpiry(string containerName, string fileName, string contentType = null);

        void Delete(string name);
        void DownloadToStream(string name, Stream stream);
        string GetText(string name);
    }
}
