/*
 * Declares salutation management for an organisation: listing, paging, active list items, lookup
 * by id or name, create, update and delete. It also has a CreateIfNew that works from a plain
 * string.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using System.Collections.Generic;
using Bralario.Infrastructure;

namespace Bralario.Business.Practice.Abstract
{
    public interface ISalutationsService
    {
        IList<Salutation> GetAll(long organisationId);
        /// <summary>
        /// Takes a raw string and returns a Salutation, whereas Create below takes a Salutation
        /// model.
        /// </summary>
        Salutation CreateIfNew(long organisationId, string salutation);

        IPagingList<Salutation> GetPaged(long organisationId, FilterCriteria criteria);
        IList<ListItem> GetActiveItems(long organisationId);
        Salutation Get(long organisationId, long id);
        Salutation FindByName(long organisationId, string name);
        /// <summary>
        /// Update and Create take no organisationId, so the model must carry its own organisation.
        /// </summary>
        Salutation Update(Salutation salutation);
        Salutation Create(Salutation salutation);
        void Delete(long organisationId, long id);
    }
}
