/*
 * Wraps one Azure file share, looked up once in the constructor, and offers blocking directory and
 * file operations on its root directory. Each public method gets a fresh root-directory reference
 * through GetRootDir, resolves a directory or file by name, and waits on the storage SDK's async
 * call through AsyncContext.Run. File references come from GetFileReference, which returns null
 * for a null or empty name and can set a content type before upload. UploadFromStream then reports
 * the name, size, type and URI through GetFileDetails. FileSetConfig carries the share name the
 * constructor needs.
 */
using Microsoft.WindowsAzure.Storage.File;
using Nito.AsyncEx;
using Bralario.Infrastructure.Models;
using Bralario.Infrastructure.Models.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;
using Bralario.Infrastructure.Abstract;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

namespace Bralario.Infrastructure.Concrete
{
    internal class FileSet : IFileSet
    {
        private readonly CloudFileShare _fileShare;
        
        /// <summary>
        /// The share name is lower-cased before lookup, so "Docs" and "docs" reach the same share.
        /// The constructor throws if the share does not already exist and never creates it. A
        /// config built with the parameterless constructor has a null FileShareName, which makes
        /// ToLower throw.
        /// </summary>
        public FileSet(CloudFileClient fileClient, FileSetConfig config)
        {
            _fileShare = fileClient.GetShareReference(config.FileShareName.ToLower());

            if (!AsyncContext.Run(() => _fileShare.ExistsAsync()))
            {
                throw new Exception("File Share Exception");
            }
        }

        private CloudFileDirectory GetRootDir()
        {
            return _fileShare.GetRootDirectoryReference();
        }

        public bool DirectoryExists(string name)
        {
            return AsyncContext.Run(() => GetRootDir().GetDirectoryReference(name).ExistsAsync());

        }
        /// <summary>
        /// Throws rather than succeeding quietly when the directory is already there. Callers that
        /// want repeated creation to succeed must check DirectoryExists first.
        /// </summary>
        public void CreateDirectory(string name)
        {
            CloudFileDirectory rootDir = GetRootDir();
            CloudFileDirectory createdDirectory = rootDir.GetDirectoryReference(name);
            if (AsyncContext.Run(() => createdDirectory.ExistsAsync()))
            {
                throw new Exception("directory exists " + name);
            }
            AsyncContext.Run(() => createdDirectory.CreateAsync());
        }
        /// <summary>
        /// Throws when the directory is absent and otherwise deletes it.
        /// </summary>
        public void DeleteDirectory(string name)
        {


            CloudFileDirectory rootDir = GetRootDir();
            CloudFileDirectory createdDirectory = rootDir.GetDirectoryReference(name);
            if (!AsyncContext.Run(() => createdDirectory.ExistsAsync()))
            {
                throw new Exception("directory exists " + name);
            }
            AsyncContext.Run(() => createdDirectory.DeleteAsync());

        }
        /// <summary>
        /// uniqueName becomes the stored file name, while name is only echoed back in the result.
        /// Two uploads with the same name but different uniqueName values therefore land in
        /// separate files. The content type is set on the reference before UploadFromStreamAsync,
        /// so it goes out with the upload.
        /// </summary>
        public FileDetailsAzureFiles UploadFromStream(string name, string uniqueName, Stream stream, string contentType = null)
        {
            CloudFileDirectory rootDir = GetRootDir();

            var file = GetFileReference(uniqueName, contentType);
            AsyncContext.Run(() => file.UploadFromStreamAsync(stream));
            return GetFileDetails(name, file);
        }

        /// <summary>
        /// No FetchAttributes call is made here, so Size and ContentType come from whatever the
        /// upload left on the local CloudFile reference.
        /// </summary>
        private FileDetailsAzureFiles GetFileDetails(string name, CloudFile file)
        {
            FileDetailsAzureFiles fileDetailsAzureFiles = new FileDetailsAzureFiles
            {

                Name = name,
                UniqueName = file.Name,
                Size = file.Properties.Length,
                ContentType = file.Properties.ContentType,
                Location = file.Uri.AbsoluteUri,
                FileShareName = file.Share.Name
            };
            return fileDetailsAzureFiles;
        }

        /// <summary>
        /// For a null or empty name, or a file that does not exist, the method returns without
        /// touching the stream. From the stream alone, a caller sees no difference between a
        /// missing file and one that was never downloaded.
        /// </summary>
        public void DownloadToStream(string name, Stream stream)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var CloudFile = GetFileReference(name);
                if (CloudFile != null)
                {
                    if (AsyncContext.Run(() => CloudFile.ExistsAsync()))
                    {
                        AsyncContext.Run(() => CloudFile.DownloadToStreamAsync(stream));
                        // Rewinds the stream so the caller can read the downloaded bytes from the
                        // start, which means the stream must be seekable.
                        stream.Position = 0;
                    }
                }
            } 
        }
        
        public bool FileExists(string name)
        {
            return AsyncContext.Run(() => GetFileReference(name).ExistsAsync());
        }
        /// <summary>
        /// Checks existence first so that a missing file surfaces as an exception, not a silent
        /// no-op. This costs two service round trips per delete.
        /// </summary>
        public void DeleteFile(string name)
        {
            if (!FileExists(name))
            {
                throw new Exception("File doesn't exist");
            }
            AsyncContext.Run(() => GetFileReference(name).DeleteAsync());
        }

        /// <summary>
        /// contentType is applied only when it has non-whitespace text. Otherwise the reference
        /// keeps the SDK default.
        /// </summary>
        private CloudFile GetFileReference(string name, string contentType = null)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var cloudFile = GetRootDir().GetFileReference(name);
            if (!string.IsNullOrWhiteSpace(contentType))
            {
                cloudFile.Properties.ContentType = contentType;
            }

            return cloudFile;
        }
    }

    /// <summary>
    /// The parameterless constructor leaves FileShareName null. Because the setter is private, only
    /// the one-argument constructor can give it a value.
    /// </summary>
    public class FileSetConfig
    {
        public FileSetConfig()
        {
        }

        public FileSetConfig(string fileShareName)
        {
            FileShareName = fileShareName;
        }

        public string FileShareName { get; private set; }
        

    }
}
