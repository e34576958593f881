/*
 * Stores and serves an organisation's files in blob storage: logos, thumbnails, versioned
 * documents, template files, profile images and report images. Document and thumbnail uploads
 * first check the subscription's storage quota with VerifyAvailableDiskSpace, upload through a
 * blob set from the practice blob context, then add the size to the used bytes with
 * AddStorageUsed. Logo and report images are first redrawn onto fixed-size white canvases by
 * resizeImage. Reads copy blobs into memory streams or hand out time-limited read URLs signed with
 * a shared access signature. Cached shared-URL keys are cleared by name after thumbnail
 * overwrites.
 */
using Microsoft.WindowsAzure.Storage.Blob;

using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;

using Bralario.Data.Abstract;

using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Logging;

using Bralario.Models;

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace Bralario.Business.Practice.Concrete
{
    public class FilesService : BaseService, IFilesService
    {        
        private IPracticeBlobContext _context;
        private IOrganisationsService _organisationService;

        public FilesService(ICurrentUser currentUser, IPracticeBlobContext context, IOrganisationsService organisationService) : base(currentUser, context)
        {
            _context = context;            
            _organisationService = organisationService;
        }

        /// <summary>
        /// Replaces an organisation's logo. Every blob under the organisation id prefix is deleted
        /// first; then the image is fitted into a 500 by 500 canvas and stored under a fresh name.
        /// For example, organisation 12 uploading logo.png gets 12/logo-&lt;guid&gt;.png, and the
        /// guid makes each upload distinct.
        /// </summary>
        public FileDetails UploadOrganisationLogo(long organisationId, string fileName, Stream stream, string contentType)
        {             
            //first remove if there is any existing file
            RemoveLogo(organisationId);

            // The stream variable is replaced by the resized copy, so the caller's original stream
            // is only read and is not itself uploaded.
            stream = resizeImage(stream, 500, 500);

            var blobSet = _context.ContactLogoSet();

            var uniqueName = string.Format("{0}/{1}-{2}{3}", organisationId, Path.GetFileNameWithoutExtension(fileName), Guid.NewGuid().ToString(), Path.GetExtension(fileName));

            return blobSet.UploadFromStream(fileName, uniqueName, stream, contentType); 
        }

        public void RemoveLogo(long organisationId)
        {
            _context.ContactLogoSet().DeleteByPrefix(organisationId.ToString());
        }               

        /// <summary>
        /// Thumbnails keep the caller's file name as the blob name, so uploading the same name
        /// again overwrites the previous thumbnail. Names with relative path segments are rejected
        /// before anything else happens.
        /// </summary>
        public FileDetails UploadThumbnailStream(string organisationSlug, string fileName, Stream stream, string contentType = null)
        {    
            EnsureNoRelativeSegments(fileName);

            //first validate if there is an enough space for the new files.
            VerifyAvailableDiskSpace(organisationSlug, stream.Length);

            var organisationHash = string.Empty;

            var blobSet = _context.BlobSet(organisationSlug);
            
            organisationHash = fileName;

            var fileDetails = blobSet.UploadFromStream(fileName, organisationHash, stream);
            // Size comes from stream.Length, so the stream must support Length. The same value is
            // added to the storage usage below.
            fileDetails.Size = stream.Length;            
            fileDetails.Extension = Path.GetExtension(fileName);
            fileDetails.Name = organisationHash;
            // The name stored here also forms the sharedURLCacheKey entry cleared after the
            // upload. That key has the same shape ClearDownloadUrl uses.
            fileDetails.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(organisationHash);

            //update storage space
            AddStorageUsed(organisationSlug, fileDetails.Size);

            //as image is overwritten, clear its cache
            ApplicationDataCache.Clear($"sharedURLCacheKey_{organisationSlug}_{organisationHash}");

            return fileDetails;
        }

        /// <summary>
        /// Each call stores a new blob named &lt;guid&gt;_V&lt;version&gt;&lt;extension&gt;; for
        /// example, version 1 of plan.pdf becomes &lt;guid&gt;_V1.pdf. The original name survives
        /// only in FileNameWithoutExtension. allowToExceedStorageLimit skips the quota check, but
        /// the size is still added to used storage.
        /// </summary>
        public FileDetails UploadDocumentStream(string organisationSlug, string fileName, string path, Stream stream, string contentType = null, int version = 1, bool allowToExceedStorageLimit = false)
        {
            //first validate if there is an enough space for the new files.
            if (!allowToExceedStorageLimit)
            {
                VerifyAvailableDiskSpace(organisationSlug, stream.Length);
            }

            var organisationHash = string.Empty;

            var blobSet = _context.BlobSet(organisationSlug);

            var extension = Path.GetExtension(fileName);
            organisationHash = string.Format("{0}_V{1}{2}", Guid.NewGuid().ToString(), version, extension);

            var fileDetails = blobSet.UploadFromStream(fileName, organisationHash, stream, contentType);
            fileDetails.Size = stream.Length;
            fileDetails.Version = version;
            fileDetails.Extension = extension;
            fileDetails.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

            //update storage space
            AddStorageUsed(organisationSlug, fileDetails.Size);

            return fileDetails;
        }



        /// <summary>
        /// Keeps the part of an existing versioned name before _V and swaps in the new version and
        /// the new file's extension. For example, uniqueName abc_V1.pdf with version 2 and fileName
        /// notes.docx gives abc_V2.docx. uniqueName must contain _V, because IndexOf returns -1
        /// otherwise and Substring then throws.
        /// </summary>
        public FileDetails UploadNewDocumentVersion(string organisationSlug, string fileName, string uniqueName, Stream stream, int version, string contentType = null)
        {
            //first validate if there is an enough space for the new files.
            VerifyAvailableDiskSpace(organisationSlug, stream.Length);

            var blobSet = _context.BlobSet(organisationSlug);

            var extension = Path.GetExtension(fileName);            
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(uniqueName);
            fileNameWithoutExtension = fileNameWithoutExtension.Substring(0, fileNameWithoutExtension.IndexOf("_V"));
            uniqueName = string.Format("{0}_V{1}{2}", fileNameWithoutExtension, version, extension);

            var fileDetails = blobSet.UploadFromStream(fileName, uniqueName, stream, contentType);
            fileDetails.Size = stream.Length;
            fileDetails.Version = version;
            fileDetails.Extension = extension;
            fileDetails.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);          

            //update storage space
            AddStorageUsed(organisationSlug, fileDetails.Size);

            return fileDetails;
        }

        public FileDetails UploadStream(string contextType, long contextId, string fileName, string path, Stream stream, string contentType = null, int version = 1)
        {
            IBlobSet blobSet = null;
            var uniqueName = string.Empty;
            // Only the template context is accepted; any other contextType throws before anything
            // is uploaded.
            if (contextType == "template")
            {
                blobSet = _context.TemplateFileSet(contextId);                        
            }
            else
                throw new Exception("Unexpected blob set");

            var extension = Path.GetExtension(fileName);
            switch (contextType)
            {
                case "organisation":
                case "contact":
                case "project":
                    uniqueName = string.Format("{0}{1}_{2}_V{3}{4}", !string.IsNullOrWhiteSpace(path) ? path + "/" : "", Path.GetFileNameWithoutExtension(fileName), Guid.NewGuid().ToString(), version, extension);
                    break;

                // Template blobs are named from the file name plus the context id, so letter.docx
                // with contextId 7 becomes letter.docx_V7. A repeat upload for the same template
                // and file name therefore reuses the same blob name, and the version argument does
                // not affect the name.
                case "template":
                    EnsureNoRelativeSegments(fileName);
                    uniqueName = string.Format("{0}_V{1}", fileName, contextId);
                    break;                
            }

            var fileDetails = blobSet.UploadFromStream(fileName, uniqueName, stream, contentType);
            fileDetails.Size = stream.Length;
            fileDetails.Version = version;
            fileDetails.Extension = extension;
            fileDetails.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);

            return fileDetails;
        }

        /// <summary>
        /// Downloads the whole blob into memory and decodes it as UTF-8, so it suits text content.
        /// The memory stream is disposed once the text is decoded.
        /// </summary>
        public string GetContent(string container, string filePath)
        {
            var fileDetail = _context.BlobSet(container);
            var buffer = string.Empty;

            using (var stream = new MemoryStream())
            {
                fileDetail.DownloadToStream(filePath, stream);
                buffer = Encoding.UTF8.GetString(stream.ToArray());
            }

            return buffer;
        }

        public bool HasFile(string container, string filePath)
        {                                 
            return _context.BlobSet(container).Exist(filePath);            
        }

        /// <summary>
        /// The blob is buffered fully into a MemoryStream that is not disposed here. It belongs to
        /// the returned model and is rewound to position 0 so the caller reads from the start.
        /// </summary>
        public BlobDownloadModel GetBlob(string container, string filePath)
        {            
            var blobSet = _context.BlobSet(container);

            MemoryStream memoryStream = new MemoryStream();
            blobSet.DownloadToStream(filePath, memoryStream);

            var model = new BlobDownloadModel();
            model.BlobStream = memoryStream;
            model.BlobLength = memoryStream.Length;
            model.BlobContentType = blobSet.GetFileType(filePath);
            model.BlobStream.Position = 0;

            return model;
        }

        /// <summary>
        /// The copy goes into the same container under a new unique name with the same extension.
        /// </summary>
        public BlobDownloadModel CopyBlob(string container, string filePath)
        {
            var model = GetBlob(container, filePath);
            // The new name is a fresh guid plus the source extension, so report.pdf is copied as
            // <guid>.pdf.
            var copyName = Guid.NewGuid() + Path.GetExtension(filePath);

            _context.BlobSet(container).UploadFromStream(Path.GetFileName(filePath), copyName, model.BlobStream, model.BlobContentType);
            model.BlobFileName = copyName;
            // Uploading reads the shared stream to its end, so it is rewound again before the
            // model, now carrying the copy's name, is returned.
            model.BlobStream.Position = 0;

            return model;
        }

        /// <summary>
        /// Builds a read-only shared-access URL whose validity starts five minutes before now and
        /// ends expireInHours after now, 24 hours by default.
        /// </summary>
        public string GetDownloadUrl(string container, string filePath, string friendlyFileName=null, int expireInHours = 24)
        {
            var signedPolicy = new SharedAccessBlobPolicy();
            signedPolicy.SharedAccessStartTime = DateTime.UtcNow.AddMinutes(-5);
            signedPolicy.SharedAccessExpiryTime = DateTime.UtcNow.AddHours(expireInHours);
            signedPolicy.Permissions = SharedAccessBlobPermissions.Read;          

            var blob = _context.Container(container).GetBlockBlobReference(filePath);
            string sasContainerToken=string.Empty;

            // With a friendly name, the signature carries a Content-Disposition attachment header,
            // so browsers save the blob under that name rather than its stored name.
            if (string.IsNullOrWhiteSpace(friendlyFileName))
            { 
                sasContainerToken = blob.GetSharedAccessSignature(signedPolicy);
            }
            else
            {
                SharedAccessBlobHeaders headers = new SharedAccessBlobHeaders()
                {
                    ContentDisposition = "attachment; filename=\"" + friendlyFileName + "\""
                };

                sasContainerToken = blob.GetSharedAccessSignature(signedPolicy, headers);
            }


            // The returned URL is the blob address with the signature token appended as its query
            // string.
            return blob.Uri?.ToString() + sasContainerToken;          
        }

        public void ClearDownloadUrl(string container,string filePath)
        {
            // The key shape matches the one UploadThumbnailStream clears, so the same container
            // and path reach the same cache entry.
            ApplicationDataCache.Clear($"sharedURLCacheKey_{container}_{filePath}");
        }

        public void Delete(string container, string fileName)
        {
            _context.BlobSet(container).Delete(fileName);
        }

        /// <summary>
        /// Fits the image inside the canvas without distortion, centres it and fills the rest with
        /// white, using the smaller of the two ratios. For example, a 1000 by 500 image on a 500 by
        /// 500 canvas gives ratios 0.5 and 1 and a zoom of 0.5. It is drawn at 500 by 250 with
        /// offsets 0 and 125. Smaller images are enlarged the same way.
        /// </summary>
        private Stream resizeImage(Stream sourceImage, int canvasWidth, int canvasHeight)                                                           
        {            
            var image = Image.FromStream(sourceImage);
            var newImage = new Bitmap(canvasWidth, canvasHeight);

            Graphics gNew = Graphics.FromImage(newImage);

            var width = image.Width;
            var height = image.Height;

            gNew.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            gNew.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            gNew.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            gNew.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;

            double widthRatio = canvasWidth / (double)width;
            double heightRatio = canvasHeight / (double)height;
            double zoomFactor = widthRatio < heightRatio ? widthRatio : heightRatio;
            
            int newImageHeight = Convert.ToInt32(height * zoomFactor);
            int newImageWidth = Convert.ToInt32(width * zoomFactor);
            int invisibleHorizontalSpace = Convert.ToInt32((canvasWidth - (width * zoomFactor)) / 2);
            int invisibleVerticalSpace = Convert.ToInt32((canvasHeight - (height * zoomFactor)) / 2);
                    
            gNew.Clear(Color.FromArgb(255, 255, 255));
            gNew.DrawImage(image, invisibleHorizontalSpace, invisibleVerticalSpace, newImageWidth, newImageHeight);

            // The second installed encoder is used at quality 100, so the output format follows
            // that encoder and not the uploaded file.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();
            var parameters = new EncoderParameters(1);
            parameters.Param[0] =new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 100L);

            var stream = new MemoryStream();
            newImage.Save(stream, codecs[1], parameters);
            stream.Position = 0;

            return stream;            
        }

        public void RemoveOrganisationLogo(long organisationId)
        {
            RemoveLogo(organisationId);
        }

        /// <summary>
        /// Image and thumbnail go to fixed names under the user name, so each upload replaces the
        /// previous pair. The returned details describe the main image only.
        /// </summary>
        public FileDetails UploadProfileImage(string userName, string fileName, Stream stream, Stream thumbnailStream)
        {
            var blobSet = _context.UserImageSet();

            var uniqueName = $"{userName}/profile/image";
            var fileDetails = blobSet.UploadFromStream(fileName, uniqueName, stream);

            var uniqueThumbnailName = $"{userName}/profile/thumbnail";
            blobSet.UploadFromStream(fileName, uniqueThumbnailName, thumbnailStream);

            return fileDetails;
        }

        public bool ProfileImageExist(string userName)
        {
            // Existence is judged by the thumbnail blob alone.
            return _context.UserImageSet().Exist($"{userName}/profile/thumbnail");
        }
        public void RemoveProfileImage(string userName)
        {
            _context.UserImageSet().Delete($"{userName}/profile/image");
            _context.UserImageSet().Delete($"{userName}/profile/thumbnail");
        }

        /// <summary>
        /// Follows the same flow as the organisation logo, but on a 110 by 60 canvas. The blob gets
        /// a unique name under the slug and a content type built from the extension; for example,
        /// .png gives image/png.
        /// </summary>
        public FileDetails UploadReportImage(string organisationSlug, string fileName, Stream stream)
        {
            stream = resizeImage(stream, 110, 60);
            var blobSet = _context.ReportLogoSet();              
            var uniqueName = $"{organisationSlug}/reportLogo/image-{Guid.NewGuid().ToString()}{Path.GetExtension(fileName)}";
            return blobSet.UploadFromStream(fileName, uniqueName, stream, "image/" + Path.GetExtension(fileName).Replace(".", ""));
        }

        private static void EnsureNoRelativeSegments(string blobName)
        {
            // A null name passes. Otherwise the name is split on both slash kinds, and any segment
            // that is exactly . or .. is rejected, so a/../b fails while a..b is allowed.
            if (blobName != null && blobName.Split('/', '\\').Any(segment => segment == "." || segment == ".."))
            {
                throw new ArgumentException("The file name contains invalid path segments.", nameof(blobName));
            }
        }

        private void AddStorageUsed(string organisationSlug, long SizeInBytes)
        {
            // Adds the uploaded size to the subscription's StorageUsedBytes, the same counter
            // VerifyAvailableDiskSpace reads.
            var organisation = _organisationService.GetBySlug(organisationSlug);
            var subscription = organisation.Subscription;
            subscription.StorageUsedBytes += SizeInBytes;
        }
        private void VerifyAvailableDiskSpace(string organisationSlug, long additionalSizeInBytes)
        {
            var organisation = _organisationService.GetBySlug(organisationSlug);            

            var subscription = organisation.Subscription;

            // Reaching the limit exactly is allowed. With 900 bytes used and 1000 available, an
            // upload of 100 passes and one of 101 throws an IOException carrying TooMuchStorage.
            if ((subscription.StorageUsedBytes + additionalSizeInBytes) > subscription.StorageSpaceBytes)
            {                
                throw new IOException(Bralario.L10n.Strings.TooMuchStorage);
            }
        }       
    }
}
