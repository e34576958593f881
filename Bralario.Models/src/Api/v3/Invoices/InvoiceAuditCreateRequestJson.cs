/*
 * Request body for recording an invoice audit entry: who acted (StaffId), the activity type, the
 * contacts involved, and the value before and after.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3.Invoices
{
    public class InvoiceAuditCreateRequestJson
    {
        public long OrganisationId { get; set; }
        public long InvoiceId { get; set; }
        public int ActivityTypeId { get; set; }
        public long StaffId { get; set; }
        public List<long> ContactIds { get; set; }
        public string PreviousValue { get; set; }
        public string NewValue { get; set; }
    }
}
