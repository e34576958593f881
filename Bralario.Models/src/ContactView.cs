namespace Bralario.Models
{
    /// <summary>
    /// A contact as listed when a user searches contacts across the organisations they belong to.
    /// </summary>
    public class ContactView
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string CardId { get; set; }
        public string OrganisationName { get; set; }
        /// <summary>
        /// The organisation's slug.
        /// </summary>
        public string Slug { get; set; }
    }
}
