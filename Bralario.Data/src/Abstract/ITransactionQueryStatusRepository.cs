/*
 * Declares reads of transaction query statuses: all of them, one by id, or a default chosen by the
 * forApprovals flag.
 */
using Bralario.Models;
using System.Collections.Generic;

namespace Bralario.Data.Abstract
{
    public interface ITransactionQueryStatusRepository
    {
        List<TransactionQueryStatus> GetAll();
        TransactionQueryStatus GetById(long id);
        TransactionQueryStatus GetDefault(bool forApprovals);
    }
}
