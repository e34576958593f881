/*
 * Eight settable strings describing a staff member, their organisation and links.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class NewStaff
    {
        /// <summary>
        /// Starts every property as an empty string, so none reads null unless a caller assigns
        /// null; FullName is stored on its own and is not built from FirstName and LastName.
        /// </summary>
        public NewStaff()
        {
            UserName = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            FullName = string.Empty;
            Email = string.Empty;
            OrganisationName = string.Empty;
            Url = string.Empty;
            AdvertURL = string.Empty;
        }

        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string OrganisationName { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }

    }
}
