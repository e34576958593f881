/*
 * Records one text entry against a subscription, keyed by id only, stamping the time and the
 * acting user's name and full name as plain strings.
 */
using System;

namespace Bralario.Models
{
    public class SubscriptionAudit : NoOrganisationID
    {
        public string Id { get; set; }
        public long SubscriptionId { get; set; }
        public string Text { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string Username { get; set; }
        public string UserFullname { get; set; }
    }
}
