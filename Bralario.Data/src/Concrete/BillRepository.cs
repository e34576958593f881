using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.L10n;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository for accessing Bills
    /// </summary>
    public class BillRepository : EfRepository<IPracticeDbContext, Bill>, IBillRepository
    {
        private IPracticeDbContext _context;

        /// <summary>
        /// Constructor
        /// </summary>
        public BillRepository(IPracticeDbContext context) : base(context)
        {
            _context = context;
        }

        /// <summary>
        /// Gets a Bill by Id.
        /// <para>Inlcudes Bilitems(Adds the expression)</para>
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="id">The Bill Id</param>
        /// <returns>Bill record</returns>
        public Bill GetBillById(long organisationId, long id)
        {
            // Include loads the items in the same query. Returns null when the bill is missing or
            // belongs to another organisation.
            return Context.Bills.Where(x => x.Id == id && x.OrganisationId == organisationId).Include(x => x.BillItems).FirstOrDefault();
        }

        /// <summary>
        /// Gets a list of bills to import payments against
        /// </summary>
        /// <param name="organisationId">The organisation Id</param>
        /// <param name="billNumber">The bill number to find</param>
        /// <param name="billContactName">The Bill Contact Name</param>
        /// <param name="billDate">The Bill Date</param>
        /// <returns>List of <see cref="Bill"/></returns>
        public List<Bill> GetBillForImportPayment(long organisationId, string billNumber, string billContactName, DateTime billDate)
        {
            // TruncateTime compares calendar dates only, so a bill dated 10:30 matches a billDate
            // of midnight on the same day. Contact name and bill number must match exactly.
            return Context.Bills
                .Where(x => x.OrganisationId == organisationId 
                    && x.BillNumber == billNumber 
                    && x.Contact.Name == billContactName
                    && DbFunctions.TruncateTime(x.Date) == DbFunctions.TruncateTime(billDate))
                .Include(x => x.BillItems)
                .ToList();
        }

        /// <summary>
        /// Gets a list of paged bills (iPagingList).
        /// </summary>
        /// <param name="criteria">The Bill Filter Criteria.</param>
        /// <returns>IPagingList(Bill).</returns>
        public IPagingList<Bill> GetPagedBills(BillsCriteria criteria)
        {
            // Pages follow the Date, then Id ordering applied in GetFilteredBills.
            return GetFilteredBills(criteria).ToPagingList(criteria, true);
        }

        /// <summary>
        /// Get All Bills From Date Onwards
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="date">The Date</param>
        /// <returns>List of Bill objects</returns>
        public IList<Bill> GetAllFromDate(long organisationId, DateTime date)
        {
            // Only locked bills flagged for export are returned. Status 4 is Cancelled in
            // BillStatusRepository and is left out.
            return Context.Bills
                .Where(b => b.OrganisationId == organisationId && b.IsLocked == true && b.ExportToConnect == true && b.StatusId != 4  && DbFunctions.TruncateTime(b.Date) >= DbFunctions.TruncateTime(date))
                .Include(b => b.BillItems)
                .Include(b => b.Contact)
                .ToList();
        }

        /// <summary>
        /// Get All Bills From Date Onwards for Connect Export
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <param name="date">The Date</param>
        /// <returns>List of Bill objects</returns>
        public IList<Bill> GetAllFromDateForConnect(long organisationId, DateTime date)
        {
            // Uses the same filter as GetAllFromDate, but also loads each item's tax rule and the
            // contact's addresses.
            return Context.Bills
                .Where(b => b.OrganisationId == organisationId && b.IsLocked == true && b.ExportToConnect == true && b.StatusId != 4 && DbFunctions.TruncateTime(b.Date) >= DbFunctions.TruncateTime(date))
                .Include(b => b.BillItems.Select(bi => bi.TaxRule))
                .Include(b => b.Contact.ContactAddress.Select(ca => ca.Address))
                .ToList();
        }

        /// <summary>
        /// Get BillIds for ids greater than 0.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <returns>IList of bill Ids.</returns>
        public IList<long> GetBillIdsForMigration(long organisationId)
        {
            // Status 2 is Open in BillStatusRepository.
            var bills = new BillsCriteria { OrganisationId = organisationId, BillStatusId = 2 };

            // The query is deferred and runs at ToList.
            var ids = GetFilteredBills(bills).Select(b => b.Id);

            return ids.ToList();
        }

        /// <summary>
        /// Gets filtered bills, does not add paging to the query.
        /// </summary>
        /// <param name="criteria">The bill criteria.</param>
        /// <returns>Filtered bills queryable.</returns>
        private IQueryable<Bill> GetFilteredBills(BillsCriteria criteria)
        {
            // Every later filter narrows this single-organisation query.
            IQueryable<Bill> query = _context.Bills.Where(a => a.OrganisationId == criteria.OrganisationId);

            if (criteria.BillStatusId != null)
            {
                // All Bills (Excluding Disbursed, Cancelled & Paid)
                if (criteria.BillStatusId == 6)
                {
                    // 6 is not a stored status; it selects statuses 5, 1, 2 and 3 together.
                    query = query.Where(a => a.StatusId == 5 || a.StatusId == 1 || a.StatusId == 2 || a.StatusId == 3);
                }
                else
                {
                    query = query.Where(a => a.StatusId == criteria.BillStatusId);
                }
            }

            if (criteria.Search != null)
            {
                // An empty search string adds no filter.
                if (!String.IsNullOrEmpty(criteria.Search))
                {
                    query = query.Where(a => a.Notes.Contains(criteria.Search) || a.BillNumber.Contains(criteria.Search) || a.Contact.Name.Contains(criteria.Search));
                }
            }

            // Context type can either be: Contact, Organisation or Project
            if (criteria.ContextType != null)
            {
                // Only the exact lower-case value "contact" filters anything; any other context
                // type leaves the query unfiltered by context.
                switch (criteria.ContextType.ToString())
                {
                    case "contact":
                        query = query.Where(a => a.ContactId == criteria.ContextId);
                        break;
                }
            }
            
            // The Id tie-break keeps the order fixed for bills with the same date, so paging does
            // not repeat or skip rows.
            query = query.OrderByDescending(a => a.Date).ThenByDescending(a => a.Id);

            return query;
        }

        /// <summary>
        /// Sets a bill status Id to Dis-bursed where the bill item amounts have been enough to cover the total bill amount.
        /// </summary>
        /// <param name="bill">The bill to set Status Id to Dis-Bursed for.</param>
        /// <returns>The updated bill.</returns>
        /// <exception cref="KeyNotFoundException">If the Bill is not found this exception is thrown.</exception>
        public Bill SetAllocationComplete(Bill bill)
        {
            // The lookup is by Id only. Status 5 is Disbursed in BillStatusRepository.
            var item = _context.Bills.SingleOrDefault(x => x.Id == bill.Id);

            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            item.StatusId = 5;
            return item;
        }

        /// <summary>
        /// Set the allocation to incomplete.
        /// </summary>
        /// <param name="bill">Bill object.</param>
        /// <param name="billStatusId"> Bill Status id</param>
        public void ChangeBillStatus(Bill bill, long billStatusId)
        {
            var item = _context.Bills.SingleOrDefault(x => x.Id == bill.Id);

            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            item.StatusId = billStatusId;
        }

        /// <summary>
        /// Get the outstanding billitems count from a bill.
        /// </summary>
        /// <param name="bill">Bill object.</param>
        /// <returns>Int with the outstanding count.</returns>
        public long GetUnAllocatedItemCount(Bill bill)
        {
            // Counts bills rather than items, so the result is always 0 or 1.
            return _context.Bills.Where(b => b.TransactionId == null && b.OrganisationId == bill.OrganisationId && b.Id == bill.Id).Count();
        }

        /// <summary>
        /// Updates a Bill.
        /// </summary>
        /// <param name="bill">The bill to update.</param>
        /// <returns>The updated bill.</returns>
        /// <exception cref="KeyNotFoundException">If the Bill is not found this exception is thrown.</exception>
        public Bill Update(Bill bill)
        {
            var item = _context.Bills.SingleOrDefault(x => x.Id == bill.Id && x.OrganisationId == bill.OrganisationId);

            if (item == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            return item;
        }

        /// <summary>
        /// Gets the total bill count.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <returns>An integer with the total count.</returns>
        /// <exception cref="ValidationException">If the bill criteria does not contain a valid organisationId validation exception is thrown.</exception>
        public long GetBillCount(BillsCriteria criteria)
        {
            // An organisation Id below 1 is rejected as missing.
            if (criteria != null && criteria.OrganisationId < 1) { throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation)); }

            var basequery = ReadQuery<Bill>().Where(a => a.OrganisationId == criteria.OrganisationId);

            long count = 0;

            // Any type other than "contact", or none, returns 0.
            switch (criteria.ContextType?.ToString())
            {
                case "contact":
                    count = (from a in basequery where a.ContactId == criteria.ContextId select a).Count();
                    break;
            }

            return count;
        }

        /// <summary>
        /// Deletes bill including the bill items.
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="id">The bill id.</param>
        public void Delete(long organisationId, long id)
        {
            // delete bill items first
            var billItems = _context.BillItems.Where(x => x.OrganisationId == organisationId && x.BillId == id).ToList();

            // Items are removed before the bill, and both deletions stay pending until SaveChanges
            // applies them together.
            foreach (var billitem in billItems)
            {
                _context.BillItems.Remove(billitem);
            }

            // delete bill
            var item = _context.Bills.SingleOrDefault(x => x.OrganisationId == organisationId && x.Id == id);

            // A missing bill is ignored, while any matching items are still removed.
            if (item != null)
            {
                _context.Bills.Remove(item);
            }
        }

        /// <summary>
        /// Creates a new bill.
        /// <para>CreatedOn is set on save changes.</para>
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="onCreated">To be ran on creation of bill.</param>
        /// <returns>The created bill.</returns>
        public Bill Create(long organisationId, Action<Bill> onCreated)
        {
            var newBill = new Bill
            {
                OrganisationId = organisationId,
                BillItems = new List<BillItem>()
            };

            onCreated(newBill);

            Context.Bills.Add(newBill);

            return newBill;
        }

        /// <summary>
        /// Creates a bill.
        /// <para>CreatedOn is set on save changes.</para>
        /// </summary>
        /// <param name="organisationId">The organisation id.</param>
        /// <param name="bill">The bill object to add.</param>
        /// <returns>The created bill.</returns>
        public Bill Create(long organisationId, Bill bill)
        {
            // An organisation Id below 1 is rejected as missing, the same rule as in GetBillCount.
            if (organisationId < 1)
            {
                throw new ValidationException(string.Format(Strings.XYZIsRequired, Strings.Organisation));
            }

            // Math.Round without a mode rounds halves to even, so 2.125 becomes 2.12, unlike the
            // away-from-zero rounding used for bill items.
            var newBill = new Bill()
            {
                ContactId = bill.ContactId,
                Date = bill.Date,
                OrganisationId = organisationId,
                StatusId = bill.StatusId,
                SubTotal = Math.Round(bill.SubTotal, 2),
                Tax = Math.Round(bill.Tax, 2),
                TotalIncTax = Math.Round(bill.TotalIncTax, 2),
                Notes = bill.Notes,
                BillItems = new List<BillItem>(),
                BillNumber = bill.BillNumber,
                ExportToConnect = bill.ExportToConnect,
                DueDate = bill.DueDate,
                IsLocked = bill.IsLocked,
                IsPaid = bill.IsPaid,
                CostCentreId = bill.CostCentreId,
                DisciplineId = bill.DisciplineId
            };

            // The payer and paid date are kept only when the bill is marked paid.
            if (!bill.IsPaid)
            {
                newBill.PaidBy = null;
                newBill.PaidDate = null;
            }
            else
            {
                newBill.PaidBy = bill.PaidBy;
                newBill.PaidDate = bill.PaidDate;
            }

            // PaidNotes is copied whether or not the bill is paid.
            newBill.PaidNotes = bill.PaidNotes;

            Context.Bills.Add(newBill);

            return newBill;
        }

        /// <summary>
        /// Get all from database.
        /// <para>No Tracking Is Enabled.</para>
        /// <para>Does NOT include any related entity/table data - i.e. BillItems.</para>
        /// </summary>
        /// <param name="organisationId">The Organisation Id</param>
        /// <returns>Tracking Disabled - All Bill Records.</returns>
        public IList<Bill> GetAllForExport(long organisationId)
        {
            // Returned bills are not tracked, so edits to them are not saved.
            return _context.Bills.AsNoTracking().Where(x => x.OrganisationId == organisationId).ToList();
        }
    }
}
