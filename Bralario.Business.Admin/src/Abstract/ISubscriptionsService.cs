using Bralario.Business.Common.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Business.Admin.Abstract
{
    public interface ISubscriptionsService : IBasePracticeService
    {
        void RepairDocumentTemplates();

        /// <summary>
        /// Expiry and UpdatedDate are set through separate methods.
        /// </summary>
        void SetSubscriptionExpiry(long id, DateTime Expiry);
        void SetSubscriptionUpdatedDate(long id, DateTime UpdatedDate);

        void SetMigrationFromDate(long id, DateTime date);

        /// <summary>
        /// Returns subscriptions for migration, one page at a time, filtered by the criteria.
        /// </summary>
        IPagingList<Subscription> GetPagedSubscriptionsForMigration(SubscriptionCriteria criteria);

        /// <summary>
        /// Returns the list of subscription ids to be ignored.
        /// </summary>
        List<long> GetSubscriptionIdIgnoreList();

        void ExpireSubscriptions();

        IList<Contact> GetAdministrators(long subscriptionId);
    

        /// <summary>
        /// Updates the storage used by a given subscription.
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <param name="storageUsed">Storage usage in megabytes</param>
        void UpdateStorageUsed(long subscriptionId, long storageUsed);

        /// <summary>
        /// Update the subscription owner
        /// </summary>
        /// <param name="subscriptionId">Subscription ID</param>
        /// <param name="ownerEmail">Owner email from user table</param>
        void UpdateOwner(long subscriptionId, string ownerEmail);

        /// <summary>
        /// Returns the subscription by its ID
        /// </summary>
        /// <param name="id"></param>
        Subscription GetSubscription(long id);

        ///<summary>
        /// Returns organisation for a given subscription and organisationId
        ///</summary>
        ///<param name="organisationId"></param>
        ///<param name="subscriptionId"></param>
        Organisation GetSubscriptionByOrganisationId(long organisationId, long subscriptionId);

        /// <summary>
        /// Updates the subscription
        /// </summary>
        /// <param name="subscription"></param>
        void UpdateSubscription(Subscription subscription);

        /// <summary>
        /// It refreshes the expiring credit cards from Stripe eWay Client Payment Gateway.
        /// It refreshes the expiring credit cards for pending invoices in subscription.
        /// It sends out emails to the organisations.
        /// </summary>
        void RefreshExpiringCreditCard();

        /// <summary>
        /// Refreshes the expiring trial accounts.
        /// </summary>
        void RefreshExpiringTrialAccounts();

        /// <summary>
        /// Gets the list of expiring subscriptions filtered by expiring criteria type.
        /// </summary>
        /// <param name="expiringCriteria">Expiring subscriptions criteria</param>
        /// <returns>List of expiring subscriptions</returns>
        IList<Subscription> GetExpiringByCriteria(ExpiringSubscriptionsCriteria expiringCriteria);

        void SendExpiringCreditCardEmail(long subscriptionId);

        /// <summary>
        /// Deactivating a subscription and deactivating an organisation are separate calls.
        /// </summary>
        void DeActivateSubscription(long id);

        void DeActivateOrganisation(long id);

        IList<Organisation> GetAllAccounts();

        long GetTotalActiveProjects();

        /// <summary>
        /// Returns subscriptions in a paginated mood based on a filter.
        /// </summary>
        IPagingList<Organisation> GetPagedSubscriptions(OrganisationAccountCriteria criteria, bool onlyAccount = true);

        /// <summary>
        /// Update the subscription
        /// </summary>
        /// <param name="id">Subscription ID</param>
        /// <param name="active">Active</param>
        void UpdateSubscription(long id, bool active);

        /// <summary>
        /// Update the subscription
        /// </summary>
        /// <param name="id">Subscription ID</param>
        /// <param name="organisationId">Organisation ID</param>
        /// <param name="active">Active</param>
        /// <param name="expiry">Expiry</param>
        /// <param name="creditRemaining">Credit Remaining</param>
        /// <param name="billingCurrencyId">Billing Currency ID</param>
        void UpdateSubscription(long id, long organisationId, bool active, DateTime expiry, decimal creditRemaining, long billingCurrencyId);

        /// <summary>
        /// Returns adminsitrator emails
        /// </summary>
        /// <param name="organisationId"></param>
        IList<string> GetAdministratorEmails(long organisationId);

        /// <summary>
        /// Returns product items
        /// </summary>
        IList<ListItem> GetProductItems();

        /// <summary>
        /// Gets a list of ListItem, having as text the email of each staff and as value, the user ID.
        /// </summary>
        IList<ListItem> GetAllStaffItems(long organisationId);

        /// <summary>
        /// Gets the list of current active staff.
        /// </summary>
        IList<Contact> GetActiveStaffs(long subscriptionId);

        /// <summary>
        ///   Gets a list of ListItem, having as text the email of the staffs whose accounts are not in restricted mode, and as value, the user ID.
        /// </summary>
        IList<ListItem> GetStaffEmailItems(long organisationId);

        /// <summary>
        /// Checks if a price line is used for any subscription payments
        /// </summary>
        /// <param name="priceLineId"></param>
        bool IsPriceLineUsed(long priceLineId);

        /// <summary>
        /// Gets a list of subscriptiosn which are about to expire in n days or already expired.
        /// </summary>
        IList<Subscription> GetExpiringSubscriptions();

        /// <summary>
        /// Takes an organisation id, not a subscription id.
        /// </summary>
        Subscription GetSubscriptionDetails(long organisationId);

        void UpdateManager(long subscriptionId, string managerEmail);

        void UpdatePaymentRetryCountError(long subscriptionId, long paymentRetryCount, string lastPaymentError);

        Subscription GetSubscriptionLegacyId(long id);

        void RequestMigration(long id, string email);

        string GetWebsiteURL();

        void RequestProjectFinancialsRecalculation(List<long> organisationIds);

        IList<Contact> GetActiveAdministrators(long subscriptionId);

        /// <summary>
        /// The migration start time, end time and calculation time each have their own setter and
        /// getter.
        /// </summary>
        void ResetMigrationTimers(long subscirptionId);

        void UpdateMigrationStartDateTime(long subscirptionId, DateTime startDateTime);

        void UpdateMigrationEndDateTime(long subscirptionId, DateTime startDateTime);

        void UpdateMigrationCalculationTime(long subscirptionId, long migrationCalculationTime);

        long GetMigrationCalculationTime(long subscriptionId);

        /// <summary>
        /// The start and end times are nullable.
        /// </summary>
        DateTime? GetMigrationStartDateTime(long subscriptionId);

        DateTime? GetMigrationEndDateTime(long subscriptionId);
        /// <summary>
        /// Returns the add-on values for a subscription as a list of longs.
        /// </summary>
        IList<long> GetSubscriptionAddonBySubcriptionId(long subscriptionId);
    }
}
