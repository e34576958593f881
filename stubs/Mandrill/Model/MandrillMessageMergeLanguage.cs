// Stand-in for Mandrill.Model.MandrillMessageMergeLanguage: how merge tags in a template are read.
namespace Mandrill.Model
{
    public enum MandrillMessageMergeLanguage
    {
        Mailchimp,
        Handlebars
    }
}
