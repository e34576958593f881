/*
 * A display row for a document version: an id, the version text and a date already formatted as a
 * string.
 */
using System;

namespace Bralario.Models
{
    public class ShareSetDocumentVersion
    {
        public long Id { get; set; }
        public string Version { get; set; }
        public string DateDisplay { get; set; }
    }
}
