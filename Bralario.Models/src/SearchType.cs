namespace Bralario.Models
{
    /// <summary>
    /// What a site search looks through: everything, or one kind of record.
    /// </summary>
    public enum SearchType
    {
        All,
        Organisations,
        Payments,
        Projects,
        Documents,
        Contacts
    }
}
