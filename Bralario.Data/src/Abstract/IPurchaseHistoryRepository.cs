using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    /// <summary>
    /// Interface for the PurchaseHistoryRepository
    /// </summary>
    public interface IPurchaseHistoryRepository
    {
        /// <summary>
        /// Get list of Purchase History based on subscription ids.
        /// </summary>
        /// <param name="subscriptionIds">payment gateway subscription Ids.</param>
        /// <returns>List of PurchaseHistory.</returns>
        List<PurchaseHistory> GetBySubscriptionIds(List<long> subscriptionIds);

        /// <summary>
        /// Get Purchase Histories that are to be sent via Chart Mogul.
        /// </summary>
        /// <param name="ignoreList">Payment Gateway Subscriptions that we want to ignore.</param>
        /// <returns>IList of PurchaseHistory</returns>
        IList<PurchaseHistory> GetForChartMogul(List<long> ignoreList);
      
        /// <summary>
        /// Creates a purchase using either Synergy or GoCardless.
        /// </summary>
        /// <param name="subscriptionId">THe subscription id.</param>
        /// <param name="billingCurrencyId">The billing currency Id.</param>
        /// <param name="priceLineId">The Id of the Price Line.</param>
        void SynergyOnboard(long subscriptionId, long billingCurrencyId, long priceLineId);
 
        /// <summary>
        /// Adds a purchase history line for an organisation.
        /// </summary>
        /// <param name="organisationId">The id of the organisation it's for.</param>
        /// <param name="billingCurrencyId">The id of the billing currency for the organisation.</param>
        /// <param name="priceLineId">The id of the price line for the organisation.</param>
        void Onboard(long organisationId, long billingCurrencyId, long priceLineId);
        
        /// <summary>
        /// Return the active Purchase History for a given organisation.
        /// </summary>
        /// <param name="organisationId">The id of the organisation.</param>
        /// <returns>PurchaseHistory.</returns>
        PurchaseHistory GetActiveByOrganisationId(long organisationId);
        
        /// <summary>
        /// Returns all a Purchase History for one subscription.
        /// </summary>
        /// <param name="subscriptionId">THe id of the subscription.</param>
        /// <returns>IList of Purchase History.</returns>
        IList<PurchaseHistory> GetAllBySubscriptionId(long subscriptionId);
        
        /// <summary>
        /// Create a new Purchase History entry.
        /// </summary>
        /// <param name="item">The Purchase History to create.</param>
        /// <returns>New Purchase History.</returns>
        PurchaseHistory Create(PurchaseHistory item);

    
        /// <summary>
        /// Update an exisiting Purchase History.
        /// </summary>
        /// <param name="item">The entry to update.</param>
        /// <returns>Updated Purchase History.</returns>
        PurchaseHistory Update(PurchaseHistory item);

        /// <summary>
        /// Return a Purchase History.
        /// </summary>
        /// <param name="id">The PK Id.</param>
        /// <returns>Purchase History.</returns>
        PurchaseHistory Get(long id);
        
        /// <summary>
        /// Delete a Purchase History.
        /// </summary>
        /// <param name="id"></param>
        void Delete(long id);

        /// <summary>
        /// Get Paginated list of Purchase History.
        /// </summary>
        /// <param name="subscriptionId">payment gateway subscription Id.</param>
        /// <param name="criteria">Filter Criteria.</param>
        /// <returns>Paged List of PurchaseHistory.</returns>
        IPagingList<PurchaseHistory> GetPaged(long subscriptionId, FilterCriteria criteria);

        /// <summary>
        /// Returns the last purchase transaction from database for a given subscriptionid.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        PurchaseHistory GetLastPurchaseBySubscriptionId(long subscriptionId);

        /// <summary>
        /// Returns the last purchase transaction from database for a given subscriptionid.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <returns></returns>
        PurchaseHistory GetLastPurchaseBySubscriptionIdDate(long subscriptionId, System.DateTime dateOfLastPayment);
    }
}
