/*
 * Pairs a contact and project id with that contact's name and email address.
 */
namespace Bralario.Models
{
    public class ProjectContactEmail
    {
        public long ContactId { get; set; }
        public long ProjectId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
