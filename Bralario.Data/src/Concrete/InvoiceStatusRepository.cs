/*
 * Serves a fixed, in-memory set of six invoice statuses, from draft through written off, without
 * touching the database. Each instance builds its own list, and the localized descriptions are
 * read when the constructor runs.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
    public class InvoiceStatusRepository : IInvoiceStatusRepository
    {
        private List<InvoiceStatus> _data;

        public InvoiceStatusRepository()
        {
            _data = new List<InvoiceStatus>
            {
                new InvoiceStatus
                {
                    Id = 1, Code = "DRAFT", Description = Strings.Draft
                },
                new InvoiceStatus
                {
                    Id = 2, Code = "OWING", Description = Strings.Owing
                },
                new InvoiceStatus
                {
                    Id = 3, Code = "PAID", Description = Strings.Paid
                },
                new InvoiceStatus
                {
                    Id = 4, Code = "CANCELLED", Description = Strings.Cancelled
                },
                new InvoiceStatus
                {
                    Id = 5, Code = "CREDITED", Description = Strings.Credited
                },
                new InvoiceStatus
                {
                    Id = 6, Code = "WRITTENOFF", Description = Strings.WrittenOff
                }
            };
        }
        public List<InvoiceStatus> GetAll()
        {
            // Returns a new list, so callers can add or remove items without changing _data; the
            // status objects themselves are shared.
            return _data.ToList();
        }
        public InvoiceStatus GetById(long id)
        {
            // Returns null for an id outside 1 to 6.
            return _data.Where(d => d.Id == id).FirstOrDefault();
        }
        public InvoiceStatus GetDefault()
        {
            // The default is the status with Id 1, the DRAFT entry.
            return _data.Where(d => d.Id == 1).FirstOrDefault();
        }
    }
}
