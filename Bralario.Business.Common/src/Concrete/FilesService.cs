/*
 * Downloads a blob from a named container into an in-memory stream. It returns the stream with its
 * length and content type, rewound to position zero for readers such as email attachments.
 */
using System.IO;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Common.Concrete
{
    public class FilesService : IFilesService
    {
        IPracticeBlobContext _context;

        public FilesService(IPracticeBlobContext context)
        {
            _context = context;
        }

        public BlobDownloadModel GetBlob(string container, string filePath)
        {
            var blobSet = _context.BlobSet(container);
            var output = new MemoryStream();
            blobSet.DownloadToStream(filePath, output);
            var model = new BlobDownloadModel();
            model.BlobStream = output;
            model.BlobLength = output.Length;
            model.BlobContentType = blobSet.GetFileType(filePath);
            // Reset so readers start at the first byte wherever the download left the position.
            model.BlobStream.Position = 0;
            return model;
        }
    }
}
