/*
 * Defines two independent data holders for invitations: one carrying sender, recipient, project
 * and subject text, the other carrying names, organisation, links, message and layout strings.
 * Neither has logic beyond constructors that start some strings empty.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class PortalInvitation
    {
        /// <summary>
        /// Only AdvertURL starts empty; Title, Slug, Alight, InvitationArea, Subject and the name
        /// fields stay null until set.
        /// </summary>
        public PortalInvitation()
        {
            AdvertURL = string.Empty;
        }

        public string Title { get; set; }
        public string SenderName { get; set; }
        public string SenderFirstName { get; set; }
        public string SenderOrganisationName { get; set; }
        public string ExternalProjectTitle { get; set; }
        public string RecipientName { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }

        public string Slug { get; set; }

        public string Alight { get; set; }

        public string InvitationArea { get; set; }

        public string Subject { get; set; }

    }

    public class StaffInvitation
    {
        /// <summary>
        /// Starts five strings empty; SenderOrganisation, Slug, Italics, Message and Align stay
        /// null until assigned.
        /// </summary>
        public StaffInvitation()
        {
            Name = string.Empty;
            SenderName = string.Empty;
            OrganisationName = string.Empty;
            Url = string.Empty;
            AdvertURL = string.Empty;
        }

        public string Name { get; set; }
        public string SenderName { get; set; }
        public string OrganisationName { get; set; }
        public string SenderOrganisation { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
        public string Slug { get; set; }
        public string Italics { get; set; }
        public string Message { get; set; }
        public string Align { get; set; }
       
    }
}
