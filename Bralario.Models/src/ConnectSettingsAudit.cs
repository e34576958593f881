/*
 * One audit line for a connect settings row, noting the text, the time and who acted; unlike the
 * sibling entities, its Id is a string.
 */
using System;

namespace Bralario.Models
{
    public class ConnectSettingsAudit : BasePracticeModelWithOrganisationId
    {
        public ConnectSettingsAudit()
        {
            // Starts as an empty string rather than null.
            SecurityMatrix = "";
        }
        public string Id { get; set; }
        public override long OrganisationId { get; set; }
        public long ConnectSettingsId { get; set; }
        public string Text { get; set; }
        public string SecurityMatrix { get; set; }
        public DateTime AuditDateTime { get; set; }
        public string Username { get; set; }
        public string UserFullname { get; set; }
    }
}
