namespace Bralario.Resources.EmailTemplates
{
    /// <summary>
    /// Model for the email domain validation email.
    /// No sender fills it yet, so it has no fields.
    /// </summary>
    public class EmailDomainValidation
    {
    }
}
