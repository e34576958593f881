/*
 * Reads, creates, deletes and updates the billed flag of purchase order items, with every query
 * filtered by organisation id. Changes are made on entities held by the shared context, and no
 * save is called here. Create builds a fresh item from the given values, rounding its money
 * fields.
 */
using Bralario.Data.Abstract;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using System.Linq;
using Bralario.Models;
using Bralario.L10n;
using System;
using System.Collections;

namespace Bralario.Data.Concrete
{
    public class PurchaseOrderItemRepository : EfRepository<IPracticeDbContext, PurchaseOrderItem>, IPurchaseOrderItemRepository
    {
        /// <summary>
        /// Holds the same context instance that is passed to the base class. Every query in this
        /// class uses this field.
        /// </summary>
        private IPracticeDbContext _context;

        public PurchaseOrderItemRepository(IPracticeDbContext context)
            : base(context)
        {
            _context = context;
        }

        public IList<Bralario.Models.PurchaseOrderItem> GetPurchaseOrderItemByPurchaseOrderId(long organisationId, long id)
        {
            return _context.PurchaseOrderItems.Where(a => a.OrganisationId == organisationId && a.PurchaseOrderId == id).ToList();
        }

        public Bralario.Models.PurchaseOrderItem Delete(long organisationId, long id)
        {
            // Returns the removed item, or null when no match exists, so callers can tell whether
            // anything was deleted.
            var item = _context.PurchaseOrderItems.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();

            if (item != null)
            {
                _context.PurchaseOrderItems.Remove(item);
            }
            return item;
        }

        public Bralario.Models.PurchaseOrderItem GetPurchaseOrderItemById(long organisationId, long id)
        {

            var poItem = _context.PurchaseOrderItems.SingleOrDefault(a => a.OrganisationId == organisationId && a.Id == id);

            // Unlike Delete, a missing item raises KeyNotFoundException instead of returning null.
            if (poItem == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            return poItem;
        }

        /// <summary>
        /// isBilled defaults to false, so a call with only two arguments clears the billed flag.
        /// </summary>
        public void MarkUnMarkBilledStatus(long organisationId, long purchaseOrderItemId, bool isBilled = false)
        {
            var po = _context.PurchaseOrderItems.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == purchaseOrderItemId);

            if (po == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);

            po.IsBilled = isBilled;
        }

        /// <summary>
        /// to be used in after create purchase order(when it is under approved)
        /// </summary>
        public PurchaseOrderItem Create(long organisationId, PurchaseOrderItem purchaseOrderItem, long purchaseOrderId)
        {
            // Copies the caller's values into a new entity. The organisation and purchase order
            // ids come from the parameters, not from the passed item.
            PurchaseOrderItem newpoItem = new PurchaseOrderItem();
            newpoItem.OrganisationId = organisationId;
            newpoItem.PurchaseOrderId = purchaseOrderId;
            newpoItem.ProjectId = purchaseOrderItem.ProjectId;
            newpoItem.Units = purchaseOrderItem.Units;
            // Math.Round to two places uses the default midpoint mode, which rounds halves to
            // even. For decimal values, 2.345 becomes 2.34 and 2.355 becomes 2.36. Units is copied
            // without rounding.
            newpoItem.UnitAmount = Math.Round(purchaseOrderItem.UnitAmount, 2);
            newpoItem.Description = purchaseOrderItem.Description;
            newpoItem.TaxAmount = Math.Round(purchaseOrderItem.TaxAmount, 2);
            newpoItem.TaxRuleId = purchaseOrderItem.TaxRuleId;
            newpoItem.AmountIncTax = Math.Round(purchaseOrderItem.AmountIncTax, 2);
            newpoItem.AmountExTax = Math.Round(purchaseOrderItem.AmountExTax, 2);
            newpoItem.Description = purchaseOrderItem.Description;
            _context.PurchaseOrderItems.Add(newpoItem);

            return newpoItem;
        }
    }
}
