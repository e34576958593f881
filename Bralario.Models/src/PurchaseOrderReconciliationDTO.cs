/*
 * Holds a purchase order id with the decimal amounts to reconcile, as public fields rather than
 * properties.
 */
namespace Bralario.Models
{
    public class PurchaseOrderReconciliationDTO
    {
        public long PurchaseOrderId;
        public decimal ReconcilingAmountExTax;
        public decimal ReconcilingTax;
        public decimal ReconcilingAmountIncTax;
    }
}
