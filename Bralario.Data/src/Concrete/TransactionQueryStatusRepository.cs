/*
 * Serves a fixed, in-memory set of transaction query statuses that the constructor builds once,
 * with the same descriptions repeated under approval-required and no-approval entries. Lookups
 * only read that list, and GetDefault picks a starting status by id according to the approval
 * flag.
 */
using Bralario.Data.Abstract;
using Bralario.Models;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class TransactionQueryStatusRepository : ITransactionQueryStatusRepository
    {
        private List<TransactionQueryStatus> _data;
        public TransactionQueryStatusRepository()
        {
            _data = new List<TransactionQueryStatus>
            {
                new TransactionQueryStatus { Id = 1,
                    Description = "Dispute Raised", IsApprovalRequired = true },
                new TransactionQueryStatus { Id = 2,
                    Description = "Item Released", IsApprovalRequired = true },
                new TransactionQueryStatus { Id = 3,
                    Description = "Dispute Resolved",  IsApprovalRequired = true},
                new TransactionQueryStatus { Id = 4,
                    Description = "Dispute Raised", IsApprovalRequired = false },
                new TransactionQueryStatus { Id = 5,
                    Description = "Dispute Resolved", IsApprovalRequired = false},
            };
        }
        public List<TransactionQueryStatus> GetAll()
        {
            // OrderBy is a stable sort, so equal descriptions keep list order: id 1 comes before
            // id 4. Each call returns a new list.
            return _data.OrderBy(d => d.Description).ToList();
        }

        public TransactionQueryStatus GetById(long id)
        {
            // Gives null when no entry has the id, for example 6.
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }

        public TransactionQueryStatus GetDefault(bool forApprovals)
        {
            // Both defaults are "Dispute Raised". True gives id 1, which requires approval, and
            // false gives id 4, which does not.
            return !forApprovals ? GetById(4) : GetById(1);
        }
    }
}
