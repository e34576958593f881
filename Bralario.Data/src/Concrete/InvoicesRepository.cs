/*
 * Reads invoices for one organisation through Entity Framework, excluding draft invoices in most
 * of its queries, and builds a paged invoice list with running totals. GetPagedInvoices filters
 * via BuildQuery, pages the result with ToPagingList and a map of conditional sums, then loads
 * related entities for just that page's ids and sets a HasNotes flag on each item. The other
 * methods are single queries that filter by organisation and, in several cases, by invoice type
 * "I" and a date range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Unity;

using System.Data;
using System.Data.Entity;

using Bralario.Data.Abstract;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Abstract;
using Bralario.Identity;
using Bralario.Resources;
using Bralario.Data.Concrete.Common;

namespace Bralario.Data.Concrete
{
    public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Invoice>, IInvoicesRepository
    {
        #region Private Properties
        private IPracticeDbContext _db { get; set; }
        private IDatabaseUnitOfWork unitOfWork { get; set; }
        private IProrateCalculatorProvider prorateCalculatorProvider { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The same context goes both to the base repository and into _db, which GetPagedInvoices
        /// uses for its batch loads and note checks.
        /// </summary>
        public InvoicesRepository(IPracticeDbContext context, IDatabaseUnitOfWork unitOfWork)
            : base(context)
        {
            _db = context;
            this.unitOfWork = unitOfWork;
            prorateCalculatorProvider = new ProrateCalculatorProvider();
        }
        #endregion

        #region Public Members
        public IList<Invoice> GetAllFromDate(long organisationId, DateTime date)
        {
            // TruncateTime makes the comparison date-only, so an invoice dated earlier on the same
            // day as date is still returned.
            return Context.Invoices.Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" && DbFunctions.TruncateTime(i.Date) >= DbFunctions.TruncateTime(date))
                                        .Include(i => i.InvoiceStages)
                                        .Include(i => i.Contact)
                                        .ToList();
        }

        public IList<Invoice> GetAllFromDateForConnect(long organisationId, DateTime date)
        {
            // Eager-loads the invoice's stages with their stage and tax rule, its project's
            // contacts with their addresses, and the invoice's own contact, address, term and
            // parent invoice, so callers can read these without further queries.
            return Context.Invoices.Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" && DbFunctions.TruncateTime(i.Date) >= DbFunctions.TruncateTime(date))
                                        .Include(i => i.InvoiceStages.Select(ivs => ivs.Stage))
                                        .Include(i => i.InvoiceStages.Select(ivs => ivs.TaxRule))
                                        .Include(i => i.Project)
                                        .Include(i => i.Project.ProjectContacts.Select(pc => pc.Contact).Select(c => c.ContactAddress.Select(ca => ca.Address)))
                                        .Include(i => i.InvoiceTerm)
                                        .Include(i => i.Contact)
                                        .Include(i => i.Contact.ContactAddress.Select(ca => ca.Address))
                                        .Include(i => i.Address)
                                        .Include(i => i.ParentInvoice)
                                        .ToList();
        }
        #endregion

        #region Paging Support
        private decimal DisplayInvoiceTotalExTaxConditionalSum(IQueryable<Invoice> query)
        {
            // Casting to decimal? lets an empty set sum to null rather than throwing in EF, and ??
            // turns that into 0.
            return query.Where(t => t.InvoiceType == "I").Sum(t => (decimal?)t.InvoiceTotalExTax) ?? 0m;
        }

        private decimal DisplayInvoiceTotalIncTaxConditionalSum(IQueryable<Invoice> query)
        {
            return query.Where(t => t.InvoiceType == "I").Sum(t => (decimal?)t.InvoiceTotalIncTax) ?? 0m;
        }

        private decimal DisplayCreditTotalExTaxConditionalSum(IQueryable<Invoice> query)
        {
            // Type "I" rows add credits plus write-offs; every other type subtracts its total.
            // Example: an "I" row with CreditsExTax 10 and WriteOffExTax 5 gives 15, a credit row
            // with TotalExTax 20 gives -20, so the sum is -5.
            return query.Sum(t => (decimal?)(t.InvoiceType == "I" ? t.CreditsExTax + t.WriteOffExTax : -1 * (t.TotalExTax))) ?? 0m;
        }

        private decimal DisplayCreditTotalIncTaxConditionalSum(IQueryable<Invoice> query)
        {
            return query.Sum(t => (decimal?)(t.InvoiceType == "I" ? t.CreditsIncTax + t.WriteOffIncTax : -1 * (t.TotalIncTax))) ?? 0m;
        }

        public IPagingList<Invoice> GetPagedInvoices(InvoicesCriteria criteria)
        {
            var query = BuildQuery(criteria, addIncludes: true);

            // Maps each display property's name, read from the lambda, to the function that
            // computes its total over the filtered query; the map goes to ToPagingList with the
            // criteria.
            var conditionalSumsMap = new Dictionary<string, Func<IQueryable<Invoice>, decimal>>()
            {
                {TypeHelper.GetNameFromLambda<Invoice, decimal>(i => i.DisplayInvoiceTotalExTax), DisplayInvoiceTotalExTaxConditionalSum},
                {TypeHelper.GetNameFromLambda<Invoice, decimal>(i => i.DisplayInvoiceTotalIncTax), DisplayInvoiceTotalIncTaxConditionalSum},
                {TypeHelper.GetNameFromLambda<Invoice, decimal>(i => i.DisplayCreditTotalExTax), DisplayCreditTotalExTaxConditionalSum},
                {TypeHelper.GetNameFromLambda<Invoice, decimal>(i => i.DisplayCreditTotalIncTax), DisplayCreditTotalIncTaxConditionalSum}
            };

            var invoicesPagingList = query.ToPagingList(criteria, conditionalSumsMap);
            // Only this page's ids are used, so the loads below each cost one query no matter how
            // many invoices match the criteria.
            var invoiceIds = invoicesPagingList.Items.Select(eachInvoice => eachInvoice.Id).ToList();

            // Load runs the query and adds its results to _db's change tracker, where EF fills the
            // navigation properties on tracked invoices with matching keys; each navigation has
            // its own Load.
            _db.Invoices.Include(eachInvoice => eachInvoice.Contact).Where(eachInvoice => invoiceIds.Contains(eachInvoice.Id)).Load();
            _db.Invoices.Include(eachInvoice => eachInvoice.Currency).Where(eachInvoice => invoiceIds.Contains(eachInvoice.Id)).Load();
            _db.Invoices.Include(eachInvoice => eachInvoice.ParentInvoice).Where(eachInvoice => invoiceIds.Contains(eachInvoice.Id)).Load();
            _db.Invoices.Include(eachInvoice => eachInvoice.InvoiceSharings).Where(eachInvoice => invoiceIds.Contains(eachInvoice.Id)).Load();

            //load counts
            invoicesPagingList.Items.ToList().ForEach(invoice =>
            {
                // A direct note link is enough. The feed-item check below runs only when no link
                // exists, so each invoice costs one or two queries.
                invoice.HasNotes = _db.NoteLinks.Where(n => n.InvoiceId == invoice.Id).Count() > 0;

                // Also counts as having notes: an "Invoice" feed item in the same organisation and
                // project that links to this invoice and has at least one reply.
                if (!invoice.HasNotes)
                    invoice.HasNotes = _db.FeedItems
                                        .Where(eachFeedItem => eachFeedItem.OrganisationId == invoice.OrganisationId && eachFeedItem.ProjectId == invoice.ProjectId && eachFeedItem.Type == "Invoice"
                                          && eachFeedItem.Invoices.Where(eachInvoice => eachInvoice.InvoiceId == invoice.Id).Any() == true
                                          && eachFeedItem.Replies.Any() == true)
                            .Any();
            });

            return invoicesPagingList;
        }
        #endregion

        #region Strongly Typed
        public Invoice GetByDocumentId(long organisationId, long documentId)
        {
            // Unlike most queries here, this one does not exclude drafts or other invoice types;
            // it returns null when nothing matches.
            return ReadQuery<Invoice>()
                                .Where(p => p.OrganisationId == organisationId
                                        && p.DocumentId == documentId)
                                .FirstOrDefault();
        }

        public DateTime? GetFirstInvoiceCreateDateTime(long organisationId, string staffUserName)
        {
            // Finds the earliest invoice created by this user. Drafts and every invoice type are
            // included; the method returns null when the user created none.
            Invoice invoice = Context.Invoices.Where(x => x.OrganisationId == organisationId && x.CreatedBy == staffUserName)
                .OrderBy(x => x.CreatedDate)
                .FirstOrDefault();

            if (invoice != null)
                return invoice.CreatedDate;
            else
                return null;
        }

        public IList<Invoice> GetInvoicesByOrganisationId(long organisationId)
        {
            return Context.Invoices
                                       .Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" && i.InvoiceType == "I")
                                       .ToList();
        }

        public IList<Invoice> GetInvoicesByInvoiceNumbers(long organisationId, List<string> invoiceNumbers)
        {
            // Rows whose number is not in invoiceNumbers are skipped silently, so the result can
            // be shorter than the list. An empty list returns no invoices.
            return Context.Invoices.Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" && i.InvoiceType == "I"
                                                                            && invoiceNumbers.Contains(i.InvoiceNumber))
                                       .ToList();
        }

        public int GetInvoiceCount(long organisationId)
        {
            // Counts only non-draft rows of type "I", matching GetInvoicesByOrganisationId.
            return Context.Invoices.Where(i => i.OrganisationId == organisationId
                                                    && i.Status != "DRAFT"
                                                    && i.InvoiceType == "I")
                                       .Count();
        }

        public IList<Invoice> GetInvoices(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
        {
            // Both bounds are compared as dates, so toDate covers its whole day. Example: with
            // toDate at 09:00 on a given day, an invoice dated 17:00 on that day is still
            // included.
            var query = Context.Invoices.Where(i => i.OrganisationId == organisationId
                                                && i.Status != "DRAFT"
                                                && i.InvoiceType == "I"
                                                && DbFunctions.TruncateTime(i.Date) >= DbFunctions.TruncateTime(fromDate)
                                                && DbFunctions.TruncateTime(i.Date) <= DbFunctions.TruncateTime(toDate))
                                       .Include(i => i.Project)
                                       .Include(i => i.Contact)
                                       .Include(i => i.Attention)
                                       .Include(i => i.InvoiceTerm)
                                       .Include(i => i.Currency)
                                       .Include(i => i.InvoiceStages)
                                       .Include(i => i.Payments);

            // A null or zero projectId leaves the query unfiltered by project, so invoices from
            // all of the organisation's projects are returned.
            if ((projectId.GetValueOrDefault(0)) != 0)
            {
                query = query.Where(i => i.ProjectId == projectId);
            }

            // Newest invoice date first.
            return query.OrderByDescending(i => i.Date)
                                       .ToList();
        }
        #endregion
    }
}
