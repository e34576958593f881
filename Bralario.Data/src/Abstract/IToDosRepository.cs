/*
 * Declares storage for to-dos scoped by organisation, with paged search and callback-driven create
 * and update.
 */
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IToDosRepository
    {
        IPagingList<ToDo> GetPaged(long organisationId, ToDoCriteria criteria);
        ToDo Create(long organisationId, Action<ToDo> onCreated);
        ToDo GetById(long organisationId, long id);
        /// <summary>
        /// Overload that looks up a to-do by id alone, without an organisation id.
        /// </summary>
        ToDo GetById(long id);
        ToDo Update(long organisationId, long id, Action<ToDo> onUpdate);
        ToDo Delete(long organisationId, long Id);
    }
}
