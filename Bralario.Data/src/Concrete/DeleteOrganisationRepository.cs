using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Resources;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Finds organisations to delete once their subscription has lapsed, and records their deletion
    /// status. Queries run inside an ignore-organisation scope so they can see rows of every
    /// organisation.
    /// </summary>
    public class DeleteOrganisationRepository : EfRepository<IPracticeDbContext, ContactRelation>, IDeleteOrganisationRepository
    {
        private IPracticeDbContext _db;
        private DatabaseUnitOfWork _unitOfWork;

        public DeleteOrganisationRepository(IPracticeDbContext context, DatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            _db = context;
            _unitOfWork = unitOfWork;
        }

        /// <summary>
        /// Returns non-deleted organisations with their subscription loaded, excluding subscription
        /// id 1 and migrating subscriptions. An organisation qualifies when it is inactive, its
        /// subscription is inactive, or its expiry is earlier than now minus expiryDays. For
        /// example, with expiryDays 30, an expiry 31 days ago qualifies and one 29 days ago does
        /// not.
        /// </summary>
        public IList<Organisation> GetOrganisationsForDeletion(int expiryDays)
        {
            var organisations = new List<Organisation>();

            using (new ContextIgnoreOrganisationScope(ignoreOrganisation: true))
            {
                // Query down all the active organisations
                var activeOrganisationIds = 
                    (from o in _db.Organisations
                        join s in _db.Subscriptions on o.SubscriptionId equals s.Id
                    where
                        // Expired with in the expiry days defines period i.e. from -expiryDays days
                        DbFunctions.AddDays(DateTime.UtcNow, -expiryDays) <= s.Expiry
                        && s.IsActive == true
                        && o.IsActive == true
                    select o.Id)
                    .ToList();

                // Remove the active organisations by id,
                // This is required to override the ignore flag.
                // The organisation will considered as non-active as subscription expiry date is older than the expiry days.
                organisations =
                    _db.Organisations
                        .Where(o => activeOrganisationIds.Contains(o.Id) == false)
                        .Where(o => o.Subscription.Id != 1L)
                        .Where(o => o.Subscription.IsMigrating == false)
                        .Where(o => o.IsDeleted == false)
                        .Include(o=>o.Subscription)
                        .ToList();
            }

            return organisations;
        }

        /// <summary>
        /// List of subscription payments which were done in given 'x' days.
        /// </summary>
        /// <param name="sinceDays">Start date of subscription payment date.</param>
        /// <returns>List of subscription payments.</returns>
        public List<SubscriptionPayment> GetSubscriptionPaymentsSinceDaysForCheckDeletion(int sinceDays)
        {
            // The cutoff is computed in the database from UTC now, so CreatedDate is compared
            // against a UTC instant; a payment exactly at the cutoff is included.
            return Context.SubscriptionPayments
                .Where(sp => DbFunctions.AddDays(DateTime.UtcNow, -sinceDays) <= sp.CreatedDate)
                .ToList();
        }

        public Organisation GetById(long id)
        {
            // The inner join drops an organisation with no matching subscription, so the result is
            // null both then and when the id does not exist.
            var organisation = new Organisation();
            using (new ContextIgnoreOrganisationScope(ignoreOrganisation: true))
            {
                organisation =
                    (from o in _db.Organisations
                        join s in _db.Subscriptions on o.SubscriptionId equals s.Id
                     where o.Id == id
                     select o)
                    .Include(o=> o.Subscription)
                    .FirstOrDefault();
            }

            return organisation;
        }

        public void UpdateDeletedStatus(long organisationId, bool isDeleted, string deletedStatus)
        {
            UpdateById(organisationId, (o) =>
            {
                o.IsDeleted = isDeleted;
                o.DeletedStatus = deletedStatus;
            });
        }

        /// <summary>
        /// Returns null and calls nothing when the id is not found. The caller is left to save; no
        /// SaveChanges happens here.
        /// </summary>
        private Organisation UpdateById(long id, Action<Organisation> onUpdate)
        {
            var organisation = Context.Organisations.Where(x => x.Id == id).FirstOrDefault();
            if (organisation != null)
            {
                onUpdate(organisation);

                // Cleanup the data - 
                // Live data has AgedWipTo1 for few organisations which are deleted.
                // So setting the value to minimum allowed value.
                if (organisation.AgedWipTo1.GetValueOrDefault(0) < 1)
                {
                    organisation.AgedWipTo1 = 1;
                }
            }
            return organisation;
        }

    }
}
