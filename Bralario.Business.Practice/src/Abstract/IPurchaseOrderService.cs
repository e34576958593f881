/*
 * Declares purchase order lookup by id or by PO number for import, paging, create, update, delete,
 * status update, emailing, and turning an order into a Bill. Paging takes criteria only, and
 * SendEmail takes a string id where the other members use long ids.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IPurchaseOrderService
	{
		PurchaseOrder GetPurchaseOrderById(long organisationId, long id);
		PurchaseOrder GetPurchaseOrderByPONumberForImport(long organisationId, string poNumber);
		IPagingList<PurchaseOrder> GetPagedPurchaseOrders(PurchaseOrderCriteria criteria);
		Bill CreateBillFromPurchaseOrder(long organisationId, long id);
		void Create(long organisationId, PurchaseOrder purchaseOrder);
		void Update(PurchaseOrder purchaseOrder);
		void Delete(long organisationId, long id);
		void UpdateStatus(PurchaseOrder purchaseOrder);
		void SendEmail(string id);
	}
}
