/*
 * Plain holder pairing a record Id with its OrganisationId, both as long.
 */
namespace Bralario.Models
{
    public class CallbackHandlerItemDetails
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
    }
}
