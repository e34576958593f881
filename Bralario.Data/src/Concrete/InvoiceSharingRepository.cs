/*
 * Reads, adds and removes invoice sharing rows in the practice context, and every lookup is scoped
 * by organisation id as well as by invoice or record id. Create and Delete only change the
 * context's set and no method here saves, so changes are stored only once the caller saves.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class InvoiceSharingRepository : IInvoiceSharingRepository
    {
        private IPracticeDbContext _context;
        private IDatabaseUnitOfWork _databaseUnitOfWork;

        public InvoiceSharingRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
        {
            _context = context;
            _databaseUnitOfWork = databaseUnitOfWork;
        }
        /// <summary>
        /// ToList runs the query at once, so an invoice with no sharings gives an empty list rather
        /// than null.
        /// </summary>
        public IList<InvoiceSharing> Get(long organisationId, long invoiceId)
        {
            return _context.InvoiceSharings.AsQueryable().Where(s => s.OrganisationId == organisationId && s.InvoiceId == invoiceId).ToList();
        }

        /// <summary>
        /// FirstOrDefault gives null when the contact has no sharing on this invoice, and one of
        /// the rows if several match.
        /// </summary>
        public InvoiceSharing Get(long organisationId, long invoiceId, long contactId)
        {
            return _context.InvoiceSharings.AsQueryable().Where(s => s.OrganisationId == organisationId && s.InvoiceId == invoiceId && s.ContactId == contactId).FirstOrDefault();
        }

        public InvoiceSharing GetById(long organisationId, long id)
        {
            return _context.InvoiceSharings.AsQueryable().Where(s => s.OrganisationId == organisationId && s.Id == id).FirstOrDefault();
        }

        /// <summary>
        /// Returns whatever the set's Add returns, with the record marked for insertion.
        /// </summary>
        public InvoiceSharing Create(InvoiceSharing newRecord)
        {
            return _context.InvoiceSharings.Add(newRecord);
        }

        /// <summary>
        /// Loads the invoice's sharings through Get and marks each one for removal; with an empty
        /// list the loop is skipped and nothing changes.
        /// </summary>
        public void Delete(long organisationId, long invoiceId)
        {
            var records = Get(organisationId, invoiceId);
            if (records != null && records.Count > 0)
            {
                foreach (var record in records)
                {
                    _context.InvoiceSharings.Remove(record);
                }
            }
        }
    }
}
