/*
 * Declares image operations: creating and rotating thumbnails from ImageQueueMessage values with
 * bool results, rotating a thumbnail stream by an integer angle, and generating a small thumbnail
 * from a container and file name.
 */
using System.IO;
using Bralario.Data.Concrete.Jobs;

namespace Bralario.Business.Practice.Abstract
{
    public interface IImageProcessorService
    {
        bool CreateThumbnail(ImageQueueMessage message);
        bool RotateImage(ImageQueueMessage message);
        MemoryStream RotateThumbnailImage(MemoryStream stream, int angle);
        bool GenerateSmallThumbnail(string containerName, string fileName);
    }
}
