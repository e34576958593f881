/*
 * Serves a fixed in-memory catalogue of transaction types, built once per instance, pairing a
 * numeric id and key name with a localized display label, with no database access.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Data.Abstract;
using Bralario.L10n;
using System.Linq;

namespace Bralario.Data.Concrete
{
    public class TransactionTypesRepository : ITransactionTypesRepository
    {
        /// <summary>
        /// Holds eight entries, ids 100 to 800 with no 600; no method here changes it.
        /// </summary>
        private List<TypeItem> data;

        public TransactionTypesRepository()
        {
            data = new List<TypeItem>
            {
                new TypeItem
                {
                    // Display labels are read from the localized resource once here, so later
                    // culture changes do not alter them.
                    Id = 100,
                    Name = "TransactionTypeTime",
                    Display = Strings.Timesheets
                },
                new TypeItem
                {
                    Id = 200,
                    Name = "TransactionTypeCash",
                    Display = Strings.CashExpenses
                },
                new TypeItem
                {
                    Id = 300,
                    Name = "TransactionTypeTravel",
                    Display = Strings.TransactionFilterTravelExpenses
                },
                new TypeItem
                {
                    Id = 400,
                    Name = "TransactionTypeOffice",
                    Display = Strings.OfficeExpenses
                },
                new TypeItem
                {
                    Id = 500,
                    Name = "TransactionTypeBill",
                    Display = Strings.Bills
                },
                new TypeItem
                {
                    Id = 700,
                    Name = "TransactionTypeBalance",
                    Display = Strings.PreBilling
                },
                new TypeItem
                {
                    Id = 750,
                    Name = "TransactionTypeUnearned",
                    Display = Strings.UnearnedIncome
                },
                new TypeItem
                {
                    Id = 800,
                    Name = "TransactionTypeInvoiceCustom",
                    Display = Strings.InvoiceCustom
                }
            };
        }

        public IList<TypeItem> GetAll()
        {
            // Returns the repository's own list, not a copy, so a caller that modifies it changes
            // what later calls see.
            return data;
        }

        public TypeItem GetById(long id)
        {
            // Returns null for an unknown id, for example 600.
            return data.Where(x => x.Id == id).FirstOrDefault();
        }

        public IList<TypeItem> GetImplementedTypes()
        {
            // Leaves out only the custom invoice type, id 800, returning a new list of the other
            // seven.
            return data.Where(eachType => eachType.Id != 800).ToList();
        }
    }
}
