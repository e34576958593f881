/*
 * A purchase order recipient, held as a contact id and contact.
 */
namespace Bralario.Models
{
    public class PurchaseOrderRecipientBookmarksDTO
    {
        public long Id { get; set; }
        public long ContactId { get; set; }
        public Contact Recipient { get; set; }
    }
}
