namespace Bralario.Models
{
    /// <summary>
    /// A contact as listed for picking: its name, type and card id, and for people the company
    /// they belong to (ParentContactID 0 when none).
    /// </summary>
    public class ContactSummary
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public long ContactTypeId { get; set; }
        public string TypeDisplay { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string CardId { get; set; }
        public long ParentContactID { get; set; }
        public string ParentContactName { get; set; }
        public int PersonnelCount { get; set; }
    }
}
