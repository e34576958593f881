/*
 * Local user record for the sync. The constructor defaults to a verified end-user restricted to
 * organisation tickets. ZendeskProxy takes the organisation id as a separate argument rather than
 * reading Organization_id.
 */
namespace Bralario.Data.Zendesk.Entities
{
    public class User
    {
        public User()
        {
            this.Verified = true;
            this.Role = "end-user";
            this.Ticket_restriction = "organization";
        }

        public string Name { get; set; }
        public string Email { get; set; }
        public bool Verified { get; set; }
        public string Phone { get; set; }
        public long Organization_id { get; set; }
        public string Role { get; set; }
        public string Ticket_restriction { get; set; }
        public string Time_zone { get; set; }
    }
}
