/*
 * Records the result of checking one document revision for upload: the number and revision, a
 * matching status enum value and a message.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentRevisionUploadValidation
    {
        public string DocumentNumber { get; set; }
        public string Revision { get; set; }
        public WellKnownConstants.DocumentMetadataMatchingStatuses Status { get; set; }
        public string Message { get; set; }
    }
}
