/*
 * Reads add-on types from the practice database context, each with its add-ons eager-loaded, on
 * top of the generic EF repository base.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class SubscriptionAddonTypeRepository : EfRepository<IPracticeDbContext, SubscriptionAddonType>, ISubscriptionAddonTypeRepository
    {
        private IPracticeDbContext _db;

        public SubscriptionAddonTypeRepository(IPracticeDbContext context)
            : base(context)
        {
            _db = context;
        }

        public IList<SubscriptionAddonType> GetAll()
        {
            // Include pulls every add-on of every type in the same query, so the result can be
            // large when many subscriptions hold add-ons.
            return this._db.SubscriptionAddonTypes.Include(s => s.SubscriptionAddons).ToList();
        }
    }

}
