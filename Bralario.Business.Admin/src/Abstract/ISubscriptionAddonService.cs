/*
 * Contract for a subscription's add-ons, extending IBasePracticeService. It finds one by
 * subscription and type id, saves a list for a subscription, deletes all for it, and checks for an
 * add-on by type name.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Admin.Abstract
{
    public interface ISubscriptionAddonService : IBasePracticeService
    {
        SubscriptionAddon GetBySubscriptionIdAndTypeId(long subscriptionId, long typeId);

        void SaveSubscriptionAddon(long subscriptionId, List<SubscriptionAddon> subscriptionAddons);

        void DeleteBySubscriptionId(long subscriptionId);
        bool HasAddon(long subscriptionId,string subscriptionAddonTypeName);
    }
}
