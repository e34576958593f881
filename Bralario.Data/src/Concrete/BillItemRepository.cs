using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System.Data.Entity;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for accessing BillItems
    /// </summary>
    public class BillItemRepository : EfRepository<IPracticeDbContext, BillItem>, IBillItemRepository
    {
        /// <summary>
        /// The base class gets the same context, so this field and the inherited Context refer to
        /// the same instance.
        /// </summary>
        private IPracticeDbContext _context;

        /// <summary>
        /// Constructor
        /// </summary>
        public BillItemRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets a Bill Item by Id
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="id">The Bill Item Id</param>
        /// <returns>The Bill Item</returns>
        public BillItem GetBillItemById(long organisationId, long id)
        {
            // Filtering on organisation as well as Id means an item from another organisation is
            // reported as not found. SingleOrDefault throws if more than one row matches.
            var item = _context.BillItems.SingleOrDefault(a => a.OrganisationId == organisationId && a.Id == id);

            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            return item;
        }

        /// <summary>
        /// Gets the Bill Items total units from the database prior to a migration
        /// </summary>
        /// <param name="organisationId">The organisation Id for which to get Bill Items for</param>
        /// <param name="billIds">A collection of bill Ids for which to get the pre migration Bill Item units total for</param>
        /// <returns>List of <see cref="BillTotalUnits"/></returns>
        public Dictionary<long, BillTotalUnits> GetBillItemsTotalUnitsForMigration(long organisationId, List<long> billIds)
        {
            // The grouping and the sum run in the database. A bill with no items gets no entry, so
            // callers must allow for missing keys, and an empty billIds list gives an empty
            // dictionary. For example, items with Units 2 and 3 on bill 10 give an entry for 10
            // with a total of 5.
            var list = _context.BillItems
                .Where(bi => bi.OrganisationId == organisationId && billIds.Contains(bi.BillId))
                .GroupBy(bi => bi.BillId)
                .Select(group => new BillTotalUnits { BillId = group.Key, BillItemsTotalUnits = group.Sum(item => item.Units) })
                .ToDictionary(btu => btu.BillId, btu => btu);

            return list;
        }

        /// <summary>
        /// Updates a Bill Item
        /// </summary>
        /// <param name="billItem">The Bill item to update</param>
        /// <returns>The update Bill item</returns>
        public BillItem Update(BillItem billItem)
        {
            // The lookup is by Id only. The entity returned is tracked, so changes made to it are
            // written when the context saves.
            var item = _context.BillItems.SingleOrDefault(x => x.Id == billItem.Id);

            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            return item;
        }

        /// <summary>
        /// Gets a list of unallocated bill items
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="billId">The Bill Id</param>
        /// <returns>A list of unallocated bill items that has been tagged (is ready for allocation)</returns>
        public IList<BillItem> GetUnAllocatedBillItemsByBillId(long organisationId, long billId)
        {
            // Get all tagged and not yet allocated BillItems by Bill id
            return _context.BillItems
                .Where(b => b.OrganisationId == organisationId && b.BillId == billId && b.ProjectId != null
                 && b.Group1Id != null && b.Tran1Id != null && b.BillOptionId != null && b.BillRateId != null
                 && b.TransactionId == null).ToList();
        }

        /// <summary>
        /// Gets a list of Bill Items by bill Id
        /// </summary>
        /// <param name="organisationId">The organisation Id</param>
        /// <param name="billId">The bill Id</param>
        /// <returns>List of <see cref="BillItem"/></returns>
        public IList<BillItem> GetBillItemsByBillId(long organisationId, long billId)
        {
            return _context.BillItems.Where(a => a.OrganisationId == organisationId && a.BillId == billId).ToList();
        }

        /// <summary>
        /// Deletes a Bill Item
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="id">The Bill Item Id</param>
        /// <returns>The deleted Bill Item</returns>
        public BillItem Delete(long organisationId, long id)
        {
            // Returns null when nothing matches. Remove only marks the item for deletion until
            // SaveChanges runs.
            var membership = _context.BillItems.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();

            if (membership != null)
            {
                _context.BillItems.Remove(membership);
            }

            return membership;
        }

        /// <summary>
        /// Creates a new Bill Item.
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="onCreated">Execute something on the created bill item.</param>
        /// <returns>The created Bill Item.</returns>
        public BillItem Create(long organisationId, Action<BillItem> onCreated)
        {
            // Transactions starts out empty so the callback can add to it without a null check.
            var billItem = new BillItem
            {
                OrganisationId = organisationId,
                Transactions = new List<Transaction>()
            };

            // The callback runs before Add, so the values it sets are present when the entity
            // starts being tracked. If it throws, nothing is added.
            onCreated(billItem);

            Context.BillItems.Add(billItem);

            return billItem;
        }

        /// <summary>
        /// Creates a Bill Item.
        /// <para>CreatedOn is set on save changes.</para>
        /// </summary>
        /// <param name="organisationId">The Organisation Id.</param>
        /// <param name="billItem">The bill item.</param>
        /// <param name="billId">The Bill Id.</param>
        /// <returns>The created Bill Item.</returns>
        public BillItem Create(long organisationId, BillItem billItem, long billId)
        {
            // Fields are copied onto a new instance, so the caller's object is never tracked; Id
            // and Transactions are not copied. Amounts are rounded to 2 places with halves going
            // away from zero: 2.125 becomes 2.13 and -2.125 becomes -2.13.
            var billItemToAdd = new BillItem()
            {
                OrganisationId = organisationId,
                BillId = billId,
                Units = billItem.Units,
                UnitAmount = Math.Round(billItem.UnitAmount, 2, MidpointRounding.AwayFromZero),
                Notes = billItem.Notes,
                PONumber = billItem.PONumber,
                TaxAmount = Math.Round(billItem.TaxAmount, 2, MidpointRounding.AwayFromZero),
                TaxRuleId = billItem.TaxRuleId,
                AmountIncTax = Math.Round(billItem.AmountIncTax, 2, MidpointRounding.AwayFromZero),
                AmountExTax = Math.Round(billItem.AmountExTax, 2, MidpointRounding.AwayFromZero),
                PurchaseOrderItemId = billItem.PurchaseOrderItemId,
                ProjectId = billItem.ProjectId,
                Group1Id = billItem.Group1Id,
                Tran1Id = billItem.Tran1Id,
                BillRateId = billItem.BillRateId,
                BillOptionId = billItem.BillOptionId,
                ExpenseTypeId = billItem.ExpenseTypeId
            };

            // The item is only queued for insert; nothing reaches the database until SaveChanges.
            _context.BillItems.Add(billItemToAdd);
            return billItemToAdd;
        }

        /// <summary>
        /// Get all from database.
        /// <para>No Tracking Is Enabled.</para>
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <returns>Tracking Disabled - All BillItem Records.</returns>
        public IList<BillItem> GetAllForExport(long organisationId)
        {
            // With AsNoTracking, changes made to the returned items are never saved, and the
            // context does not keep them for a large export.
            return _context.BillItems.AsNoTracking().Where(x => x.OrganisationId == organisationId).ToList();
        }
    }
}
