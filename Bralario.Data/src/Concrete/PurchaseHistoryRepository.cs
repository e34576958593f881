/*
 * Stores and reads purchase history rows, each linking a subscription to a product, staff and
 * storage allowance, billing currency and price line from an effective date. Writes only add,
 * change or remove entities in the shared context and never save, so the caller must save the
 * context for them to reach the database. Reads find one row per subscription by highest Id,
 * newest effective date or a creation-date window, or return filtered lists and pages. Get, Update
 * and Delete throw KeyNotFoundException when no row has the given Id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using Bralario.Models;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using L10n = Bralario.L10n;
using System.Data.Entity.SqlServer;
using Newtonsoft.Json;

namespace Bralario.Data.Concrete
{
    public class PurchaseHistoryRepository : EfRepository<IPracticeDbContext, PurchaseHistory>, IPurchaseHistoryRepository
    {

        public PurchaseHistoryRepository(IPracticeDbContext context) : base(context)
        {
        }

        /// <summary>
        /// Starts the given subscription on product 400 with Staff 1, StorageSpace 1 and 1 free GB,
        /// active from the current UTC time; the caller passes the subscription id directly, unlike
        /// Onboard.
        /// </summary>
        public void SynergyOnboard(long subscriptionId, long billingCurrencyId, long priceLineId)
        {
            var purchaseHistory = new PurchaseHistory
            {
                EffectiveDate = DateTime.UtcNow,
                ProductId = 400,
                ProductName = "Business",
                Staff = 1,
                StorageSpace = 1,
                PurchasedStorageGB = 0,
                FreeStorageGB = 1,
                IsActive = true,
                SubscriptionId = subscriptionId,
                BillingCurrencyId = billingCurrencyId,
                PriceLineId = priceLineId
            };

            this.Context.PurchaseHistory.Add(purchaseHistory);
        }

        /// <summary>
        /// Gives the same starting allowance as SynergyOnboard but as product 450, taking the
        /// subscription from the organisation's row, so the organisation must exist before this is
        /// called.
        /// </summary>
        public void Onboard(long organisationId, long billingCurrencyId, long priceLineId)
        {
            var org = this.Context.Organisations.Where(o => o.Id == organisationId).FirstOrDefault();
            var purchaseHistory = new PurchaseHistory
            {
                EffectiveDate = DateTime.UtcNow,
                ProductId = 450,
                ProductName = "Business trial",
                Staff = 1,
                StorageSpace = 1,
                PurchasedStorageGB = 0,
                FreeStorageGB = 1,
                IsActive = true,
                SubscriptionId = org.SubscriptionId,
                BillingCurrencyId = billingCurrencyId,
                PriceLineId = priceLineId
            };

            this.Context.PurchaseHistory.Add(purchaseHistory);
        }

        /// <summary>
        /// Among the organisation's active rows the latest EffectiveDate wins, so if two rows are
        /// active the newer one is returned; the result is null when there are none.
        /// </summary>
        public PurchaseHistory GetActiveByOrganisationId(long organisationId)
        {
            var org = Context.Organisations.Where(a => a.Id == organisationId).FirstOrDefault();
            return Context.PurchaseHistory
                .Where(a => a.SubscriptionId == org.SubscriptionId && a.IsActive == true)
                .OrderByDescending(pur => pur.EffectiveDate)
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns rows whose processed timestamp is still null and whose status id is positive, or
        /// zero with no status text. Their subscription must have LegacyId 0, have been created
        /// after a fixed start date and not be in ignoreList. Subscription and SubscriptionPayment
        /// are loaded with each row.
        /// </summary>
        public IList<PurchaseHistory> GetForChartMogul(List<long> ignoreList)
        {
            var startDate = new DateTime(2017, 01, 01);
            return Context.PurchaseHistory.Include(p => p.Subscription).Include(p => p.SubscriptionPayment)
                .Where(p => p.ChartMogulProcessedDateTime == null &&
                (p.SubscriptionStatusId > 0 || (p.SubscriptionStatusId == 0 && String.IsNullOrEmpty(p.SubscriptionStatus))) &&
                p.Subscription.LegacyId == 0 && p.Subscription.CreatedDate > startDate && !ignoreList.Contains(p.Subscription.Id)).ToList();
        }

        /// <summary>
        /// The highest Id counts as the latest purchase; the result is null when the subscription
        /// has no rows.
        /// </summary>
        public PurchaseHistory GetLastPurchaseBySubscriptionId(long subscriptionId)
        {
            return Context.PurchaseHistory.Where(a => a.SubscriptionId == subscriptionId).OrderByDescending(a => a.Id).Take(1).SingleOrDefault();
        }

        /// <summary>
        /// All of the subscription's rows are loaded and then filtered in memory to those created
        /// strictly after the minimal date and strictly before dateOfLastPayment, and the highest
        /// Id among them wins. Example: Id 5 created before the payment and Id 7 created after it
        /// gives Id 5, and a row created exactly at dateOfLastPayment is left out.
        /// </summary>
        public PurchaseHistory GetLastPurchaseBySubscriptionIdDate(long subscriptionId, DateTime dateOfLastPayment)
        {
            DateTime minimalDate = new DateTime(2000, 1, 1);
            var purchase = Context.PurchaseHistory.Where(a => a.SubscriptionId == subscriptionId).ToList()
                .Where(a =>
                {
                    return a.CreatedDate > minimalDate && a.CreatedDate < dateOfLastPayment;
                }).OrderByDescending(a => a.Id)
                .ElementAtOrDefault(0);
            return purchase;
        }

        public PurchaseHistory Create(PurchaseHistory item)
        {
            Context.PurchaseHistory.Add(item);
            return item;
        }

        /// <summary>
        /// Copies the billing, product and allowance fields onto the tracked row; SubscriptionId,
        /// ProductName and any other fields keep their stored values.
        /// </summary>
        public PurchaseHistory Update(PurchaseHistory item)
        {
            var target = Context.PurchaseHistory.SingleOrDefault(x => x.Id == item.Id);
            if (target == null)
            {
                throw new KeyNotFoundException(L10n.Strings.RecordNotFound);
            }

            target.IsActive = item.IsActive;
            target.PriceLineId = item.PriceLineId;
            target.ProductId = item.ProductId;
            target.BillingCurrencyId = item.BillingCurrencyId;
            target.EffectiveDate = item.EffectiveDate;
            target.Staff = item.Staff;
            target.StorageSpace = item.StorageSpaceGB;
            target.PurchasedStorageGB = item.PurchasedStorageGB;
            target.FreeStorageGB = item.FreeStorageGB;
           return target;
        }

        public PurchaseHistory Get(long id)
        {
            var entity = Context.PurchaseHistory.SingleOrDefault(x => x.Id == id);
            if (entity == null)
            {
                throw new KeyNotFoundException(L10n.Strings.RecordNotFound);
            }
            return entity;
        }

        public void Delete(long id)
        {
            var target = Context.PurchaseHistory.SingleOrDefault(x => x.Id == id);
            if (target == null)
            {
                throw new KeyNotFoundException(L10n.Strings.RecordNotFound);
            }

            this.Context.PurchaseHistory.Remove(target);
        }



        /// <summary>
        /// Newest Id first, the same idea of latest that GetLastPurchaseBySubscriptionId uses.
        /// </summary>
        public IPagingList<PurchaseHistory> GetPaged(long subscriptionId, FilterCriteria criteria)
        {
            return ReadQuery<PurchaseHistory>()
                .Where(a => a.SubscriptionId == subscriptionId)
                .OrderByDescending(a => a.Id)
                .ToPagingList(criteria);
        }

        public IList<PurchaseHistory> GetAllBySubscriptionId(long subscriptionId)
        {
            return Context.PurchaseHistory.Where(a => a.SubscriptionId == subscriptionId).ToList();
        }

        public List<PurchaseHistory> GetBySubscriptionIds(List<long> subscriptionIds)
        {
            // Returns every row whose subscription id is in the list, in no set order; an empty
            // list gives an empty result.
            return Context.PurchaseHistory.Where(a => subscriptionIds.Contains(a.SubscriptionId)).ToList();
        }
    }
}
