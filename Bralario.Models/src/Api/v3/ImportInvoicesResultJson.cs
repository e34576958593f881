namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes the result of an import upload.
    /// </summary>
    public class ImportInvoicesResultJson
    {
        /// <summary>
        /// Amount skipped
        /// </summary>
        /// <example>0</example>
        public int SkippedCount { get; set; }

        /// <summary>
        /// Amount imported
        /// </summary>
        /// <example>0</example>
        public int ImportedCount { get; set; }

        /// <summary>
        /// Amount errored
        /// </summary>
        /// <example>1</example>
        public int ErrorCount { get; set; }

        /// <summary>
        /// Specifies whether is an error count. For importing invoices there will alwys be one error
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Encrypted key to download the resul file
        /// </summary>
        public string DownloadResultFileKey { get; set; }

        /// <summary>
        /// http url to be called for result file download
        /// </summary>
        public string ResultFileDownloadUrl { get; set; }
    }
}
