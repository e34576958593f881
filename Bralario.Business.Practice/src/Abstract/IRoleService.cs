/*
 * Declares role management for an organisation: paged, full and active listings, lookups by id or
 * name, create, update and delete. It also has separate defaults and active list items for
 * contacts and for staff.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Abstract
{
    public interface IRoleService
    {
        IPagingList<Role> GetPaged(long organisationId, FilterCriteria criteria);
        IList<Role> GetAll(long organisationId);
        IList<Role> GetActive(long organisationId);
        IList<ListItem> GetActiveItems(long organisationId);
        Role Get(long organisationId, long id);
        Role FindByName(long organisationId, string name);
        /// <summary>
        /// Update and Create take only the Role, so any organisation id must be carried on the
        /// model itself.
        /// </summary>
        Role Update(Role category);
        Role Create(Role category);
        void Delete(long organisationId, long id);

        /// <summary>
        /// The contact and staff defaults are fetched separately, so the two can be different
        /// roles.
        /// </summary>
        Role GetContactDefault(long organisationId);
        Role GetStaffDefault(long organisationId);
        IList<ListItem> GetActiveContactItems(long organisationId);
        IList<ListItem> GetActiveStaffItems(long organisationId);
    }
}
