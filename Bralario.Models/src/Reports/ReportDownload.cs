/*
 * Pairs a stored document id with the URL it can be downloaded from.
 */
using Bralario.Infrastructure.Concrete;
using Bralario.Models.Abstract;

namespace Bralario.Models.Reports
{
    public class ReportDownload
    {
        public long DocumentId { get; set; }
        public string DownloadUrl { get; set; }
    }
}
