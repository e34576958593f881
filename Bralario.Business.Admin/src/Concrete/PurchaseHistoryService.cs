/*
 * Keeps each subscription's purchase-history records so that the newest one is the active record,
 * by deactivating a subscription's existing records before a new active one is inserted. Create,
 * AddNewPurchaseHistory and CreateFromSubscription all write through the unit of work's
 * PurchaseHistory repository. AddNewPurchaseHistory first checks the subscription, product and
 * active price line, then derives storage figures and writes them to the subscription account in
 * the same save. Delete works the other way: it reactivates the next-newest record, or returns the
 * subscription to a trial product. Read methods fill in ProductName from the Products repository
 * after loading.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using static Bralario.Infrastructure.WellKnownConstants;

namespace Bralario.Business.Admin.Concrete
{
    public class PurchaseHistoryService : IPurchaseHistoryService
    {
        private readonly IDatabaseUnitOfWork _db;

        public PurchaseHistoryService(ITableUnitOfWork table, IDatabaseUnitOfWork db, IPracticeDbContext context)
        {
            _db = db;
        }

        public PurchaseHistory GetActiveByOrganisationId(long organisationId)
        {
            return _db.PurchaseHistory.GetActiveByOrganisationId(organisationId);
        }

        /// <summary>
        /// Marks every existing record of the item's subscription inactive, then inserts item as
        /// the active one. With commit false nothing is saved here, so the caller must call
        /// SaveChanges on the same unit of work for either change to persist.
        /// </summary>
        public PurchaseHistory Create(PurchaseHistory item, bool commit = true)
        {
            var items = _db.PurchaseHistory.GetAllBySubscriptionId(item.SubscriptionId);
            foreach (var data in items)
            {
                data.IsActive = false;
                _db.PurchaseHistory.Update(data);
            }

            if (items.Count() > 0 && commit)
            {
                _db.SaveChanges();
            }

            // The existing records were loaded before this insert, so the loop above never
            // deactivates the new record.
            item.IsActive = true;
            var response = _db.PurchaseHistory.Create(item);
            if (commit)
            {
                _db.SaveChanges();
            }

            if (response != null)
            {
                // ProductName is set only on the returned object after saving, from a separate
                // product lookup by ProductId.
                response.ProductName = _db.Products.GetByProductId(response.ProductId).ProductName;
            }

            return response;
        }

        /// <summary>
        /// Removes record id and, if it was active, moves the subscription account back to the
        /// previous purchase or to a trial. A subscriptionId of zero is rejected before any lookup.
        /// </summary>
        public void Delete(long subscriptionId, long id)
        {
            if (subscriptionId == 0)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            var purchaseHistory = _db.PurchaseHistory.Get(id);
            if (purchaseHistory == null)
            {
                throw new ValidationException(Strings.PurchaseHistoryNotFound);
            }

            // Ordered newest-first by Id, and element 1 is taken below as the record before the
            // deleted active one. For example, with ids 5, 8 and 12 and 12 active, deleting 12
            // reactivates 8 and copies its product, price line, staff and storage onto the
            // subscription.
            var existingPurchaseHistories = _db.PurchaseHistory.GetAllBySubscriptionId(subscriptionId).OrderByDescending(a => a.Id);
            _db.PurchaseHistory.Delete(id);

            // When the deleted record was inactive, this method calls no SaveChanges, so the
            // delete persists only when the unit of work is saved elsewhere.
            if (purchaseHistory.IsActive)
            {
                // With a single record there is nothing to fall back on, so control drops to the
                // trial reset below.
                if (existingPurchaseHistories.Count() > 1)
                {
                    var secondLatest = existingPurchaseHistories.ElementAt(1);
                    secondLatest.IsActive = true;
                    _db.PurchaseHistory.Update(secondLatest);
                    _db.Subscriptions.UpdateAccount(purchaseHistory.SubscriptionId, secondLatest.ProductId, secondLatest.PriceLineId, secondLatest.Staff, secondLatest.PurchasedStorageGB, secondLatest.FreeStorageGB, null);
                    _db.SaveChanges();
                    return;
                }

                //If on a trial product revert back to the trail product, get subscription and convert the enum to trail if its not trial
                var trial = WellKnownData.NonTrialToTrial(_db.Subscriptions.GetById(subscriptionId).ProductTypeId);

                // Trial account values: no price line, 1 staff, 0 purchased GB and 1 free GB.
                _db.Subscriptions.UpdateAccount(subscriptionId, trial, null, 1, 0, 1, null);
                _db.SaveChanges();
            }
        }

        /// <summary>
        /// Builds an unsaved record that mirrors the subscription's current account, with today's
        /// UTC date as the effective date. Staff, total storage and free storage of 0 are raised to
        /// 1, while purchased storage is copied as it is. PriceLineId.Value requires the
        /// subscription to have a price line.
        /// </summary>
        public PurchaseHistory GetNewPurchaseHistoryBasedOnSubscription(long subscriptionId)
        {
            var item = new PurchaseHistory();
            var subscription = _db.Subscriptions.GetById(subscriptionId);
            item.Staff = subscription.Staff == 0 ? 1 : subscription.Staff;
            item.StorageSpace = subscription.StorageSpaceGB == 0 ? 1 : subscription.StorageSpaceGB;
            item.PurchasedStorageGB = subscription.PurchasedStorageGB;
            item.FreeStorageGB = subscription.FreeStorageGB == 0 ? 1 : subscription.FreeStorageGB;
            item.ProductId = subscription.ProductTypeId;
            item.PriceLineId = subscription.PriceLineId.Value;
            item.BillingCurrencyId = subscription.BillingCurrencyId;
            item.SubscriptionId = subscriptionId;
            item.IsActive = true;
            item.EffectiveDate = DateTime.UtcNow;
            item.ProductName = _db.Products.GetByProductId(item.ProductId).ProductName;
            return item;
        }

        public PurchaseHistory Get(long organisationId, long id)
        {
            var response = _db.PurchaseHistory.Get(id);
            if (response != null)
            {
                response.ProductName = _db.Products.GetByProductId(response.ProductId).ProductName;
            }

            return response;
        }

        /// <summary>
        /// Checks the subscription, billing currency, product and active price line before changing
        /// anything. Any exception in the try, including these validation errors, is rethrown as a
        /// ValidationException that carries the original message.
        /// </summary>
        public PurchaseHistory AddNewPurchaseHistory(PurchaseHistory item)
        {
            PurchaseHistory purchaseHistory = null;
            try
            {
                if (item.SubscriptionId == 0)
                {
                    throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Subscription));
                }

                var subscription = _db.Subscriptions.GetById(item.SubscriptionId);
                if (subscription == null)
                {
                    throw new ValidationException(Strings.AccountProfileNotFound);
                }


                if (subscription.BillingCurrencyId == 0)
                {
                    throw new ValidationException(string.Format(Strings.BillingCountryNotSetForXYZ, subscription.Name));
                }

                var product = _db.Products.GetByProductId(item.ProductId);
                if (product == null)
                {
                    throw new ValidationException(string.Format(Strings.ProductXYZNotFound, item.ProductId));
                }

                // Takes the first active price line for the subscription's currency and this
                // product. If several match, which one is first depends on the repository's
                // ordering.
                var priceline = _db.PriceLines.GetAllPriceLines().Where(a => a.BillingCurrencyId == subscription.BillingCurrencyId && a.ProductId == item.ProductId && a.IsActive).FirstOrDefault();
                if (priceline == null)
                {
                    throw new ValidationException(string.Format(Strings.NoActivePriceLineFoundForProductXYZ, product.ProductName));
                }

                //Set existing to inactive
                var items = _db.PurchaseHistory.GetAllBySubscriptionId(item.SubscriptionId);
                foreach (var data in items)
                {
                    data.IsActive = false;
                    _db.PurchaseHistory.Update(data);
                }

                // Free storage scales with staff. For example, 5 GB per user and 3 staff give 15
                // GB, and with 10 GB purchased StorageSpace becomes 25 GB. Caller-supplied
                // FreeStorageGB, StorageSpace, BillingCurrencyId and PriceLineId are overwritten.
                item.FreeStorageGB = priceline.FreeStoragePerUser * item.Staff;
                item.StorageSpace = item.PurchasedStorageGB + item.FreeStorageGB;
                item.BillingCurrencyId = subscription.BillingCurrencyId;
                item.PriceLineId = priceline.Id;
                item.IsActive = true;

                purchaseHistory = _db.PurchaseHistory.Create(item);

                // The account update shares the unit of work, so the deactivations, the new record
                // and the account change all persist through this one SaveChanges.
                _db.Subscriptions.UpdateAccount(item.SubscriptionId, item.ProductId, item.PriceLineId, item.Staff, item.PurchasedStorageGB, item.FreeStorageGB, null);
                _db.SaveChanges();
            }
            catch (Exception e)
            {
                throw new ValidationException(string.Format(Strings.CreateNewPurchaseHistoryFailed, e.Message));
            }

            // This lookup sits outside the try, so a failure here is not wrapped in the
            // CreateNewPurchaseHistoryFailed message.
            if (purchaseHistory != null)
            {
                purchaseHistory.ProductName = _db.Products.GetByProductId(purchaseHistory.ProductId).ProductName;
            }

            return purchaseHistory;
        }

        /// <summary>
        /// Does one product lookup per row on the page to fill ProductName.
        /// </summary>
        public IPagingList<PurchaseHistory> GetPaged(long subscriptionId, FilterCriteria criteria)
        {
            var response = _db.PurchaseHistory.GetPaged(subscriptionId, criteria);
            foreach (var item in response.Items)
            {
                item.ProductName = _db.Products.GetByProductId(item.ProductId).ProductName;
            }

            return response;
        }

        /// <summary>
        /// Chooses the status in priority order: expired, then trial, then changed, otherwise paid.
        /// An expired subscription whose plan also changed is recorded as
        /// ExpiredWithPaidPurchaseHistory. Both the enum value and its name are stored.
        /// </summary>
        public PurchaseHistory CreateFromSubscription(SubscriptionDetails subscriptionDetails, bool subscriptionChanged, long SubscriptionPaymentId)
        {
            int subscriptionStatusid = 0;
            string subscriptionStatus = "";
            var subscription = _db.Subscriptions.GetById(subscriptionDetails.SubscriptionId);
            if (subscription.Expired)
            {
                subscriptionStatusid = (int) SubscriptionStatus.ExpiredWithPaidPurchaseHistory;
                subscriptionStatus = SubscriptionStatus.ExpiredWithPaidPurchaseHistory.ToString();
            }
            else if (subscription.IsTrial)
            {
                subscriptionStatusid = (int) SubscriptionStatus.Trial;
                subscriptionStatus = SubscriptionStatus.Trial.ToString();
            }
            else if (subscriptionChanged)
            {
                subscriptionStatusid = (int) SubscriptionStatus.UpgradeOrDowngrade;
                subscriptionStatus = SubscriptionStatus.UpgradeOrDowngrade.ToString();
            }
            else
            {
                subscriptionStatusid = (int) SubscriptionStatus.Paid;
                subscriptionStatus = SubscriptionStatus.Paid.ToString();
            }

            var newHistory = new PurchaseHistory
            {
                BillingCurrencyId = subscriptionDetails.BillingCountryId,
                EffectiveDate = subscriptionDetails.EffectiveDate,
                SubscriptionId = subscriptionDetails.SubscriptionId,
                PriceLineId = subscriptionDetails.PriceLineId,
                ProductId = subscriptionDetails.ProductId,
                Staff = subscriptionDetails.Staff,
                StorageSpace = subscriptionDetails.TotalStorage,
                PurchasedStorageGB = subscriptionDetails.PurchasedStorage,
                FreeStorageGB = subscriptionDetails.FreeStorage,
                IsActive = true,
                SubscriptionStatusId = subscriptionStatusid,
                SubscriptionStatus = subscriptionStatus,
                SubscriptionPaymentId = SubscriptionPaymentId
            };

            // Goes through Create with commit true, so earlier records are deactivated and the new
            // one is saved immediately.
            return Create(newHistory);
        }

        public PurchaseHistory GetLastBeforeDate(long subscriptionId, DateTime dateOfLastPayment)
        {
            return _db.PurchaseHistory.GetLastPurchaseBySubscriptionIdDate(subscriptionId, dateOfLastPayment);
        }
    }
}
