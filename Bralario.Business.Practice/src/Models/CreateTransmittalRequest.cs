/*
 * Request payload for creating a transmittal on a project: a reason id, subject, message, the
 * recipient project contact ids and the documents to include. Documents can be listed as bare
 * version ids or as document/version id pairs. None of the lists are created here, so each one
 * stays null unless the caller sets it.
 */
using System.Collections.Generic;

namespace Bralario.Business.Practice.Models
{
    /// <summary>
    /// Pairs a document id with a specific version id of that document, for use in the Documents
    /// list.
    /// </summary>
    public class CreateTransmittalDocument {
        public long DocumentId { get; set; }
        public long DocumentVersionId { get; set; }
    }
    public class CreateTransmittalRequest
    {
        public long ProjectId { get; set; }
        public long ReasonId { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public List<long> RecipientProjectContactIds { get; set; }
        public List<long> DocumentVersionIds { get; set; }

        public List<CreateTransmittalDocument> Documents { get; set; }
    }
}
