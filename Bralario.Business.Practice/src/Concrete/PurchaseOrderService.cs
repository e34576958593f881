/*
 * Loads, creates, edits and deletes purchase orders and their line items through the database unit
 * of work, and commits each change with SaveChanges. Orders read for display or import get a
 * supplier name from the projects service's contact lookup. Update synchronises the stored item
 * list with the incoming one: stored items missing from the request are deleted, new ones are
 * added and matching ones are overwritten. CreateBillFromPurchaseOrder copies an order and its
 * items into a bill, saves it through the bill service, then marks the order as billed.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Business.Practice.Concrete
{
    public class PurchaseOrderService : BaseService, IPurchaseOrderService
    {
        private ITableUnitOfWork _table;
        private IOrganisationsService _service;
        private IProjectsService _porjectService;
        private IBillsService _billService;
        private INotificationService _notificationService;
        private ITemplateService _templateService;
        private IPracticeTableContext _legacyPracticetable;
        private IAdminTableContext _adminTable;
        /// <summary>
        /// Every public write method here ends with SaveChanges on this unit of work.
        /// </summary>
        private IDatabaseUnitOfWork _db;

        public PurchaseOrderService(
            ITableUnitOfWork table,
            ICurrentUser currentUser,
            IPracticeTableContext practicetable,
            IOrganisationsService service,
            IProjectsService porjectService,
            IBillsService billService,
            INotificationService notificationService,
            ITemplateService templateService,
            IAdminTableContext adminTable,
            IDatabaseUnitOfWork db)
            : base(currentUser)
        {
            _table = table;
            _db = db;
            _legacyPracticetable = practicetable;
            _adminTable = adminTable;
            _service = service;
            _porjectService = porjectService;
            _billService = billService;
            _notificationService = notificationService;
            _templateService = templateService;
        }

        public void SendEmail(string id)
        {

        }

        /// <summary>
        /// Returns null when nothing matches; otherwise fills the two display-only fields
        /// IsOpenAndNotBilled and SupplierName.
        /// </summary>
        public PurchaseOrder GetPurchaseOrderById(long organisationId, long id)
        {
            var result = _db.PurchaseOrders.GetPurchaseOrderById(organisationId, id);
            if (result != null)
            {
                var existingBillNumber = result.PurchaseOrderItems.Where(a => a.IsBilled).Count();
                // True only when the status id is 1 and no item is billed; for example, status 1
                // with two unbilled items gives true, but the same order with one billed item
                // gives false.
                result.IsOpenAndNotBilled = result.StatusId == 1 && existingBillNumber == 0 ? true : false;
                var supplier = _porjectService.GetOrganisationContactItem(result.OrganisationId, result.SupplierId);
                // With no matching contact, SupplierName keeps the value the repository gave it.
                if (supplier != null)
                {
                    result.SupplierName = supplier.Text;
                }
            }

            return result;
        }

        public PurchaseOrder GetPurchaseOrderByPONumberForImport(long organisationId, string poNumber)
        {
            var result = _db.PurchaseOrders.GetPurchaseOrderByPONumberForImport(organisationId, poNumber);
            if (result != null)
            {
                if (result.PurchaseOrderItems != null)
                {
                    // Only unbilled items stay visible to the import, so three items with one
                    // billed come back as two.
                    result.PurchaseOrderItems = result.PurchaseOrderItems.Where(a => !a.IsBilled).ToList();
                }
                else
                {
                    // A null item list becomes an empty one, so callers can enumerate the items
                    // without a null check.
                    result.PurchaseOrderItems = new List<PurchaseOrderItem>();
                }
                // Uses the caller's organisationId instead of the one on the loaded order.
                var supplier = _porjectService.GetOrganisationContactItem(organisationId, result.SupplierId);
                if (supplier != null)
                {
                    result.SupplierName = supplier.Text;
                }
            }
            return result;
        }

        public void Create(long organisationId, PurchaseOrder purchaseOrder)
        {
            // The next number comes from the numbering repository under the "PurchaseOrder" key
            // and goes to the repository with the new order.
            var number = _db.Numberings.GetPONumber(organisationId, "PurchaseOrder");
            _db.PurchaseOrders.Create(organisationId, purchaseOrder, number);
            _db.SaveChanges();
        }

        public void Update(PurchaseOrder purchaseOrder)
        {
            var result = _db.PurchaseOrders.GetPurchaseOrderById(purchaseOrder.OrganisationId, purchaseOrder.Id);
            // When no stored order matches, the header is left unchanged, but the item sync below
            // still runs.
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

            if(purchaseOrder.PurchaseOrderItems == null)
            {
                // A null list is treated as empty, so the deletion pass removes every stored item
                // of the order.
                purchaseOrder.PurchaseOrderItems = new List<PurchaseOrderItem>();
            }

            // Deletion pass: a stored item survives only if an incoming item has the same Id;
            // stored ids 5, 6, 7 with incoming ids 5 and 0 delete 6 and 7.
            var existingitems = _db.PurchaseOrderItems.GetPurchaseOrderItemByPurchaseOrderId(purchaseOrder.OrganisationId, purchaseOrder.Id);
            foreach (var existingItem in existingitems)
            {
                var isStillExist = false;
                foreach (var item in purchaseOrder.PurchaseOrderItems)
                {
                    if (existingItem.Id == item.Id)
                    {
                        isStillExist = true;
                    }
                }

                if (!isStillExist)
                {
                    _db.PurchaseOrderItems.Delete(existingItem.OrganisationId, existingItem.Id);
                }
            }

            foreach (var item in purchaseOrder.PurchaseOrderItems)
            {
                if (item.Id == 0)
                {
                    // An Id of 0 marks a new item, and it is created only when Units × UnitAmount
                    // is positive; 2 × 10.00 is created, while 0 units or a negative amount is
                    // skipped.
                    if ((item.Units * item.UnitAmount) > 0)
                    {
                        _db.PurchaseOrderItems.Create(purchaseOrder.OrganisationId, item, purchaseOrder.Id);
                    }
                }
                else
                {
                    // An incoming Id with no stored item is ignored, and money values are rounded
                    // to two decimals, so 12.3456 is stored as 12.35.
                    var result2 = _db.PurchaseOrderItems.GetPurchaseOrderItemById(purchaseOrder.OrganisationId, item.Id);
                    if (result2 != null)
                    {
                        result2.Units = item.Units;
                        result2.UnitAmount = Math.Round(item.UnitAmount, 2);
                        // The item takes the order's ProjectId, not the one sent with the item.
                        result2.ProjectId = purchaseOrder.ProjectId;
                        result2.Units = item.Units;
                        result2.UnitAmount = Math.Round(item.UnitAmount, 2);
                        result2.Description = item.Description;
                        result2.TaxAmount = Math.Round(item.TaxAmount, 2);
                        result2.TaxRuleId = item.TaxRuleId;
                        result2.AmountIncTax = Math.Round(item.AmountIncTax, 2);
                        result2.AmountExTax = Math.Round(item.AmountExTax, 2);
                        result2.Description = item.Description;
                    }
                }
            }

            // One save commits the header edits, deletions, creations and item updates together.
            _db.SaveChanges();
        }

        public void Delete(long organisationId, long id)
        {
            _db.PurchaseOrders.Delete(organisationId, id);
            _db.SaveChanges();
        }

        public void UpdateStatus(PurchaseOrder purchaseOrder)
        {
            // The order is passed together with its own StatusId as the target status.
            _db.PurchaseOrders.ChangePurchaseOrderStatus(purchaseOrder, purchaseOrder.StatusId);
            _db.SaveChanges();
        }

        /// <summary>
        /// Returns an empty Bill without creating anything when the order is not found.
        /// </summary>
        public Bill CreateBillFromPurchaseOrder(long organisationId, long id)
        {
            var purchaseOrder = _db.PurchaseOrders.GetPurchaseOrderById(organisationId, id);
            var bill = new Bill();
            if (purchaseOrder != null)
            {
                bill.OrganisationId = purchaseOrder.OrganisationId;
                bill.Date = purchaseOrder.Date;
                bill.StatusId = purchaseOrder.StatusId;
                bill.Notes = purchaseOrder.Notes;
                bill.ContactId = purchaseOrder.SupplierId;
                bill.SubTotal = Convert.ToDecimal(purchaseOrder.SubTotal);
                bill.Tax = Convert.ToDecimal(purchaseOrder.Tax);
                bill.TotalIncTax = Convert.ToDecimal(purchaseOrder.TotalIncTax);
                bill.BillItems = new List<BillItem>();
                // Each bill item keeps the order's PONumber and its source PurchaseOrderItemId,
                // which links it back to the order line; values are converted to decimal and
                // BillOptionId is fixed at 1.
                foreach (var item in purchaseOrder.PurchaseOrderItems)
                {
                    bill.BillItems.Add(new BillItem
                    {
                        Notes = item.Description,
                        PONumber = purchaseOrder.PONumber,
                        Units = Convert.ToDecimal(item.Units),
                        UnitAmount = Convert.ToDecimal(item.UnitAmount),
                        AmountExTax = Convert.ToDecimal(item.AmountExTax),
                        AmountIncTax = Convert.ToDecimal(item.AmountIncTax),
                        TaxAmount = Convert.ToDecimal(item.TaxAmount),
                        TaxRuleId = item.TaxRuleId,
                        PurchaseOrderItemId = item.Id,
                        ProjectId = purchaseOrder.ProjectId,
                        BillOptionId = 1
                    });
                }


                // The bill service's return value replaces the local bill, so the caller gets the
                // bill as that service returns it.
                bill = _billService.Create(purchaseOrder.OrganisationId, bill);

                // The order is marked billed only after the bill has been created, and the save
                // below persists the mark.
                _db.PurchaseOrders.MarkPurchaseOrderAsBilled(purchaseOrder.OrganisationId, id);
            }

            _db.SaveChanges();

            return bill;
        }

        public IPagingList<PurchaseOrder> GetPagedPurchaseOrders(PurchaseOrderCriteria criteria)
        {
            var result = _db.PurchaseOrders.GetPagedPurchaseOrders(criteria);

            // Each row on the page gets its own contact lookup to fill SupplierName.
            foreach (var item in result.Items)
            {
                var supplier = _porjectService.GetOrganisationContactItem(item.OrganisationId, item.SupplierId);
                if (supplier != null)
                {
                    item.SupplierName = supplier.Text;
                }
            }

            return result;
        }
    }
}
