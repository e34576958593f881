/*
 * A flat summary of one contact's share of a document: the contact id and name, a URL, a notify
 * flag, a shared count and a download count.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class ShareDocumentSummary
    {
        public long ContactId { get; set; }
        public string Contact { get; set; }
        public string Url { get; set; }
        public bool IsNotify { get; set; }
        public int SharedCount { get; set; }
        public int Downloads { get; set; }

    }
}
