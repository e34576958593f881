/*
 * Declares file storage. Each Upload method takes a Stream and returns FileDetails, while reads,
 * copies, deletes, existence checks and download links address a file by container and path.
 * Profile images are keyed by user name and logos by organisation id.
 */
using Bralario.Infrastructure.Models;
using System.IO;

namespace Bralario.Business.Practice.Abstract
{
    public interface IFilesService
    {
        /// <summary>
        /// Uploads the  file.
        /// </summary>
        FileDetails UploadOrganisationLogo(long organisationId, string fileName, Stream stream, string contentType);

        void RemoveLogo(long organisationId);

        /// <summary>
        /// Uploads the  file.
        /// </summary>
        FileDetails UploadDocumentStream(string organisationSlug,
                                         string fileName,
                                         string path,
                                         Stream stream,
                                         string contentType = null,
                                         int version = 1,
                                         bool allowToExceedStorageLimit = false);

        /// <summary>
        /// Uploads the  file.
        /// </summary>
        FileDetails UploadStream(string contextType,
                                 long contextId,
                                 string fileName,
                                 string path,
                                 Stream stream,
                                 string contentType = null,
                                 int version = 1);

        /// <summary>
        /// Uploads new thumbnail stream.
        /// </summary>
        FileDetails UploadThumbnailStream(string contextType,
                                          string fileName,
                                          Stream stream,
                                          string contentType = null);


        /// <summary>
        /// Uploade new document version stream.
        /// </summary>
        FileDetails UploadNewDocumentVersion(string organisationSlug,
                                                    string fileName,
                                                    string uniqueName,
                                                    Stream stream,
                                                    int version,
                                                    string contentType = null);

        /// <summary>
        /// friendlyFileName defaults to null and expireInHours to 24; the expiry is a plain int
        /// with no range in the signature.
        /// </summary>
        string GetDownloadUrl(string container, string filePath, string friendlyFileName = null, int expireInHours = 24);

        void Delete(string container, string fileName);

        /// <summary>
        /// Takes the same container and path arguments as GetDownloadUrl.
        /// </summary>
        void ClearDownloadUrl(string container, string filePath);

        void RemoveOrganisationLogo(long organisationId);

        /// <summary>
        /// GetContent returns a string, while GetBlob and CopyBlob return a BlobDownloadModel.
        /// </summary>
        string GetContent(string container, string filePath);

        BlobDownloadModel GetBlob(string container, string filePath);

        BlobDownloadModel CopyBlob(string container, string filePath);

        bool HasFile(string container, string filePath);

        /// <summary>
        /// Takes two streams, the image and its thumbnail.
        /// </summary>
        FileDetails UploadProfileImage(string userName, string fileName, Stream stream, Stream thumbnailStream);

        bool ProfileImageExist(string userName);

        void RemoveProfileImage(string userName);

        FileDetails UploadReportImage(string organisationSlug, string fileName, Stream stream);
    }
}
