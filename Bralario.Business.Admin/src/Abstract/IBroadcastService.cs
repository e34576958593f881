/*
 * Contract for broadcasts: filtered listing, target and type options as list items, creation, and
 * a parameterless Process step.
 */
using System.Collections.Generic;
using Bralario.Models;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Admin.Abstract
{
    public interface IBroadcastService
    {
        IList<Broadcast> GetBroadcasts(BroadcastCriteria criteria);
        IList<ListItem> GetTargetItems();
        IList<ListItem> GetTypeItems();
        void Create(Broadcast item);
        void Process();
    }
}
