/*
 * Serves transaction type lookup items by passing each call straight to the injected
 * ITransactionTypesRepository, with no logic of its own.
 */
using System.Collections.Generic;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Concrete
{
    public class TransactionTypesService : ITransactionTypesService
    {
        private ITransactionTypesRepository _transactionTypes;

        public TransactionTypesService(ITransactionTypesRepository transactionTypes)
        {
            _transactionTypes = transactionTypes;
        }

        public IList<TypeItem> GetAll()
        {
            return _transactionTypes.GetAll();
        }

        public TypeItem GetById(long id)
        {
            return _transactionTypes.GetById(id);
        }

        /// <summary>
        /// The implemented subset comes wholly from the repository's GetImplementedTypes.
        /// </summary>
        public IList<TypeItem> GetImplementedTypes()
        {
            return _transactionTypes.GetImplementedTypes();
        }
    }
}
