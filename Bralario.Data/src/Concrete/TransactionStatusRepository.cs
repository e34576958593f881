/*
 * Serves transaction statuses from a fixed list built in the constructor, pairing each numeric id
 * with a key name and localized display text.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Concrete
{
    public class TransactionStatusRepository : ITransactionStatusRepository
    {
        /// <summary>
        /// The list is built once per instance, and its display texts are read from Strings at
        /// construction time.
        /// </summary>
        private List<TypeItem> data;
        
        public TransactionStatusRepository()
        {
            data = new List<TypeItem>()
            {
                new TypeItem() { Id = 0, Name = "TransactionStatusDraft",       Display = Strings.Open},
                new TypeItem() { Id = 10, Name = "TransactionStatusSubmitted",  Display = Strings.Submitted },
                new TypeItem() { Id = 11, Name = "TransactionStatusDeclined",   Display = Strings.Declined },
                new TypeItem() { Id = 12, Name = "TransactionStatusResubmitted",Display = Strings.Resubmitted },
                new TypeItem() { Id = 20, Name = "TransactionStatusWIP",        Display = Strings.Wip },
                new TypeItem() { Id = 30, Name = "TransactionStatusQueriedLocked", Display = Strings.Locked },
                new TypeItem() { Id = 35, Name = "TransactionStatusQueried",    Display = Strings.Queried },
                new TypeItem() { Id = 50, Name = "TransactionStatusWrittenOff", Display = Strings.WrittenOff },
                new TypeItem() { Id = 55, Name = "TransactionStatusInvoiceDraft",  Display = Strings.DraftInvoice },
                new TypeItem() { Id = 60, Name = "TransactionStatusInvoiced",   Display = Strings.Invoiced }
            };
        }

        public IList<TypeItem> GetAll()
        {
            // Returns the list itself rather than a copy, so a caller that changes it also changes
            // what later calls return.
            return data;
        }

        public TypeItem GetById(long id)
        {
            // Returns null when the id is not in the list.
            return data
                .Where(x => x.Id == id)
                .FirstOrDefault();
        }

        public IList<TypeItem> GetImplementedTypes()
        {
            // The ids listed here are left out, so the result holds WIP (20), WrittenOff (50),
            // DraftInvoice (55) and Invoiced (60), in list order.
            List<long> notImplementedTypes = new List<long> { 30, 35, 11, 12, 10, 0 };
            return data.Where(eachType => !notImplementedTypes.Contains(System.Convert.ToInt64(eachType.Id))).ToList();
        }

    }
}
