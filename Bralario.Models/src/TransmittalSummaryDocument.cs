/*
 * Shapes for a transmittal summary of documents. A shared base holds the transmittal,
 * organisation, project, display number and sent date, and a per-document row adds number, title,
 * id and revision. JSON-facing classes group the revisions under one document.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class TransmittalSummaryBase
    {
        public long TransmittalId { get; set; }
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }
        public string DisplayNumber { get; set; }
        public DateTime SentDate { get; set; }
    }

    public class TransmittalSummaryDocument : TransmittalSummaryBase
    {
        public string DocumentNumber { get; set; }
        public string DocumentTitle { get; set; }
        public long DocumentId { get; set; }
        public string Revision { get; set; }
    }

    public class TransmittalSummaryDocumentJson
    {
        public long DocumentId { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentTitle { get; set; }
        public List<TransmittalSummaryRevisionJson> Revisions { get; set; }
        /// <summary>
        /// Held apart from Revisions; nothing here works it out from the list.
        /// </summary>
        public TransmittalSummaryRevisionJson LastUpdate { get; set; }
    }

    public class TransmittalSummaryRevisionJson
    {
        /// <summary>
        /// The property names are lower-case, so a serializer that keeps declared names emits these
        /// exact keys.
        /// </summary>
        public long transmittalId { get; set; }
        public string revision { get; set; }
        /// <summary>
        /// Nullable, unlike createDate, so a revision may have no date.
        /// </summary>
        public DateTime? date { get; set; }
        public int version { get; set; }
        public DateTime createDate { get; set; }
    }
}
