/*
 * Declares one operation that updates a transaction within an organisation and returns nothing.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    public interface ITransactionCalculatorService
    {
        void Update(long organisationId, Transaction transaction);
    }
}
