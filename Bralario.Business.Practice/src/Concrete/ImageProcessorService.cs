/*
 * Turns a queued image message into stored, scaled PNG copies and, when asked, first rotates the
 * original. CreateThumbnail reads the blob through the files service and runs each entry of Sizes
 * through UploadScaled. It then flags the document version in the database. RotateImage calls
 * RotateThumbnailImage, uploads the result over the original name and then calls CreateThumbnail,
 * which fetches the blob again, so the copies show the rotated picture. GenerateSmallThumbnail
 * writes only the first size and leaves the database alone.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Makes the scaled copies of an image document that the document views show
    /// (thumbnail_small_, _medium_, _large_ and _lightbox_ followed by the blob's unique name) and
    /// rotates images.
    /// </summary>
    public class ImageProcessorService : IImageProcessorService
    {
        /// <summary>
        /// Order matters: GenerateSmallThumbnail always takes entry 0. {0} is replaced by the
        /// blob's unique name, so each size is a separate blob beside the original.
        /// </summary>
        private static readonly (string Prefix, int MaxSide)[] Sizes =
        {
            ("thumbnail_small_{0}", 150),
            ("thumbnail_medium_{0}", 400),
            ("thumbnail_large_{0}", 800),
            ("thumbnail_lightbox_{0}", 1600)
        };

        /// <summary>
        /// Both dependencies are set once by the constructor and shared by every call.
        /// </summary>
        private IFilesService _filesService;
        private IDatabaseUnitOfWork _db;

        public ImageProcessorService(IFilesService filesService, IDatabaseUnitOfWork db)
        {
            _filesService = filesService;
            _db = db;
        }

        /// <summary>
        /// Writes every thumbnail size of the message's blob and marks its document version as
        /// having its image ready.
        /// </summary>
        public bool CreateThumbnail(ImageQueueMessage message)
        {
            var blob = _filesService.GetBlob(message.OrganisationSlug, message.UniqueName);
            using (var image = Image.FromStream(blob.BlobStream))
            {
                foreach (var size in Sizes)
                {
                    UploadScaled(image, message.OrganisationSlug, string.Format(size.Prefix, message.UniqueName), size.MaxSide);
                }
            }

            // Runs only after every size has been uploaded. When no version matches the ids, the
            // copies stay stored, nothing is saved and the method still returns true.
            var documentVersion = _db.DocumentVersions.GetById(message.OrganisationId, message.DocumentVersionId);
            if (documentVersion != null)
            {
                documentVersion.ImageReady = true;
                documentVersion.ThumbnailGenerationStatus = "GENERATED";
                // Clears any error text left by an earlier failed run, so the version reads as
                // generated without a stale error.
                documentVersion.ThumbnailGenerationError = null;
                _db.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// Rotates the message's blob in place by Angle degrees (a multiple of 90), then makes its
        /// thumbnails again.
        /// </summary>
        public bool RotateImage(ImageQueueMessage message)
        {
            var blob = _filesService.GetBlob(message.OrganisationSlug, message.UniqueName);
            var rotated = RotateThumbnailImage(blob.BlobStream, message.Angle);
            // Overwrites the original under the same name, keeping its content type, before the
            // thumbnails are made; the fresh GetBlob inside CreateThumbnail then reads the rotated
            // bytes.
            _filesService.UploadThumbnailStream(message.OrganisationSlug, message.UniqueName, rotated, blob.BlobContentType);
            return CreateThumbnail(message);
        }

        public MemoryStream RotateThumbnailImage(MemoryStream stream, int angle)
        {
            // Rewinds first, since the stream may already have been read to its end.
            stream.Position = 0;
            using (var image = Image.FromStream(stream))
            {
                var format = image.RawFormat;
                image.RotateFlip(RotationFor(angle));
                var output = new MemoryStream();
                // MemoryBmp marks a bitmap built in memory, which has no file encoder, so such
                // images are written as PNG; any other image is saved in the format it was read
                // in.
                image.Save(output, format.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : format);
                output.Position = 0;
                return output;
            }
        }

        public bool GenerateSmallThumbnail(string containerName, string fileName)
        {
            var blob = _filesService.GetBlob(containerName, fileName);
            using (var image = Image.FromStream(blob.BlobStream))
            {
                UploadScaled(image, containerName, string.Format(Sizes[0].Prefix, fileName), Sizes[0].MaxSide);
            }
            return true;
        }

        private static RotateFlipType RotationFor(int angle)
        {
            // Normalises to 0–359 even for negative angles, e.g. -90 gives (-90 + 360) % 360 =
            // 270; a value that is not a multiple of 90, such as 45, falls to no rotation.
            switch (((angle % 360) + 360) % 360)
            {
                case 90: return RotateFlipType.Rotate90FlipNone;
                case 180: return RotateFlipType.Rotate180FlipNone;
                case 270: return RotateFlipType.Rotate270FlipNone;
                default: return RotateFlipType.RotateNoneFlipNone;
            }
        }

        /// <summary>
        /// Scales down to fit maxSide on the longer side (never up) and stores it as a PNG.
        /// </summary>
        private void UploadScaled(Image image, string container, string name, int maxSide)
        {
            // Scales from the longer side, capped at 1 so small images are not enlarged: 3000×2000
            // at 400 gives 400/3000 ≈ 0.133, i.e. 400×267; 100×50 at 150 stays 100×50.
            var scale = Math.Min(1d, (double)maxSide / Math.Max(image.Width, image.Height));
            // Keeps at least 1 pixel, since a very thin image would otherwise round to 0: 10000×5
            // at 150 gives height round(0.075) = 0, which is raised to 1.
            var width = Math.Max(1, (int)Math.Round(image.Width * scale));
            var height = Math.Max(1, (int)Math.Round(image.Height * scale));

            using (var bitmap = new Bitmap(width, height))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var output = new MemoryStream())
            {
                // High-quality bicubic filtering is set before DrawImage stretches the whole
                // source onto the new bitmap.
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, width, height);
                bitmap.Save(output, ImageFormat.Png);
                output.Position = 0;
                _filesService.UploadThumbnailStream(container, name, output, "image/png");
            }
        }
    }
}
