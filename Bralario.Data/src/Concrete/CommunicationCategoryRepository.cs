/*
 * Keeps each organisation's communication categories through an injected database context: seeding
 * a starting set at onboarding, creating, updating, deleting and listing them, always scoped by
 * organisation id. Methods only add, remove or change tracked entities, and none of them saves.
 * Update keeps at most one default among a category's siblings, and the listing methods share one
 * filter that picks active or inactive rows, narrows by name and sorts by name.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Models.Api;
using Bralario.L10n;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class CommunicationCategoryRepository : ICommunicationCategoryRepository
    {
        private IPracticeDbContext context;

        public CommunicationCategoryRepository(IPracticeDbContext context)
        {
            this.context = context;

        }
        /// <summary>
        /// Adds seven active categories for the organisation, with Email as the only default, and
        /// sets both inbound and outbound response-required periods to 7 days. The industry and
        /// country arguments are not read.
        /// </summary>
        public void Onboard(long organisationId, long industryId, string country)
        {
            TraceLogger.LogTrace("OnBoarding - CommunicationCategoryRepository.Onboard - step 1");
            List<CommunicationCategory> communicationCategories = new List<CommunicationCategory>();
            communicationCategories.Add(new CommunicationCategory() { Name = "Postal Mail", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "Fax", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "Hand Delivered", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "Memorandum", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "Site Instruction", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "File Note", OrganisationId = organisationId, IsActive = true });
            communicationCategories.Add(new CommunicationCategory() { Name = "Email", OrganisationId = organisationId, IsActive = true, IsDefault = true });
            communicationCategories.ForEach(c =>
            {
                context.CommunicationCategories.Add(c);
            });
            // SingleOrDefault throws if more than one organisation has this id.
            Organisation organisation = context.Organisations.Where(a => a.Id == organisationId).SingleOrDefault();
            organisation.InboundCommunicationResponseRequiredByDays = 7;
            organisation.OutboundCommunicationResponseRequiredByDays = 7;
            TraceLogger.LogTrace("OnBoarding - CommunicationCategoryRepository.Onboard - step 2");
        }

        /// <summary>
        /// Forces the given organisation id and active state onto the caller's entity and returns
        /// what the set's Add returns. The IsDefault value is left as passed.
        /// </summary>
        public CommunicationCategory Create(long organisationId, CommunicationCategory category)
        {
            category.OrganisationId = organisationId;
            category.IsActive = true;
            return context.CommunicationCategories.Add(category);
        }
        public CommunicationCategory Update(long organisationId, CommunicationCategory communicationCategory)
        {

            // The organisation id is part of the lookup, so an id from another organisation gives
            // KeyNotFoundException rather than an edit.
            var dbCategory = context.CommunicationCategories.Where(c => c.OrganisationId == organisationId && c.Id == communicationCategory.Id).FirstOrDefault();
            if (dbCategory == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);
            dbCategory.Name = communicationCategory.Name;
            dbCategory.IsActive = communicationCategory.IsActive;
            // Example: A is the default, B is inactive and C is active; clearing A's default
            // leaves B and C false and makes C the default. If no other category is active, the
            // organisation is left with no default.
            if (!communicationCategory.IsDefault && dbCategory.IsDefault)
            {
                dbCategory.IsDefault = false;
                var categories = context.CommunicationCategories.Where(t => t.OrganisationId == organisationId && t.Id != communicationCategory.Id).ToList();
                categories.ForEach(t => t.IsDefault = false);
                // The first active category is taken in whatever order the unsorted query returned
                // the rows.
                var firstActiveCategory = categories.Where(t => t.IsActive).FirstOrDefault();
                if (firstActiveCategory != null) firstActiveCategory.IsDefault = true;
            }
            else if (communicationCategory.IsDefault && !dbCategory.IsDefault)
            {
                dbCategory.IsDefault = true;
                context.CommunicationCategories.Where(t => t.OrganisationId == organisationId && t.Id != communicationCategory.Id && t.IsDefault == true).ToList().ForEach(t => t.IsDefault = false);
            }

            return dbCategory;
        }

        /// <summary>
        /// A missing or foreign id does nothing, without any error.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var CommunicationCategory = context.CommunicationCategories.Where(x => x.OrganisationId == organisationId && x.Id == id).SingleOrDefault();
            if (CommunicationCategory != null)
                context.CommunicationCategories.Remove(CommunicationCategory);
        }

        public CommunicationCategory GetbyId(long organisationId, long id)
        {
            return context.CommunicationCategories.Where(c => c.OrganisationId == organisationId && c.Id == id).FirstOrDefault();

        }
 
        public IList<CommunicationCategory> GetAll(long organisationId, FilterCriteria criteria)
        {
            IQueryable<CommunicationCategory> query = context.CommunicationCategories.AsQueryable<CommunicationCategory>();
            return FilterQuery(query, organisationId, criteria).ToList();
        }

        /// <summary>
        /// The filter applies the organisation first. A null criteria counts as active id 1, so
        /// only active rows are returned. An active id of 0 returns only inactive rows, and any
        /// other value, such as 2, returns both. Search is a substring match on Name, and results
        /// are always sorted by Name.
        /// </summary>
        private IQueryable<CommunicationCategory> FilterQuery(IQueryable<CommunicationCategory> query, long organisationId, FilterCriteria criteria)
        {

            query = query.Where(x => x.OrganisationId == organisationId);
            var activeId = criteria?.ActiveId ?? 1;
            if (activeId == 1)
            {
                query = query.Where(x => x.IsActive == true);
            }
            else if (activeId == 0)
            {
                query = query.Where(x => x.IsActive == false);
            }
            if (criteria != null && criteria.Search != null)
                query = query.Where(d => d.Name.Contains(criteria.Search));
        
            return query.OrderBy(x => x.Name);
        }

        public IPagingList<CommunicationCategory> GetPaged(long organisationId, FilterCriteria criteria)
        {
            IQueryable<CommunicationCategory> query = context.CommunicationCategories.AsQueryable<CommunicationCategory>();

            return FilterQuery(query, organisationId, criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// The record's own id is excluded from the check, so an update can keep its current name.
        /// Names are compared only within the organisation.
        /// </summary>
        public bool IsUnique(long organisationId, long id, string name)
        {
            return context.CommunicationCategories.Where(c => c.OrganisationId == organisationId && c.Name == name && c.Id != id).FirstOrDefault() == null;
        }

        public bool IsUsed(long organisationId, long id)
        {
            return false;
        }
    }
}
