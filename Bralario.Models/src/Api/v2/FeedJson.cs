/*
 * Wraps one feed entry with payload slots for an invoice, a comment, a chat, a contact or a shared
 * set. ItemType reports which slot is filled.
 */
using Bralario.Infrastructure;
using System;

namespace Bralario.Models.Api.v2
{
    public class FeedJson
    {
        /// <summary>
        /// Date defaults to the server's local time at the moment of construction.
        /// </summary>
        public FeedJson() {
            Date = DateTime.Now;
        }

        public long Id { get; set; }
        public DateTime Date { get; set; }
        public bool Unread { get; set; }
        public string ItemType { 
            // The slots are checked in a fixed order and the first non-null one wins. For example,
            // with both Comment and Chat set the result is "COMMENT", and with none set it is an
            // empty string.
            get {
                if (Invoice != null)
                {
                    return "INVOICE";
                } else if (Comment != null)
                {
                    return "COMMENT";
                }
                else if (Chat != null)
                {
                    return "CHAT";
                }
                else if (Contact != null)
                {
                    return "CONTACT";
                }
                else if (Share != null)
                {
                    return "SHARE";
                }

                return ""; 
            } 
        }
        public FeedInvoiceJson Invoice { get; set; }
        public FeedCommentJson Comment { get; set; }
        public FeedCommentJson Chat { get; set; }
        public FeedContactJson Contact { get; set; }
        public FeedSharedSetJson Share { get; set; }

    }
}
