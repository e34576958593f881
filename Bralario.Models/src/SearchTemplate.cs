namespace Bralario.Models
{
    /// <summary>
    /// The group a site search result belongs to; each group is paged on its own.
    /// </summary>
    public enum SearchTemplate
    {
        Organisation,
        Payment,
        Projects,
        Documents,
        Contacts
    }
}
