/*
 * Plain data holder with document and version ids, two file-name strings, and flags for checkout
 * state and latest revision. It has no behaviour of its own.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v2
{
    public class DocumentDuplicatedFileName
    {
        public bool IsDocumentCheckedOut { get; set; }
        public string FileNameWithExtension { get; set; }
        public bool IsLatestRevision { get; set; }
        public string DocumentNameWithExtension { get; set; }
        public long DocumentId { get; set; }
        public long DocumentVersionId { get; set; }
    }
}
