/*
 * Three lower-case string constants, compiled into any caller that references them.
 */
namespace Bralario.Infrastructure.Models
{
    public class NotesContextType
    {
        public const string Contact = "contact";
        public const string Project = "project";
        public const string Staff = "staff";
    }
}
