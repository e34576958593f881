/*
 * Carries a user's name, email and security level alongside an organisation's name, slug and
 * active flag.
 */
namespace Bralario.Models
{
    public class EmailOrganisation
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string SecurityLevel { get; set; }
        public string Organisation { get; set; }
        public string Slug { get; set; }
        public bool IsActive { get; set; }
    }
}
