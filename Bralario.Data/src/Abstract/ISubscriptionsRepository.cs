/*
 * Declares the data-access contract for subscriptions and the organisations behind them. It covers
 * paged and criteria-based searches, finders for expired, expiring, trial and to-migrate
 * subscriptions, creation and callback-driven updates, account and ownership changes, and
 * migration timing. Lookups are keyed by subscription id, legacy id, organisation id or slug.
 * UpdateAccount, UpdateActive and Create are overloaded, so callers choose among them by argument
 * list.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubscriptionsRepository
    {
        IPagingList<Subscription> GetPagedSubscriptions(SubscriptionCriteria criteria);
      
        /// <summary>
        /// Returns a list of Expired Subscriptions excluding those passed in
        /// </summary>
        /// <param name="ignoreList">Excluded from results</param>
        List<Subscription> FindExpiredSubscriptions(List<long> ignoreList);

        /// <summary>
        /// Takes an organisation id with the existing and new product type ids.
        /// </summary>
        void RunSubscriptionChangeScript(long OrganisationId, long ExistingProductTypeId, long NewProductTypeId);
        Subscription GetById(long id);
        Subscription GetByIDWithoutOrganisation(long id);
        Subscription GetByLegacyId(long id);
        /// <summary>
        /// Returns an Organisation, not a Subscription, found from both an organisation id and a
        /// subscription id.
        /// </summary>
        Organisation GetByOrganisationId(long organisationId, long subscriptionId);
        Organisation GetByOrganisationSlug(string slug);
        /// <summary>
        /// Create and UpdateById take callbacks over the subscription instead of a ready object,
        /// and both return a Subscription.
        /// </summary>
        Subscription Create(Action<Subscription> onCreated);
        Subscription UpdateById(long id, Action<Subscription> onUpdate);
        List<Subscription> GetExpiringByCriteria(ExpiringSubscriptionsCriteria expiringCriteria);

        List<Subscription> FindExpiringInSevenDays();
        List<Subscription> FindExpiringTrials();
        List<Subscription> FindSubscriptionsWithCardExpireInDays(int days);
        List<Subscription> FindToMigrate();
        /// <summary>
        /// Create a new subscription contact
        /// </summary>
        Contact Create(ContactRelation synergyContactRelation, SubscriptionEntry entry);
        Contact CreateSynergyCompany (long ownerProfileId, string ownerEmail, List<string> adminEmails);
        void UpdatePaymentRetryCount(long subscriptionId, long paymentRetryCount, string lastPaymentError);
        void UpdateAccount(Subscription subscription);
        void CreateAccountPrepare(SubscriptionEntry input, SynergyIdentity synergyIdentity);
        /// <summary>
        /// Overload keyed by slug that returns a bool and accepts a null expiry date.
        /// </summary>
        bool UpdateAccount(string slug, bool isActive,DateTime? expiryDate);

        /// <summary>
        /// Overload keyed by subscription id; every argument after it is nullable.
        /// </summary>
        bool UpdateAccount(long subscriptionId, long? productTypeId, long? priceLineId, long? Staff,
            long? PurchasedStorageGB, long? FreeStorageGB, long? projectId);

        IList<Organisation> GetAll();
        IList<Subscription> GetAllNonExpiredSubscriptions();
      
        IPagingList<Organisation> GetPaged(OrganisationAccountCriteria criteria);
        void UpdateActive(long id, bool active);
        /// <summary>
        /// Overload that adds an organisation id, a required expiry, remaining credit as a decimal
        /// and a billing currency id to the id-and-flag form.
        /// </summary>
        void UpdateActive(long id, long organisationId, bool active,DateTime expiry,decimal creditRemaining,long billingCurrencyId);
        bool IsUserOwnerOfAnySubscriptions(string userName);
        bool IsPriceLineInUse(long priceLineId);
        IList<Subscription> GetExpiringSubscriptions();
        void UpdateOwner(long subscriptionId, string ownerEmail);
        void UpdateManager(long subscriptionId, string ManagerEmail);
        IList<Subscription> GetByUpdateDate(long subscriptionid, DateTime updateFromDate, DateTime updateToDate);

        /// <summary>
        /// Resets mitration timers
        /// </summary>
        void ResetMigrationTimers(long subscriptionId);
        /// <summary>
        /// The migration setters and getters read and write per-subscription values. The date
        /// getters return nullable DateTime, and calculation time travels as a long duration in
        /// milliseconds.
        /// </summary>
        void UpdateMigrationStartDate(long subscriptionId,DateTime migrationStartDate);
        void UpdateMigrationEndDate(long subscriptionId, DateTime migrationEndDate);

        void UpdateMigrationCalculcationTime(long subscriptionId, long durationInMilliseconds);

        long GetMigrationCalculationTime(long subscriptionId);

        DateTime? GetMigrationStartDateTime(long subscriptionId);

        DateTime? GetMigrationEndDateTime(long subscriptionId);

        void UpdateMigrationDetails(Subscription subscription);
        /// <summary>
        /// Returns a list of longs rather than add-on objects.
        /// </summary>
        IList<long> GetSubscriptionAddonBySubscriptionId(long subscriptionId);
    }
}
