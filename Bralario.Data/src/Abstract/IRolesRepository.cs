/*
 * Declares role storage for an organisation, with separate default lookups and active-item lists
 * for contacts and for staff.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface IRolesRepository
    {
        Role GetById(long organisationId, long Id);
        Role GetByName(long organisationId, string name);
        /// <summary>
        /// Callers that pass arguments by name must use category as the parameter name, here and in
        /// Create.
        /// </summary>
        Role Update(Role category);
        Role Create(Role category);
        bool IsUnique(long organisationId, long id, string name);
        bool IsUsed(long organisationId, long id);
        /// <summary>
        /// Takes only an id and no organisationId, unlike GetById and the checks above.
        /// </summary>
        void Delete(long Id);
        IPagingList<Role> GetPaged(long organisationId, FilterCriteria criteria);
        /// <summary>
        /// Returns ListItem values rather than Role entities, as do the contact and staff item
        /// lists below.
        /// </summary>
        IList<ListItem> GetActiveItems(long organisationId);
        IList<Role> GetAll(long organisationId);
        /// <summary>
        /// Onboarding takes an industryId in addition to the organisation.
        /// </summary>
        void Onboard(long organisationId, long industryId);
        bool IsLastActive(long organisationId, long id);
        Role GetContactDefault(long organisationId);
        Role GetStaffDefault(long organisationId);
        IList<ListItem> GetActiveContactItems(long organisationId);
        IList<ListItem> GetActiveStaffItems(long organisationId);
    }
}
