namespace Bralario.Resources.EmailTemplates
{
    /// <summary>
    /// Model for the email sent when a subscription add-on expires.
    /// No sender fills it yet, so it has no fields.
    /// </summary>
    public class SubscriptionAddonExpires
    {
    }
}
