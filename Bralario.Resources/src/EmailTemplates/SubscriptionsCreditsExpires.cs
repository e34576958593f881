namespace Bralario.Resources.EmailTemplates
{
    /// <summary>
    /// Model for the email sent when subscription credits expire.
    /// No sender fills it yet, so it has no fields.
    /// </summary>
    public class SubscriptionsCreditsExpires
    {
    }
}
