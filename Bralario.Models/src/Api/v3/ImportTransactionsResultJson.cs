/*
 * Reports an import run's skipped, imported and errored counts, plus a result-file key, a download
 * URL and a tag.
 */
namespace Bralario.Models.Api.v3
{
    public class ImportTransactionsResultJson
    {
        public int SkippedCount { get; set; }

        public int ImportedCount { get; set; }

        public int ErrorCount { get; set; }

        public string DownloadResultFileKey { get; set; }

        public string ResultFileDownloadUrl { get; set; }

        public string Tag { get; set; }
    }
}
