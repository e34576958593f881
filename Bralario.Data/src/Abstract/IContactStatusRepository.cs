/*
 * Declares per-organisation management of contact statuses. It covers paged listing through
 * FilterCriteria, full listing, create, update, delete and an Onboard step. It also has two
 * default lookups: GetDefault, and GetDefaultInActive for the inactive case. IsUniqueName and
 * IsUsed let callers check a status before saving or deleting it.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactStatusRepository
    {
        ContactStatus GetById(long organisationId, long Id);
        IPagingList<ContactStatus> GetPaged(long organisationId, FilterCriteria criteria);
        IList<ContactStatus> GetAll(long organisationId);
        void Onboard(long organisationId);
        ContactStatus GetDefault(long organisationId);
        ContactStatus GetDefaultInActive(long organisationId);
        ContactStatus Create(ContactStatus contactStatus);
        ContactStatus Update(ContactStatus contactStatus);
        void Delete(long organisationId, long id);
        /// <summary>
        /// Takes a status id as well as the name, so the check is made for a particular status
        /// record, not for the name alone.
        /// </summary>
        bool IsUniqueName(long organisationId, long id, string name);
        bool IsUsed(long organisationId, long id);
    }
}
