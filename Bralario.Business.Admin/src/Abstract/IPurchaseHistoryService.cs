using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;

namespace Bralario.Business.Admin.Abstract
{
    public interface IPurchaseHistoryService
    {

        /// <summary>
        /// Gets the latest purchase history based on organisation ID
        /// </summary>
        /// <param name="organisationId">Organisation ID</param>
        /// <returns>Purchase History</returns>
        PurchaseHistory GetActiveByOrganisationId(long organisationId);

        /// <summary>
        /// Gets a new purchase history based on the organisation's subscription values 
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <returns>Purchase History</returns>
        PurchaseHistory GetNewPurchaseHistoryBasedOnSubscription(long subscriptionId);

        /// <summary>
        /// Insert into database a new purchase history
        /// </summary>
        /// <param name="purchaseHistory">Purchase History</param>
        /// <returns>Purchase History</returns>
        PurchaseHistory Create(PurchaseHistory purchaseHistory, bool commit = true);


        /// <summary>
        /// Creates a new PurchaseHistory from a given SubscriptionDetails model 
        /// </summary>
        /// <param name="subscriptionDetails"></param>
        PurchaseHistory CreateFromSubscription(SubscriptionDetails subscriptionDetails, bool subscriptionChanged, long SubscriptionPaymentId);

        /// <summary>
        /// Deletes a purchase history based on a subscription 
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <param name="id">Purchase History ID</param>
        void Delete(long subscriptionId, long id);

        /// <summary>
        /// Uses the same pair of keys as Delete.
        /// </summary>
        PurchaseHistory Get(long subscriptionId, long id);

        /// <summary>
        /// Returns last purchase history before the date of the last received payment.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="dateOfLastPayment"></param>
        PurchaseHistory GetLastBeforeDate(long subscriptionId, DateTime dateOfLastPayment);

        /// <summary>
        /// Inserts a new purchase history into database.
        /// </summary>
        /// <param name="purchaseHistory"></param>
        PurchaseHistory AddNewPurchaseHistory(PurchaseHistory purchaseHistory);


        /// <summary>
        /// Get a paginated subscription orders for a given subscriptionId
        /// </summary>
        /// <param name="subscriptionId">The subscription ID the order belongs to </param>
        /// <param name="criteria">Filter criterias</param>
        IPagingList<PurchaseHistory> GetPaged(long subscriptionId, FilterCriteria criteria);
    }
}
