/*
 * Reads and stages changes to purchase orders and their items through an Entity Framework context,
 * with each query filtered by organisation id. Lookups return either a single order (by id with
 * its items, or by PO number for import) or filtered lists that share one query builder. The write
 * methods change entities tracked by the context and never save, so the caller must save that
 * context afterwards. Create copies the header and the items with a positive amount. Update copies
 * only header fields. Delete removes the items before the order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository class for all database related methods and objects for PurchaseOrder
    /// </summary>
    public class PurchaseOrderRepository : EfRepository<IPracticeDbContext, PurchaseOrder>, IPurchaseOrderRepository
    {
        /// <summary>
        /// Context object
        /// </summary>
        private IPracticeDbContext _context;

        /// <summary>
        /// A constructor for the class library.
        /// </summary>
        /// <param name="context">The context.</param>
        public PurchaseOrderRepository(IPracticeDbContext context)
            : base(context)
        {
            // The base class and this field receive the same context instance.
            _context = context;
        }

        /// <summary>
        /// Gets the Purchase Order.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        public PurchaseOrder GetPurchaseOrderById(long organisationId, long id)
        {
            // Include eager-loads the items. An id belonging to another organisation yields null,
            // the same as an id that does not exist.
            return
                Context.PurchaseOrders.Where(x => x.Id == id && x.OrganisationId == organisationId)
                    .Include(x => x.PurchaseOrderItems)
                    .FirstOrDefault();
        }



        public PurchaseOrder GetPurchaseOrderByPONumberForImport(long organisationId, string poNumber)
        {
            // This placeholder is replaced by the query result, so the method returns null when
            // nothing matches.
            var result = new PurchaseOrder();

            // AsNoTracking means edits to the returned order are not picked up when the context
            // saves. Only StatusId 1 matches. If a PO number is duplicated, FirstOrDefault picks
            // one row in no defined order.
            result = Context.PurchaseOrders.Where(a => a.PONumber == poNumber && a.OrganisationId == organisationId && a.StatusId==1).AsNoTracking().FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Gets the Purchase Orders.
        /// </summary>
        /// 

        private IQueryable<PurchaseOrder> GetFilteredPurchaseOrders(PurchaseOrderCriteria criteria)
        {

            // Nothing runs against the database here. The query is only composed, and it executes
            // when a caller enumerates or pages it.
            var query = _context.PurchaseOrders
                .Where(a => a.OrganisationId == criteria.OrganisationId);


            if (criteria.PurchaseOrderStatusId.HasValue)
            {
                // A null status id applies no status filter.
                query = query.Where(a => a.StatusId == criteria.PurchaseOrderStatusId);
            }


            // Search
            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // A null or empty search string skips this filter. Otherwise it matches any PO
                // number containing the text.
                query = query.Where(a => a.PONumber.Contains(criteria.Search));
            }



            // default order desc by id
            query = query.OrderByDescending(a => a.Id);

            // Callers receive the query already ordered by descending Id.
            return query;
        }


        public IList<PurchaseOrder> GetPurchaseOrdersByOrganisationId(long organisationId)
        {
            // Only the organisation filter applies, so every status is returned and the whole list
            // is loaded, newest Id first.
            return GetFilteredPurchaseOrders(new PurchaseOrderCriteria() {
                OrganisationId = organisationId
            }).ToList();
        }


        /// <summary>
        /// Gets the purchase orders.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>A paging list of Purchase Orders.</returns>
        public IPagingList<PurchaseOrder> GetPagedPurchaseOrders(PurchaseOrderCriteria criteria)
        {
            // The descending Id order from the builder decides which rows fall on each page.
            return GetFilteredPurchaseOrders(criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// Creates the purchase order.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="purchaseOrder">The purchase order.</param>
        /// <param name="purchaseOrderNumber">The next purchase order number</param>
        /// <returns>A Purchase Order.</returns>
        public PurchaseOrder Create(long organisationId, PurchaseOrder purchaseOrder, string purchaseOrderNumber)
        {
            // Only zero is rejected. A negative id passes this check.
            if (organisationId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Id and items are not copied from the input. The PO number comes from the parameter,
            // not from purchaseOrder.PONumber.
            var newPurchaseOrder = new PurchaseOrder
            {
                OrganisationId = organisationId,
                SupplierId = purchaseOrder.SupplierId,
                ProjectId = purchaseOrder.ProjectId,
                PONumber = purchaseOrderNumber,
                Date = purchaseOrder.Date,
                DueDate = purchaseOrder.DueDate,
                Notes = purchaseOrder.Notes,
                StatusId = purchaseOrder.StatusId,
                SubTotal = purchaseOrder.SubTotal,
                Tax = purchaseOrder.Tax,
                TotalIncTax = purchaseOrder.TotalIncTax,
                PurchaseOrderItems = new List<PurchaseOrderItem>()
            };

            // A null item list on the caller's object is replaced with an empty list, so the loop
            // runs zero times. This also changes the caller's instance.
            if (purchaseOrder.PurchaseOrderItems == null)
            {
                purchaseOrder.PurchaseOrderItems = new List<PurchaseOrderItem>();
            }

            foreach (PurchaseOrderItem item in purchaseOrder.PurchaseOrderItems)
            {
                // Lines whose Units × UnitAmount is zero or negative are dropped. For example, 3 ×
                // 0 = 0 is skipped and -1 × 5 = -5 is skipped, but -2 × -5 = 10 is kept.
                if ((item.Units * item.UnitAmount) > 0)
                {
                    // Money fields are rounded to two places with Math.Round's default
                    // midpoint-to-even rule. Each item takes ProjectId from the header, not from
                    // the source item.
                    var newItem = new PurchaseOrderItem()
                    {
                        OrganisationId = organisationId,
                        Units = item.Units,
                        UnitAmount = Math.Round(item.UnitAmount, 2),
                        Description = item.Description,
                        TaxAmount = Math.Round(item.TaxAmount, 2),
                        TaxRuleId = item.TaxRuleId,
                        AmountIncTax = Math.Round(item.AmountIncTax, 2),
                        AmountExTax = Math.Round(item.AmountExTax, 2),
                        ProjectId = purchaseOrder.ProjectId
                    };
                    newPurchaseOrder.PurchaseOrderItems.Add(newItem);
                }
            }

            // Add only stages the order and its items. They are inserted when SaveChanges runs on
            // this context.
            _context.PurchaseOrders.Add(newPurchaseOrder);
            return newPurchaseOrder;
        }

        /// <summary>
        /// Updates an existing purchase order's header from the given one; does nothing when the
        /// order is not found in the organisation. Items are not touched.
        /// </summary>
        public void Update(long organisationId, PurchaseOrder purchaseOrder)
        {
            // The order loaded here is tracked, so these assignments are written on the next save.
            // Unlike Create, the PO number is taken from the input object.
            var result = GetPurchaseOrderById(organisationId, purchaseOrder.Id);
            if (result != null)
            {
                result.SupplierId = purchaseOrder.SupplierId;
                result.ProjectId = purchaseOrder.ProjectId;
                result.PONumber = purchaseOrder.PONumber;
                result.Date = purchaseOrder.Date;
                result.DueDate = purchaseOrder.DueDate;
                result.Notes = purchaseOrder.Notes;
                result.StatusId = purchaseOrder.StatusId;
                result.Tax = purchaseOrder.Tax;
                result.SubTotal = purchaseOrder.SubTotal;
                result.TotalIncTax = purchaseOrder.TotalIncTax;
            }
        }

        /// <summary>
        /// Bills are built from purchase orders by PurchaseOrderService.CreateBillFromPurchaseOrder;
        /// this repository member is not used.
        /// </summary>
        public Bill CreateBillFromPurchaseOrder(long id)
        {
            throw new NotImplementedException();
        }





        /// <summary>
        /// Deletes the purchase order.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="id">The id.</param>
        public void Delete(long organisationId, long id)
        {


            // ToList materialises the items before any Remove, so the set is not modified while
            // the query is being read. Items are removed even when the order itself is not found.
            foreach (var item in _context.PurchaseOrderItems.Where(x => x.OrganisationId == organisationId && x.PurchaseOrderId == id).ToList())
            {
                _context.PurchaseOrderItems.Remove(item);
            }

            // SingleOrDefault throws if more than one row matches the organisation and id.
            var purchaseOrder = _context.PurchaseOrders.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (purchaseOrder != null)
            {
                _context.PurchaseOrders.Remove(purchaseOrder);
            }


        }


        public void ChangePurchaseOrderStatus(PurchaseOrder purchaseOrder, long purchaseOrderStatusId)
        {
            // The order is looked up by the caller's organisation and id, so the object passed in
            // does not need to be tracked. Only this looked-up copy receives the new status.
            var trackedPurchaseOrder = _context.PurchaseOrders.SingleOrDefault(x => x.OrganisationId == purchaseOrder.OrganisationId && x.Id == purchaseOrder.Id);
            if (trackedPurchaseOrder == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }
            // change status
            trackedPurchaseOrder.StatusId = purchaseOrderStatusId;


        }



        public PurchaseOrder MarkPurchaseOrderAsBilled(long organisationId, long id)
        {
            // Include loads the items so that the loop below can flag them.
            var po = Context.PurchaseOrders.Where(x => x.Id == id && x.OrganisationId == organisationId).Include(x=>x.PurchaseOrderItems).FirstOrDefault();

            if (po == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }


            // An order with no items still has its status changed.
            foreach (var item in po.PurchaseOrderItems)
            {
                item.IsBilled = true;
            }

            // The status is set to the fixed value 2, whatever it was before.
            po.StatusId = 2;

            // The returned order is tracked but not yet saved.
            return po;


        }
    }
}
