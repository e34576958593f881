/*
 * One purchase order line with description, units and amounts; every amount is nullable and none
 * is derived from another here.
 */
namespace Bralario.Models
{
    public class PurchaseOrderItemBookmarksDTO
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public decimal? Units { get; set; }
        public decimal? UnitAmount { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? AmountIncTax { get; set; }
        public decimal? AmountExTax { get; set; }
    }
}
