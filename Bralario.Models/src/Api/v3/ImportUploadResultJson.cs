namespace Bralario.Models.Api.v3
{
    /// <summary>
    /// Describes the result of an import upload.
    /// </summary>
    public class ImportUploadResultJson
    {
        /// <summary>
        /// The result of an import job
        /// </summary>
        /// <example>true</example>
        public bool Result { get; set; }
        /// <summary>
        /// The unique Id of the import job
        /// </summary>
        /// <example>63599429b782412a819c22ce150c46da</example>
        public string JobId { get; set; }
    }
}
