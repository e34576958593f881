/*
 * Declares fetching a blob as a BlobDownloadModel from a container name and a file path.
 */
using System.IO.Compression;
using Bralario.Infrastructure.Models;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;


namespace Bralario.Business.Common.Concrete
{
    public interface IFilesService
    {
        BlobDownloadModel GetBlob(string container, string filePath);
    }
}
