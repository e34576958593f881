/*
 * Declares lookup, creation and deletion of subscription add-ons, keyed by subscription id rather
 * than organisation id. Creation takes a callback to fill in the new add-on.
 */
using System;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubscriptionAddonRepository
    {
        SubscriptionAddon GetBySubscriptionIdAndTypeId(long subscriptionId, long typeId);
        SubscriptionAddon GetBySubscriptionId(long subscriptionId);
        SubscriptionAddon Create(Action<SubscriptionAddon> onCreated);
        void DeleteBySubscriptionId(long subscriptionId);
        void Delete(SubscriptionAddon subscriptionAddon);
    }
}
