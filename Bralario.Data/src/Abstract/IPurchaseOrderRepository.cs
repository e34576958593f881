using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Interface for performing operations on Purchase Orders
    /// </summary>
    public interface IPurchaseOrderRepository
    {
        /// <summary>
        /// Gets an existing Purchase Order
        /// </summary>
        PurchaseOrder GetPurchaseOrderById(long organisationId, long id);

        /// <summary>
        /// Gets an existing Purchase Order by its PONumber for import use only
        /// </summary>
        PurchaseOrder GetPurchaseOrderByPONumberForImport(long organisationId, string poNumber);

        /// <summary>
        /// Gets Purchase Orders linked to a given organisation
        /// </summary>
        System.Collections.Generic.IList<PurchaseOrder> GetPurchaseOrdersByOrganisationId(long organisationId);

        /// <summary>
        /// List Paginated Purchase Orders
        /// </summary>
        /// <param name="criteria"></param>
        /// <returns></returns>
        IPagingList<PurchaseOrder> GetPagedPurchaseOrders(PurchaseOrderCriteria criteria);

        /// <summary>
        /// Create a new Purchase Order
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="purchaseOrder"></param>
        /// <param name="purchaseOrderNumber"></param>
        /// <returns></returns>
        PurchaseOrder Create(long organisationId, PurchaseOrder purchaseOrder, string purchaseOrderNumber);

        /// <summary>
        /// Update an existing Purchase Order
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="purchaseOrder"></param>
        void Update(long organisationId, PurchaseOrder purchaseOrder);

        /// <summary>
        /// Soft delete an existing Purchase Order
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        void Delete(long organisationId, long id);

        /// <summary>
        /// Creating bill from purchase order
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        Bill CreateBillFromPurchaseOrder(long id);

        /// <summary>
        /// Changes a purchase order to the status with the given id. The order is passed in as an
        /// object and no organisation id is taken.
        /// </summary>
        void ChangePurchaseOrderStatus(PurchaseOrder purchaseOrder, long purchaseOrderStatusId);

        /// <summary>
        /// Marks a purchase order as billed and returns that order.
        /// </summary>
        PurchaseOrder MarkPurchaseOrderAsBilled(long organisationId, long id);
    }
}
