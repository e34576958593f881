/*
 * Three lowercase string constants: contact, project and organisation.
 */
namespace Bralario.Infrastructure.Models
{
    public class BillsContextType
    {
        public const string Contact = "contact";
        public const string Project = "project";
        public const string Organisation = "organisation";
    }
}
