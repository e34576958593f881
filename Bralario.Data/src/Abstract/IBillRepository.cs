/*
 * Bill contract scoped by organisation id: lookup by id, or by number, contact name and date for
 * payment imports; paged and counted searches by BillsCriteria; status changes, allocation marking
 * and unallocated item counts; creation, update and delete; listings from a date, for connect, and
 * for export; and bill id lists for migration.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Data.Abstract
{
    public interface IBillRepository
    {
        Bill GetBillById(long organisationId, long id);

        List<Bill> GetBillForImportPayment(long organisationId, string billNumber, string billContactName, DateTime billDate);

        IPagingList<Bill> GetPagedBills(BillsCriteria criteria);

        Bill SetAllocationComplete(Bill bill);

        void ChangeBillStatus(Bill bill, long billStatusId);

        long GetUnAllocatedItemCount(Bill bill);

        Bill Update(Bill bill);

        long GetBillCount(BillsCriteria criteria);

        void Delete(long organisationId, long id);

        Bill Create(long organisationId, Bill bill);

        /// <summary>
        /// Overload that takes an onCreated callback of type Action&lt;Bill&gt; in place of a
        /// prepared Bill.
        /// </summary>
        Bill Create(long organisationId, System.Action<Bill> onCreated);

        IList<Bill> GetAllFromDate(long organisationId, DateTime date);

        IList<Bill> GetAllFromDateForConnect(long organisationId, DateTime date);

        IList<Bill> GetAllForExport(long organisationId);

        IList<long> GetBillIdsForMigration(long organisationId);
    }
}
