/*
 * Names a document number and the revision labels requested for upload.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Documents
{
    public class DocumentRevisionUpload
    {
        public string DocumentNumber { get; set; }
        public List<string> RevisionsToUpload { get; set; }
    }
}
