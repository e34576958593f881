/*
 * Manages the add-on rows attached to a subscription: deleting them all, looking one up by type,
 * checking for one by type name, and syncing them to a requested list. The delete, lookup and sync
 * go through the database unit of work, while HasAddon reads the practice context held by the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public class SubscriptionAddonService : BasePracticeService, ISubscriptionAddonService
    {
        private IDatabaseUnitOfWork _db;
        private ISubscriptionAddonRepository _subscriptionAddonRepository;
        private SubscriptionsService _subscriptionService;
    


        public SubscriptionAddonService(IPracticeDbContext context, IDatabaseUnitOfWork db,ICurrentUser currentUser,
            ISubscriptionAddonRepository subscriptionAddonRepository,
            SubscriptionsService subscriptionService) : base(context, currentUser)
        {
            _db = db;
            _subscriptionAddonRepository = subscriptionAddonRepository;
            _subscriptionService = subscriptionService;
        }


        /// <summary>
        /// Saves right away, so the removal is persisted when this returns.
        /// </summary>
        public void DeleteBySubscriptionId(long subscriptionId)
        {
            _db.SubscriptionAddons.DeleteBySubscriptionId(subscriptionId);
            _db.SaveChanges();
        }

        public SubscriptionAddon GetBySubscriptionIdAndTypeId(long subscriptionId, long typeId)
        {
            return _db.SubscriptionAddons.GetBySubscriptionIdAndTypeId(subscriptionId, typeId);
        }

        /// <summary>
        /// Every add-on of the subscription is checked; the name comparison ignores case.
        /// </summary>
        public bool HasAddon(long subscriptionId, string subscriptionAddonTypeName)
        {
            // The subscription filter runs in the query with the add-on type loaded alongside; the
            // name comparison runs in memory after ToList.
            return Context.SubscriptionAddons.Include(a => a.SubscriptionAddonType).Where(a => a.SubscriptionId == subscriptionId).ToList()
                .Any(a => string.Compare(subscriptionAddonTypeName, a.SubscriptionAddonType.Name, StringComparison.OrdinalIgnoreCase) == 0);
        }

        /// <summary>
        /// Makes the stored add-on types match the given list: missing types are created, unlisted
        /// types are deleted, and one SaveChanges at the end persists both. Example: stored {1, 2}
        /// and requested {2, 3} creates 3, deletes 1 and keeps 2; an empty list deletes them all.
        /// </summary>
        public void SaveSubscriptionAddon(long subscriptionId, List<SubscriptionAddon> subscriptionAddons)
        {
            var subscriptionAddonTypeIds = new List<long>();
            foreach (var addon in subscriptionAddons)
                subscriptionAddonTypeIds.Add(addon.SubscriptionAddonTypeId);

            // Type ids already stored. The list is not updated inside the loop, so a new type id
            // repeated in the input is created once for each repetition.
            var subscriptionAddonsBySubscriptionId = _subscriptionService.GetSubscriptionAddonBySubcriptionId(subscriptionId);

            foreach (var subscriptionAddon in subscriptionAddons)
            {
                if (!subscriptionAddonsBySubscriptionId.Contains(subscriptionAddon.SubscriptionAddonTypeId))
                {
                    _db.SubscriptionAddons.Create(created =>
                    {
                        // The new row takes SubscriptionId from the subscriptionId argument.
                        created.SubscriptionId = subscriptionId;
                        created.SubscriptionAddonTypeId = subscriptionAddon.SubscriptionAddonTypeId;
                    });
                }
            }

            foreach (var addonIdHas in subscriptionAddonsBySubscriptionId)
            {
                if (!subscriptionAddonTypeIds.Contains(addonIdHas))
                {
                    // The stored list holds only type ids, so the entity is fetched by
                    // subscription and type before it is deleted.
                    var addon = GetBySubscriptionIdAndTypeId(subscriptionId, addonIdHas);
                    _db.SubscriptionAddons.Delete(addon);
                }
            }
            _db.SaveChanges();
        }
    }
}
