/*
 * Holds the fields for importing one contact record, including its organisation, an optional
 * parent contact and an optional security level.
 */
namespace Bralario.Models
{
    public class ContactItemForImport
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        /// <summary>
        /// Null when the contact has no parent contact.
        /// </summary>
        public long? ParentContactId { get; set; }
        public long? SecurityLevelId { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsStaff { get; set; }
        public long ContactTypeId { get; set; }
        public string CardId { get; set; }
    }
}
