/*
 * Carries the organisation id and invoice id for a request to return an invoice to WIP.
 */
namespace Bralario.Models.Api.v2.Admin
{
    public class InvoiceReturnToWipRequest
    {
        public long OrganisationId { get; set; }
        public long InvoiceId { get; set; }
    }
}
