/*
 * Declares bill operations scoped by organisation: lookup by id, paged and counted searches by
 * criteria, create, update, delete and save-with-allocation, plus read access to the bill status
 * and bill option lists.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;


namespace Bralario.Business.Practice.Abstract
{
	public interface IBillsService
	{
		Bill GetBillById(long organisationId, long id);
		IPagingList<Bill> GetPagedBills(BillsCriteria criteria);
		Bill Create(long organisationId, Bill bill);
		Bill SaveAndAllocate(Bill bill);
		void Delete(long organisationId, long id);
		long GetBillCount(BillsCriteria criteria);

		List<BillStatus> GetBillStatuses();
		BillStatus GetBillStatusById(long id);

		List<BillOption> GetBillOptions();
		BillOption GetBillOptionById(long id);

		Bill Update(long organisationId, Bill bill);
    }
}
