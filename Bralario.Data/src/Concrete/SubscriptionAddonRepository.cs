/*
 * Looks up, creates and removes subscription add-ons in the practice database context, on top of
 * the generic EF repository base. Lookups filter by subscription and eager-load one navigation
 * property. Create and the delete methods only stage changes in the context, so nothing reaches
 * the database until the caller saves.
 */
using Microsoft.SqlServer.Server;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class SubscriptionAddonRepository : EfRepository<IPracticeDbContext, SubscriptionAddon>, ISubscriptionAddonRepository
    {
        private IPracticeDbContext _db;

        public SubscriptionAddonRepository(IPracticeDbContext context)
            : base(context)
        {
            _db = context;
        }
     
        /// <summary>
        /// Loads the parent Subscription with the add-on. Returns null when no add-on of that type
        /// exists for the subscription.
        /// </summary>
        public SubscriptionAddon GetBySubscriptionIdAndTypeId(long subscriptionId, long typeId)
        {
            return this._db.SubscriptionAddons
                .Where(s => s.SubscriptionId == subscriptionId && s.SubscriptionAddonTypeId == typeId)
                .Include(t => t.Subscription)
                .FirstOrDefault();
        }

        /// <summary>
        /// Loads SubscriptionAddonType instead of Subscription. A subscription with several add-ons
        /// still yields just one row, and null when it has none.
        /// </summary>
        public SubscriptionAddon GetBySubscriptionId(long subscriptionId)
        {
            return this._db.SubscriptionAddons
                .Where(s => s.SubscriptionId == subscriptionId)
                .Include(t => t.SubscriptionAddonType)
                .FirstOrDefault();
        }

        /// <summary>
        /// The caller fills the new entity through onCreated before it is added, so required fields
        /// are set when it enters the context. If the callback throws, nothing is added and the
        /// finish trace is not written.
        /// </summary>
        public SubscriptionAddon Create(Action<SubscriptionAddon> onCreated)
        {
            TraceLogger.LogTrace("SubscriptionAddonRepository.Create - start");
            var item = new SubscriptionAddon();
            onCreated(item);
            _db.SubscriptionAddons.Add(item);
            TraceLogger.LogTrace("SubscriptionAddonRepository.Create - finish");
            return item;
        }

        public void DeleteBySubscriptionId(long subscriptionId)
        {
            // ToList runs the query to completion first, so the removals below do not happen while
            // its results are still being read. With no matching rows nothing is removed.
            foreach (var subscription in this._db.SubscriptionAddons.Where(s => s.SubscriptionId == subscriptionId).ToList())
            {
                Context.SubscriptionAddons.Remove(subscription);
            }
        }

        public void Delete(SubscriptionAddon subscriptionAddon)
        {
            Context.SubscriptionAddons.Remove(subscriptionAddon);
        }

    }

}
