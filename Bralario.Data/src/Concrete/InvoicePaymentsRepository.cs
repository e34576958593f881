/*
 * Manages invoice payment records for one organisation at a time through the shared database
 * context. Every lookup, update and delete filters on the organisation id. Create, Update and
 * Delete also ask the organisation repository to reset its statistics after changing a payment. No
 * method here saves changes itself; added, changed or removed entities stay pending in the
 * context.
 */
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    public class InvoicePaymentsRepository : IInvoicePaymentsRepository
    {
        private readonly IPracticeDbContext _context;
        private readonly IDatabaseUnitOfWork _databaseUnitOfWork;
        public InvoicePaymentsRepository(IPracticeDbContext context, IDatabaseUnitOfWork databaseUnitOfWork)
        {
            _context = context;
            _databaseUnitOfWork = databaseUnitOfWork;
        }
        /// <summary>
        /// Stamps the payment with the given organisation id before adding it, so the id set by the
        /// caller is overwritten.
        /// </summary>
        public InvoicePayment Create(long organisationId, InvoicePayment payment)
        {
            payment.OrganisationId = organisationId;
            var result = _context.InvoicePayments.Add(payment);
            _databaseUnitOfWork.Organisations.ResetStatistics(organisationId);
            return result;
        }

        /// <summary>
        /// Only the amount, note and payment type are copied onto the stored row; other fields on
        /// the incoming payment, such as Date, are ignored. The method returns the caller's object
        /// rather than the tracked row.
        /// </summary>
        public InvoicePayment Update(InvoicePayment payment)
        {
            // Looks up by id within the incoming payment's organisation; SingleOrDefault throws if
            // more than one row matches.
            var existingPayment = _context.InvoicePayments.SingleOrDefault(x => x.Id == payment.Id && x.OrganisationId == payment.OrganisationId);
            if (existingPayment == null)
                throw new KeyNotFoundException(Strings.RecordNotFound);
            existingPayment.AmountIncTax = payment.AmountIncTax;
            existingPayment.Note = payment.Note;
            existingPayment.PaymentTypeId = payment.PaymentTypeId;
            _databaseUnitOfWork.Organisations.ResetStatistics(payment.OrganisationId);
            return payment;
        }

        /// <summary>
        /// A missing or foreign-organisation id is ignored without error, and statistics are then
        /// not reset.
        /// </summary>
        public void Delete(long organisationId, long id)
        {
            var result = _context.InvoicePayments.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);
            if (result != null)
            {
                _context.InvoicePayments.Remove(result);
                _databaseUnitOfWork.Organisations.ResetStatistics(result.OrganisationId);
            }
        }
        public InvoicePayment GetbyId(long organisationId, long id)
        {
            // Returns null when the id exists only under another organisation.
            return _context.InvoicePayments.AsQueryable().Where(i => i.OrganisationId == organisationId && i.Id == id).FirstOrDefault();
        }
        public IPagingList<InvoicePayment> GetPaged(InvoicePaymentsCriteria criteria)
        {
            // Null criteria ids become 0, and each When below skips its filter for 0. A null
            // organisation id is not skipped, though: it filters on organisation 0.
            long organisationId = criteria.OrganisationId ?? 0;
            long projectId = criteria.ProjectId ?? 0;
            long officeId = criteria.OfficeId ?? 0;
            long paymentTypeId = criteria.PaymentTypeId ?? 0;
            var query = _context.InvoicePayments.AsQueryable().Where(c => c.OrganisationId == organisationId)
                .When(() => criteria.ProjectId.GetValueOrDefault(0) > 0, q => q.Where(x => x.Invoice.ProjectId == projectId))
                .When(() => officeId > 0, q => q.Where(x => x.Invoice.OfficeId == officeId))
                .When(() => paymentTypeId > 0, q => q.Where(x => x.PaymentTypeId == paymentTypeId))
                .When(() => !string.IsNullOrWhiteSpace(criteria.Search), q => q.
                    Where(x => x.Note.Contains(criteria.Search) ||
                    x.Invoice.Project.Name.Contains(criteria.Search) ||
                    x.Invoice.InvoiceNumber.Contains(criteria.Search)));

            // The three date filters are inclusive lower bounds and can be combined.
            if (criteria.Date.HasValue)
            {
                query = query.Where(x => x.Date >= criteria.Date);
            }
            if (criteria.CreatedDate.HasValue)
            {
                query = query.Where(x => x.CreatedDate >= criteria.CreatedDate);
            }
            if (criteria.UpdatedDate.HasValue)
            {
                query = query.Where(x => x.UpdatedDate >= criteria.UpdatedDate);
            }
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {
                query = query.OrderByField(criteria.OrderByField, criteria.OrderByFieldAscending);
            }
            else
            {
                // The default order puts the newest payment date first and breaks ties by creation
                // time, newest first.
                query = query.OrderByDescending(x => x.Date).ThenByDescending(x => x.CreatedDate);
            }
            return query.ToPagingList(criteria, true);
        }
        public IList<InvoicePayment> GetAllFromDate(long organisationId, DateTime date)
        {
            // TruncateTime compares dates without the time of day. A payment at 09:00 is therefore
            // included when date falls later that same day, for example at 14:30.
            return _context.InvoicePayments.Where(p=>p.OrganisationId == organisationId && DbFunctions.TruncateTime(p.Date)>=DbFunctions.TruncateTime(date)).Include(p=>p.Invoice).ToList();
        }
        public IList<InvoicePayment> GetAllFromDateForConnect(long organisationId, DateTime date)
        {
            // Uses the same filter as GetAllFromDate but also eager-loads each invoice's contact,
            // that contact's address links and their addresses.
            return _context.InvoicePayments.Where(p => p.OrganisationId == organisationId && DbFunctions.TruncateTime(p.Date) >= DbFunctions.TruncateTime(date)).Include(p => p.Invoice.Contact.ContactAddress.Select(ca => ca.Address)).ToList();
        }
        /// <summary>
        /// The callback runs before the entity is added, and it already sees the organisation and
        /// invoice ids. Unlike the other Create, this overload does not reset statistics.
        /// </summary>
        public InvoicePayment Create(long organisationId, long invoiceId, Action<InvoicePayment> onCreated)
        {
            var invoice = new InvoicePayment { OrganisationId = organisationId, InvoiceId = invoiceId };
            onCreated(invoice);
            _context.InvoicePayments.Add(invoice);
            return invoice;
        }
        public IList<InvoicePayment> GetAllForExport(long organisationId)
        {
            // The entities are loaded without tracking, so edits made to them are not picked up by
            // the context.
            return _context.InvoicePayments.AsNoTracking().Where(x => x.OrganisationId == organisationId).ToList();
        }
    }
}
