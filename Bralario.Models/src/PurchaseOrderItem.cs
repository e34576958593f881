/*
 * Describes one purchase order line mapped to the PurchaseOrderItemOld table, with a description,
 * whole-number units, a tax rule, amounts and a billed flag. PurchaseOrderId holds the parent
 * order's id, and the virtual PurchaseOrder property navigates to that order; it is the reverse of
 * PurchaseOrder.PurchaseOrderItems.
 */
using Bralario.L10n;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    [Table("PurchaseOrderItemOld")]
    public class PurchaseOrderItem : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Description", ResourceType = typeof(Strings))]
        public string Description { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Units", ResourceType = typeof(Strings))]
        public long Units { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "TaxRule", ResourceType = typeof(Strings))]
        public long TaxRuleId { get; set; }

        /// <summary>
        /// The four amount fields are plain stored doubles. Nothing here computes one from another
        /// or checks that AmountExTax plus TaxAmount equals AmountIncTax.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "AmountIncTax", ResourceType = typeof(Strings))]
        public double AmountIncTax { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "AmountExTax", ResourceType = typeof(Strings))]
        public double AmountExTax { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "TaxAmount", ResourceType = typeof(Strings))]
        public double TaxAmount { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "UnitAmount", ResourceType = typeof(Strings))]
        public double UnitAmount { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "PurchaseOrder", ResourceType = typeof(Strings))]
        public long PurchaseOrderId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Project", ResourceType = typeof(Strings))]
        public long ProjectId { get; set; }

        /// <summary>
        /// The billed flag is kept per line, so one order can have some items billed and others
        /// not.
        /// </summary>
        public bool IsBilled { get; set; }

        public virtual PurchaseOrder PurchaseOrder { get; set; }
    }
}
