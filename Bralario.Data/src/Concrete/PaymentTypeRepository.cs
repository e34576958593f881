/*
 * Manages each organisation's payment types through the injected database context, and every query
 * filters by organisation id. Onboard seeds a starting set. When a type becomes the default,
 * Create and Update clear the default flag on the others. When the default is unset, deactivated
 * or deleted, Update and Delete promote the first active remaining type. GetbyId, GetPaged, All,
 * IsUniqueDescription and IsUsed only read. No method here saves, so additions, edits and removals
 * stay pending in the context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using System.Linq.Expressions;

namespace Bralario.Data.Concrete
{
    public class PaymentTypeRepository : IPaymentTypeRepository
    {
        #region - Private fields -
        /// <summary>
        /// This context is the only state, and all methods share it. Entities loaded through it are
        /// changed by assigning their properties, which is how Create, Update and Delete alter
        /// existing rows.
        /// </summary>
        private IPracticeDbContext _context;
        #endregion

        #region - Constructor -

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="context"></param>
        public PaymentTypeRepository(IPracticeDbContext context)
        {
            _context = context;
        }

        #endregion

        #region - IPracticeRepository<PaymentType> Members -

        /// <summary>
        /// Onboards the repo with the passed in practice Id
        /// </summary>
        /// <param name="organisationId">The practice Id</param>
        public void Onboard(long organisationId)
        {
            TraceLogger.LogTrace("OnBoarding - PaymentTypeRepository.Onboard - step 1");
            // Seeds six active types for a new organisation and marks only EFT as the default, so
            // exactly one default exists from the start. The descriptions come from the Strings
            // resource.
            var payment_type_list = new List<PaymentType>() {
                new PaymentType { OrganisationId = organisationId, IsActive = true, Description =  Strings.Cash},
                new PaymentType { OrganisationId = organisationId, IsActive = true, Description =  Strings.Cheque},
                new PaymentType { OrganisationId = organisationId, IsActive = true, Description =  Strings.CreditCard},
                new PaymentType { OrganisationId = organisationId, IsActive = true, Description =  Strings.Other},
                new PaymentType { OrganisationId = organisationId, IsActive = true, Description =  Strings.PayPal},
                new PaymentType { OrganisationId = organisationId, IsActive = true, IsDefault = true, Description =  Strings.EFT}
            };

            // Each type is only added to the context, with no existence check, so calling Onboard
            // twice for one organisation adds a second set of six.
            foreach (var paymentType in payment_type_list)
                _context.PaymentTypes.Add(paymentType);

            TraceLogger.LogTrace("OnBoarding - PaymentTypeRepository.Onboard - step 2");
        }

        /// <summary>
        /// Creates a new PaymentType record
        /// </summary>
        /// <param name="organisationId">The practice id</param>
        /// <param name="paymentType">Payment type details</param>
        /// <returns>Created payment type</returns>
        public PaymentType Create(long organisationId, PaymentType paymentType)
        {
            // The argument's organisation id overwrites whatever the caller set on the object, so
            // the new type always belongs to that organisation.
            paymentType.OrganisationId = organisationId;

            // Only a new default triggers clearing. For example, if EFT is the current default and
            // a new type arrives with IsDefault true, EFT's flag is set false here before the new
            // type is added. A non-default type leaves existing flags untouched.
            if (paymentType.IsDefault)
            {
                _context.PaymentTypes
                    .Where(t => t.OrganisationId == paymentType.OrganisationId && t.IsDefault == true).ToList()
                    .ForEach(t => { t.IsDefault = false; });
            }

            return _context.PaymentTypes.Add(paymentType);
        }

        /// <summary>
        /// Updates a PaymentType record
        /// </summary>
        /// <param name="paymentType">Details to update</param>
        /// <returns>Updated payment type</returns>
        public PaymentType Update(PaymentType paymentType)
        {
            // The lookup uses both the organisation and the id from the passed object, so an id
            // belonging to another organisation is reported as not found.
            var entity = _context.PaymentTypes.SingleOrDefault(x => x.OrganisationId == paymentType.OrganisationId && x.Id == paymentType.Id);

            if (entity == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only Description, IsDefault and IsActive are copied onto the tracked entity, and
            // other fields of the argument are ignored.
            entity.Description = paymentType.Description;

            // Three exclusive cases decide the default flag. Here the caller unsets the current
            // default, so every other type is cleared and the first active one the unordered query
            // returns becomes the default. If no other type is active, no type is left as the
            // default.
            if (!paymentType.IsDefault && entity.IsDefault)
            {
                entity.IsDefault = false;
                var allPaymentTypes = _context.PaymentTypes
                    .Where(t => t.OrganisationId == paymentType.OrganisationId && t.Id != paymentType.Id).ToList();
                allPaymentTypes.ForEach(t => { t.IsDefault = false; });
                var newDefault = allPaymentTypes.Where(t => t.IsActive == true).FirstOrDefault();
                if (newDefault != null)
                {
                    newDefault.IsDefault = true;
                }
            }

            else if (paymentType.IsDefault && !entity.IsDefault)
            {
                // Making this type the default clears the flag on any other type of the
                // organisation that holds it.
                entity.IsDefault = true;
                _context.PaymentTypes
                    .Where(t => t.OrganisationId == paymentType.OrganisationId && t.Id != paymentType.Id && t.IsDefault == true).ToList()
                    .ForEach(t => { t.IsDefault = false; });
            }

            else if (entity.IsDefault && !paymentType.IsActive)
            {
                // This case is reached when the request keeps IsDefault but deactivates the type.
                // For example, entity 5 is the default and the request carries IsDefault true and
                // IsActive false. The first two cases fail, so the default moves to the first
                // active other type, as in the first case.
                entity.IsDefault = false;
                var allPaymentTypes = _context.PaymentTypes
                    .Where(t => t.OrganisationId == paymentType.OrganisationId && t.Id != paymentType.Id).ToList();
                allPaymentTypes.ForEach(t => { t.IsDefault = false; });
                var newDefault = allPaymentTypes.Where(t => t.IsActive == true).FirstOrDefault();
                if (newDefault != null)
                {
                    newDefault.IsDefault = true;
                }
            }

            // IsActive is copied after the default handling, which reads the request's IsActive
            // rather than the entity's.
            entity.IsActive = paymentType.IsActive;

            // Returns the argument rather than the tracked entity. After a deactivation, for
            // example, the caller still sees IsDefault true even though the stored flag was set
            // false.
            return paymentType;
        }

        /// <summary>
        /// Deletes a given PaymentType
        /// </summary>
        /// <param name="organisationId">The practice id</param>
        /// <param name="id">The id to delete</param>
        public void Delete(long organisationId, long id)
        {
            var entity = _context.PaymentTypes.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            if (entity == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // A deleted default hands its flag to the first active other type before removal,
            // using the same promotion as Update.
            if (entity.IsDefault)
            {
                var allTypes = _context.PaymentTypes.Where(t => t.OrganisationId == organisationId && t.Id != id).ToList();
                allTypes.ForEach(t => { t.IsDefault = false; });
                var newDefault = allTypes.Where(t => t.IsActive == true).FirstOrDefault();
                if (newDefault != null)
                {
                    newDefault.IsDefault = true;
                }
            }

            // Remove only marks the entity for deletion in the context.
            _context.PaymentTypes.Remove(entity);
        }

        /// <summary>
        /// Gets a given PaymentType record by its Id
        /// </summary>
        /// <param name="organisationId">The practice Id</param>
        /// <param name="id">The id</param>
        /// <returns>PaymentType</returns>
        public PaymentType GetbyId(long organisationId, long id)
        {
            // Yields null when nothing matches, whereas Update and Delete throw
            // KeyNotFoundException.
            PaymentType record = _context.PaymentTypes.AsQueryable()
                .Where(i => i.OrganisationId == organisationId && i.Id == id)
                .FirstOrDefault();

            return record;
        }

        /// <summary>
        /// Get Paged
        /// </summary>
        /// <param name="organisationId">The practice id</param>
        /// <param name="criteria">Filter criteria</param>
        /// <returns>Paged list</returns>
        public IPagingList<PaymentType> GetPaged(long organisationId, FilterCriteria criteria)
        {
            var query = _context.PaymentTypes.AsQueryable()
                .Where(c =>
                    c.OrganisationId == organisationId
                );

            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                query = query.Where(x => x.Description.Contains(criteria.Search));
            }

            // A missing ActiveId counts as 1. A null or 1 shows only active types and 0 shows only
            // inactive ones. Any other value, such as 2, applies no activity filter.
            if (criteria.ActiveId.GetValueOrDefault(1) == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (criteria.ActiveId.GetValueOrDefault(1) == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }

            // Sorting happens before paging, so the pages follow alphabetical order by
            // description.
            query = query.OrderBy(x => x.Description);

            var list = query.ToPagingList(criteria, true);

            return list;
        }

        /// <summary>
        /// Get all
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <returns>All</returns>
        public IList<PaymentType> All(long organisationId)
        {
            // Active and inactive types alike are returned, sorted by description.
            var query = _context.PaymentTypes.AsQueryable()
                .Where(c =>
                    c.OrganisationId == organisationId
                );

            // Execute query
            return query
                            .OrderBy(c => c.Description)
                            .ToList();
        }

        public bool IsUniqueDescription(long organisationId, long id, string description)
        {
            // Excluding the given id lets a record keep its own description when updated. Any
            // other type in the organisation with the same description makes the result false.
            if (_context.PaymentTypes.AsQueryable().Where(r => r.OrganisationId == organisationId && r.Id != id && r.Description == description).FirstOrDefault() != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check whether record is used. 
        /// This is faster than counting usage in the sub systems because the sub systems return a queryable record instead of return a true or false. 
        /// Payment Type is only used in Invoice Payments
        /// </summary>
        /// <param name="organisationId">The organisation id</param>
        /// <param name="id">The record Id</param>
        public bool IsUsed(long organisationId, long id)
        {
            // Only invoice payments of the same organisation are counted, and a single referencing
            // payment is enough to return true.
            if(_context.InvoicePayments.AsQueryable().Where(t => t.OrganisationId == organisationId && t.PaymentTypeId == id).Count() > 0)
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
