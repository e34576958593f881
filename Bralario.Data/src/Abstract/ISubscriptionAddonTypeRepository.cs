/*
 * Declares a read of every subscription add-on type as a list.
 */
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ISubscriptionAddonTypeRepository
    {
        IList<SubscriptionAddonType> GetAll();
    }
}
