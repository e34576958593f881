using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class OrganisationAudit
    {
        public DateTime AuditDateTime { get; set; }
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string SecurityMatrix { get; set; }
        public string Text { get; set; }
        public string UserFullname { get; set; }
        public string Username { get; set; }
    }
}
