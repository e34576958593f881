/*
 * Exposes the list of available subscription add-on types by passing the request to the add-on
 * type repository.
 */
using System.Collections.Generic;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Concrete;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Admin.Concrete
{
    public class SubscriptionAddonTypeService : BasePracticeService, ISubscriptionAddonTypeService
    {
        private IDatabaseUnitOfWork _db;
        private ISubscriptionAddonTypeRepository _subscriptionAddonTypeRepository;
    


        public SubscriptionAddonTypeService(IPracticeDbContext context, IDatabaseUnitOfWork db,
            ICurrentUser currentUser, 
            ISubscriptionAddonTypeRepository subscriptionAddonTypeRepository) : base(context, currentUser)
        {
            _db = db;
            _subscriptionAddonTypeRepository = subscriptionAddonTypeRepository;
        }

        /// <summary>
        /// Returns the repository's result directly, with no filtering or ordering added here.
        /// </summary>
        public IList<SubscriptionAddonType> GetAll()
        {
            return _subscriptionAddonTypeRepository.GetAll();
        }
    }
}
