using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// One audit entry of a change to an organisation's settings or security matrix, kept in table
    /// storage.
    /// </summary>
    public class OrganisationAudit
    {
        public DateTime AuditDateTime { get; set; }
        public string Id { get; set; }
        public long OrganisationId { get; set; }
        public string SecurityMatrix { get; set; }
        public string Text { get; set; }
        public string UserFullname { get; set; }
        public string Username { get; set; }
    }
}
