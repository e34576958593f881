/*
 * Supplies the shared data context and builds lists of value/text items from industries,
 * countries, roles and salutations. Each database method starts from a context set, narrows it by
 * organisation or id, optionally keeps only active rows, then projects to ListItem and runs the
 * query with ToList or FirstOrDefault. Countries come from in-memory data instead of the context.
 * Role lists can also mark chosen entries as selected after loading.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Common.Concrete
{
    public abstract class BasePracticeService : BaseService, IBasePracticeService
    {
        protected readonly IPracticeDbContext Context;

        public BasePracticeService(IPracticeDbContext context,
                                   ICurrentUser currentUser) : base(
            currentUser, context)
        {
            Context = context;
        }

        /// <summary>
        /// Deferred query over contacts flagged as companies; nothing runs against the store until
        /// a caller enumerates it.
        /// </summary>
        protected IQueryable<Bralario.Models.Contact> OrganisationsQuery => Context.Contacts.Where(x => x.IsCompany);

        public IList<ListItem> GetIndustryItems(bool activeOnly = true)
        {
            var query = Context.Industries.AsQueryable();

            // With the default true only active industries are returned; passing false returns
            // every industry.
            if (activeOnly)
            {
                query = query.Where(x => x.IsActive);
            }

            return query.Select(x => new ListItem {Value = x.Id, Text = x.Name}).ToList();
        }

        public IList<ListItem> GetCountryItems()
        {
            return WellKnownData.Countries
                                .Select(x =>
                                            new ListItem {Value = x.Id, Text = x.Name})
                                .ToList();
        }

        public ListItem GetRoleItem(long id)
        {
            // Id equality gives at most one match in practice, and FirstOrDefault yields null when
            // no role has this id.
            var query = Context.Roles.Where(x => x.Id == id);

            var role = query.Select(x => new ListItem
                                         {
                                             Value = x.Id,
                                             Text = x.Name
                                         })
                            .FirstOrDefault();

            return role;
        }

        public IList<ListItem> GetRoleItems(long organisationId,
                                            IEnumerable<long> selectedValues = null,
                                            bool activeOnly = true)
        {
            IQueryable<Bralario.Models.Role> query = Context.Roles.Where(x => x.OrganisationId == organisationId);

            if (activeOnly)
            {
                query = query.Where(x => x.IsActive);
            }

            var items = query
                       .Select(x => new ListItem
                                    {
                                        Value = (int) x.Id,
                                        Text = x.Name
                                    })
                       .ToList();

            // Selection is applied in memory to the loaded items, so a null list leaves every item
            // unselected and repeated ids have no extra effect. For example, selected ids {3, 7}
            // with roles 3 and 5 mark only role 3.
            if (selectedValues != null)
            {
                items.ForEach(x =>
                              {
                                  // Value holds the id cast to int, so it is cast back to long
                                  // before comparing with the selected ids.
                                  if (selectedValues.Contains((long) x.Value))
                                  {
                                      x.Selected = true;
                                  }
                              });
            }

            return items;
        }

        public IList<ListItem> GetSalutationItems(long organisationId,
                                                  bool activeOnly = true)
        {
            var query = Context.Salutations.Where(x => x.OrganisationId == organisationId);

            if (activeOnly)
            {
                query = query.Where(x => x.IsActive);
            }

            return query.Select(x => new ListItem
                                     {
                                         Value = (int) x.Id,
                                         Text = x.Name
                                     })
                        .ToList();
        }
    }
}
