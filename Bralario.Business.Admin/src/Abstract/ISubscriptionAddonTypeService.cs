/*
 * Contract returning every subscription add-on type; unlike the add-on service it extends no base
 * interface.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Business.Admin.Abstract
{
    public interface ISubscriptionAddonTypeService 
    {
        IList<SubscriptionAddonType> GetAll();
    }
}
