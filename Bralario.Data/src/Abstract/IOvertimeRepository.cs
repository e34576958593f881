/*
 * Declares the per-organisation overtime contract: every member takes the organisation id first,
 * with an overtime id where a single record is meant. GetByIdCached and DefaultCached share the
 * signatures of GetById and Default, and paging is driven by OvertimesCriteria.
 */
using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IOvertimeRepository
    {
        void Onboard(long organisationId);
        Overtime GetById(long organisationId, long id);
        Overtime GetByIdCached(long organisationId, long id);
        IList<Overtime> GetAll(long organisationId);
        Overtime Create(long organisationId, Action<Overtime> onCreated);
        Overtime Update(long organisationId, long id, Action<Overtime> onUpdate);
        bool IsUsed(long organisationId, long id);
        void Delete(long organisationId, long id);
        /// <summary>
        /// Takes a record id as well as the name, not the name alone.
        /// </summary>
        bool IsUniqueName(long organisationId, long Id, string name);
        IPagingList<Overtime> GetPaged(long organisationId, OvertimesCriteria criteria);
        Overtime Default(long organisationId);
        Overtime DefaultCached(long organisationId);
    }
}
