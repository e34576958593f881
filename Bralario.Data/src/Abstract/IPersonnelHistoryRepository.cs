/*
 * Declares personnel history access: a filtered page for one organisation, and creation of an
 * entry whose fields are set inside a delegate.
 */
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;

namespace Bralario.Data.Abstract
{
    public interface IPersonnelHistoryRepository
    {
        IPagingList<PersonnelHistory> GetPaged(long organisationId, FilterCriteria criteria);
        PersonnelHistory Create(long organisationId, Action<PersonnelHistory> onCreated);
    }
}
