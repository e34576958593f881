using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Interface for performing operations on Purchase Order Items
    /// </summary>
    public interface IPurchaseOrderItemRepository
    {
        /// <summary>
        /// Get Purchase Order Items linked to a given Purchase Order
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        IList<PurchaseOrderItem> GetPurchaseOrderItemByPurchaseOrderId(long organisationId, long id);

        /// <summary>
        /// Soft deletes an existing Purchase Order Item
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        PurchaseOrderItem Delete(long organisationId, long id);

        /// <summary>
        /// Gets an existing Purchase Order Item
        /// </summary>
        /// <param name="organisationId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        PurchaseOrderItem GetPurchaseOrderItemById(long organisationId, long id);

        /// <summary>
        /// Sets or clears the billed flag on a purchase order item. Since isBilled defaults to
        /// false, a call that leaves it out marks the item as unbilled.
        /// </summary>
        void MarkUnMarkBilledStatus(long organisationId, long id, bool isBilled = false);

        /// <summary>
        /// Creates a purchase order item under the purchase order given by purchaseOrderId, within
        /// the organisation.
        /// </summary>
        PurchaseOrderItem Create(long organisationId, PurchaseOrderItem purchaseOrderItem, long purchaseOrderId);
    }
}
