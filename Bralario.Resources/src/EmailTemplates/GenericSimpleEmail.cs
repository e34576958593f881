/*
 * Two settable strings, a message and a subject, with no logic or defaults.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class GenericSimpleEmail
    {
        public string Message { get; set; }
        public string Subject { get; set; }
    }
}
