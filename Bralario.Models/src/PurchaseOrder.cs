/*
 * Describes a purchase order header mapped to the PurchaseOrderOld table, with dates, supplier and
 * project ids, a status and totals, and its line items through PurchaseOrderItems. Display
 * attributes take their labels from the localised Strings resources. Two properties exist only in
 * memory, and the status text is looked up from the status id each time it is read.
 */
using Bralario.Infrastructure;
using Bralario.L10n;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    [Table("PurchaseOrderOld")]
    public class PurchaseOrder : BasePracticeModelWithOrganisationId
    {
        public long Id { get; set; }
        public override long OrganisationId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "POHash", ResourceType = typeof(Strings))]
        public string PONumber { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Date", ResourceType = typeof(Strings))]
        public DateTime Date { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "DueDate", ResourceType = typeof(Strings))]
        public DateTime DueDate { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Supplier", ResourceType = typeof(Strings))]
        public long SupplierId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Project", ResourceType = typeof(Strings))]
        public long ProjectId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Notes", ResourceType = typeof(Strings))]
        public string Notes { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Status", ResourceType = typeof(Strings))]
        public long StatusId { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "SubTotal", ResourceType = typeof(Strings))]
        public double SubTotal { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "Tax", ResourceType = typeof(Strings))]
        public double Tax { get; set; }

        [System.ComponentModel.DataAnnotations.Display(Name = "TotalIncTax", ResourceType = typeof(Strings))]
        public double TotalIncTax { get; set; }

        /// <summary>
        /// NotMapped, so it is neither stored nor loaded with the row; it stays false unless code
        /// sets it on the object.
        /// </summary>
        [NotMapped]
        public bool IsOpenAndNotBilled { get; set; }

        public virtual ICollection<PurchaseOrderItem> PurchaseOrderItems { get; set; }

        /// <summary>
        /// Like IsOpenAndNotBilled, it is not stored; it holds a supplier name beside SupplierId
        /// and is null until assigned.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "SupplierName", ResourceType = typeof(Strings))]
        [NotMapped]
        public string SupplierName { get; set; }

        /// <summary>
        /// Read-only and computed on every access by passing StatusId to
        /// WellKnownData.GetPurchaseOrderStatus and taking its Text, so it follows any change to
        /// StatusId without being set itself.
        /// </summary>
        public string StatusDescription
        {
            get
            {
                return  WellKnownData.GetPurchaseOrderStatus(StatusId).Text;
            }                
        }
    }
}
