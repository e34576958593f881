/*
 * Declares storage for transaction notes scoped by organisation. It offers callback-driven create
 * and update, deletion returning a TransactionNote, and paged search by criteria.
 */
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface ITransactionNoteRepository
    {
        TransactionNote GetById(long organisationId, long id);
        TransactionNote Create(long organisationId, Action<TransactionNote> onCreated);
        /// <summary>
        /// Takes the same arguments as Create, under a migration-specific name.
        /// </summary>
        TransactionNote CreateForMigration(long organisationId, Action<TransactionNote> onCreated);
        TransactionNote Update(long organisationId, long id, Action<TransactionNote> onUpdate);
        TransactionNote Delete(long organisationId, long Id);

        IPagingList<TransactionNote> GetPaged(long organisationId, TransactionNoteCriteria criteria);
    }
}
