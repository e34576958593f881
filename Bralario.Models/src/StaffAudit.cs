/*
 * An audit record of a staff member within an organisation. It stores free text, a security matrix
 * string, the time of the audit and the acting user's name and full name. The Id is a string
 * rather than a number.
 */
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class StaffAudit : BasePracticeModelWithOrganisationId
    {
        public StaffAudit()
        {
            // Starting as an empty string means a new audit's SecurityMatrix is never null unless
            // it is set to null explicitly.
            SecurityMatrix = "";
        }
        public string Id { get; set; }
        public override long OrganisationId { get; set; }
        public long StaffId { get; set; }
        public string Text { get; set; }
        public string SecurityMatrix { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string Username { get; set; }
        public string UserFullname { get; set; }
    }
}
