/*
 * Carries preview data for one document: its filename, a HasPreview flag, full and thumbnail
 * preview URLs, and an email body.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class DocumentPreview
    {
        public long DocumentId { get; set; }

        public string Filename { get; set; }

        public bool HasPreview { get; set; }

        public string PreviewUrl { get; set; }

        public string PreviewUrlThumbnail { get; set; }

        public string EmailBody { get; set; }
    }
}
