using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Infrastructure
{
    /// <summary>
    /// Classifies file names by extension only, not by content.
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// List of valid image types
        /// </summary>
        static readonly HashSet<string> validImageExtensions = new HashSet<string> { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

        /// <summary>
        /// Returns true if the file extension is an image, e.g. png, jpg
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsImage(this string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            // Path.GetExtension returns the leading dot, or an empty string when there is none,
            // which matches no entry.
            string ext = Path.GetExtension(fileName);
            // Lower-casing makes "photo.JPG" match ".jpg".
            return validImageExtensions.Contains(ext.ToLower());
        }

        /// <summary>
        /// Returns true if the extension is a a Portable Document File e.g .pdf
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsPDF(this string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }

            string ext = Path.GetExtension(fileName);
            return ext.ToLower() == ".pdf";
        }

        /// <summary>
        /// Returns a list of extensions for image files e.g. png, jpg
        /// </summary>
        /// <returns></returns>
        public static List<string> GetImageFileExtensions()
        {
            // Returns a new list on each call. HashSet enumeration order is not guaranteed.
            return validImageExtensions.ToList();
        }
    }
}
