/*
 * Plain data holder with a string id and user id, an audit type and provider string, and a
 * timestamp; it has no behaviour.
 */
using System;

namespace Bralario.Models
{
    public class ApplicationAudit
    {
        public String Id { get; set; }
        public String UserId { get; set; }
        public String AuditType { get; set; }
        public String Provider { get; set; }
        public DateTime AuditDateTime { get; set; }
    }
}
