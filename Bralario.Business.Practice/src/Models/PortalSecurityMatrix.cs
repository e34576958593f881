namespace Bralario.Models
{
    /// <summary>
    /// What one contact may do in one project's portal, from the contact's project-contact row.
    /// Without portal access nothing is allowed. Access level 1 (collaboration only) reads the
    /// feed, starts and answers chats; level 2 (project and tasks, what staff and invited contacts get) also
    /// sends transmittals, and staff at that level post announcements.
    /// </summary>
    public class PortalSecurityMatrix
    {
        public long OrganisationId { get; set; }
        public long ProjectId { get; set; }

        public bool CanReadTheFeed { get; set; }
        public bool CanCreateChat { get; set; }
        public bool CanReplyChat { get; set; }
        public bool CanCreateTransmittal { get; set; }
        public bool CanCreateAnnouncement { get; set; }

        /// <summary>
        /// projectContact is the contact's row on the project other than a stage-manager row; null
        /// when there is none.
        /// </summary>
        public void SetMatrix(long organisationId, long projectId, Contact contact, ProjectContact projectContact)
        {
            OrganisationId = organisationId;
            ProjectId = projectId;

            var accessLevel = projectContact != null && projectContact.HasPortalAccess ? projectContact.PortalAccessLevel.GetValueOrDefault() : 0;

            CanReadTheFeed = accessLevel >= 1;
            CanCreateChat = accessLevel >= 1;
            CanReplyChat = accessLevel >= 1;
            CanCreateTransmittal = accessLevel >= 2;
            CanCreateAnnouncement = accessLevel >= 2 && contact != null && contact.IsStaff;
        }
    }
}
