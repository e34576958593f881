/*
 * Serves transaction status lookup items by forwarding each call unchanged to the injected
 * ITransactionStatusRepository, with no caching, filtering or checks of its own.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class TransactionStatusService : ITransactionStatusService
    {
        private ITransactionStatusRepository _transactionStatus;

        public TransactionStatusService(ITransactionStatusRepository transactionStatus)
        {
            _transactionStatus = transactionStatus;
        }

        public IList<TypeItem> GetAll()
        {
            return _transactionStatus.GetAll();
        }

        public TypeItem GetById(long id)
        {
            return _transactionStatus.GetById(id);
        }

        /// <summary>
        /// Maps onto the repository's GetImplementedTypes, which alone decides which statuses count
        /// as implemented.
        /// </summary>
        public IList<TypeItem> GetAllImplementedTypes()
        {
            return _transactionStatus.GetImplementedTypes();
        }
    }
}
