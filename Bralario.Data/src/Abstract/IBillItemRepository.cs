/*
 * Bill item contract scoped by organisation: lookup by id, lists of all items or only unallocated
 * items for a bill, create, update, delete, an export listing, and total units per bill for
 * migration.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IBillItemRepository
    {
        BillItem GetBillItemById(long organisationId, long id);

        BillItem Update(BillItem billItem);

        IList<BillItem> GetUnAllocatedBillItemsByBillId(long organisationId, long id);

        IList<BillItem> GetBillItemsByBillId(long organisationId, long id);

        BillItem Delete(long organisationId, long id);

        BillItem Create(long organisationId, BillItem billItem, long billId);

        IList<BillItem> GetAllForExport(long organisationId);

        /// <summary>
        /// Overload that takes an onCreated callback of type Action&lt;BillItem&gt; in place of a
        /// prepared BillItem and bill id.
        /// </summary>
        BillItem Create(long organisationId, System.Action<BillItem> onCreated);

        Dictionary<long, BillTotalUnits> GetBillItemsTotalUnitsForMigration(long organisationId, List<long> billIds);
    }
}
