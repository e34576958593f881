/*
 * Gives file operations within one share: check, create and delete directories, and upload,
 * download, check and delete single files through streams.
 */
using Bralario.Infrastructure.Models.Common;
using System.IO;

namespace Bralario.Infrastructure.Abstract
{
    public interface IFileSet
    {
        bool DirectoryExists(string name);

        void CreateDirectory(string name);

        void DeleteDirectory(string name);

        /// <summary>
        /// Takes both a name and a uniqueName, lets contentType stay null, and returns the stored
        /// file's details.
        /// </summary>
        FileDetailsAzureFiles UploadFromStream(string name, string uniqueName, Stream stream, string contentType = null);

        void DownloadToStream(string name, Stream stream);

        bool FileExists(string name);

        void DeleteFile(string name);
    }
}
