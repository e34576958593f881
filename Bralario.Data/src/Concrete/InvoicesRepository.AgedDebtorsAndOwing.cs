/*
 * Queries owing sales invoices for one organisation and shapes them into aged debtor totals, plain
 * invoice lists or id and date pairs. Every method starts from the same base filter of
 * organisation, invoice type "I" and status "OWING", then narrows it with optional project and
 * contact filters before the query runs. The summary methods group and sum in the database, while
 * the date methods fetch only ids and dates and build their objects in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using System.Data;
using Bralario.Infrastructure.Concrete;
using System.Data.Entity.SqlServer;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Bralario.Models.Invoice>, IInvoicesRepository
    {
        /// <summary>
        /// Returns one row per distinct invoice date, newest first; for example, two owing invoices
        /// dated the same day for 100 and 50 give one row with OwingIncTax 150. projectIds must not
        /// be null, since its Count is read; an empty list applies no project filter.
        /// </summary>
        public IList<AgedDebtorSummary> GetAgedDebtorSummaryGroupedByInvoiceDate(long organisationId, List<long> projectIds, long? contactId = null)
        {
            var invoices = _db.Invoices.Where(
                i => i.OrganisationId == organisationId && i.InvoiceType == "I"
                && i.Status == "OWING");

            if (projectIds.Count > 0)
            { 
                invoices = invoices.Where(p => projectIds.Contains(p.ProjectId));
            }

            // A null, zero or negative contactId leaves the contact filter off.
            if (contactId.GetValueOrDefault(0) > 0)
            {
                invoices = invoices.Where(p => p.ContactId == contactId.Value);
            }

            // Grouping and summing run in SQL. Each row's DueDate is the database server's current
            // date, not an invoice value. Status is the group maximum, which the base filter makes
            // OWING.
            return invoices.Select(i => new
            {
                Date = i.Date,
                OwingIncTax = i.OwingIncTax,
                Status = i.Status
            }).GroupBy(t => t.Date).Select(line => new AgedDebtorSummary()
            {
                Id = 0, // prevent concurrency issues from this field
                Date = line.Key,
                DueDate = SqlFunctions.GetDate().Value,
                OwingIncTax = line.Sum(line2 => line2.OwingIncTax),
                Status = line.Max(line2 => line2.Status),
                OrganisationId = organisationId
            }).OrderByDescending(t => t.Date).ToList();
        }

        /// <summary>
        /// Mirrors the invoice-date summary but groups by due date, puts the server's current date
        /// in Date and orders by due date descending.
        /// </summary>
        public IList<AgedDebtorSummary> GetAgedDebtorSummaryGroupedByDueDate(long organisationId, List<long> projectIds, long? contactId = null)
        {
            var invoices = _db.Invoices.Where(
                i => i.OrganisationId == organisationId && i.InvoiceType == "I" 
                && i.Status == "OWING");

            if (projectIds.Count > 0)
            {
                invoices = invoices.Where(p => projectIds.Contains(p.ProjectId));
            }

            if (contactId.GetValueOrDefault(0) > 0)
            {
                invoices = invoices.Where(p => p.ContactId == contactId.Value);
            }

            return invoices.Select(i => new
            {
                DueDate = i.DueDate,
                OwingIncTax = i.OwingIncTax,
                Status = i.Status
            }).GroupBy(t => t.DueDate).Select(line => new AgedDebtorSummary()
            {
                Id = 0, // prevent concurrency issues from this field
                Date = SqlFunctions.GetDate().Value,
                DueDate = line.Key,
                OwingIncTax = line.Sum(line2 => line2.OwingIncTax),
                Status = line.Max(line2 => line2.Status),
                OrganisationId = organisationId
            }).OrderByDescending(t => t.DueDate).ToList();
        }

        /// <summary>
        /// Takes a single optional project; null, zero or a negative value returns invoices for
        /// every project. Full invoice entities are materialized.
        /// </summary>
        public IList<Invoice> GetOwing(long organisationId, long? projectId, long? contactId)
        {
            var invoices = _db.Invoices.Where(
                i => i.OrganisationId == organisationId && i.InvoiceType == "I"
                && i.Status == "OWING");

            if (projectId.GetValueOrDefault(0) > 0)
            {
                invoices = invoices.Where(p => p.ProjectId == projectId.Value);
            }

            if (contactId.GetValueOrDefault(0) > 0)
            {
                invoices = invoices.Where(p => p.ContactId == contactId.Value);
            }

            return invoices.ToList();
        }

        public IList<OwingInvoiceDates> GetOwingInvoiceDates(long organisationId)
        {
            var invoices = _db.Invoices.Where(
                i => i.OrganisationId == organisationId && i.InvoiceType == "I"
                && i.Status == "OWING");

            // Only Id, DueDate and Date are selected in SQL; ToList runs the query, then each
            // OwingInvoiceDates object is built in memory and stamped with the requested
            // organisation.
            return invoices.Select(i => new
            {
                Id = i.Id,
                DueDate = i.DueDate,
                Date = i.Date
            }).ToList().Select(eachResult => new OwingInvoiceDates()
            {
                Id = eachResult.Id,
                OrganisationId = organisationId,
                Date = eachResult.Date,
                DueDate = eachResult.DueDate
            }).ToList();
        }

        /// <summary>
        /// The project filter sits in the base query, so projectId is always applied, even when it
        /// is zero.
        /// </summary>
        public IList<OwingInvoiceDates> GetOwingInvoiceDatesByProjectId(long organisationId, long projectId)
        {
            var invoices = _db.Invoices.Where(
                i => i.OrganisationId == organisationId && i.ProjectId == projectId && i.InvoiceType == "I" 
                && i.Status == "OWING");

            return invoices.Select(i => new
            {
                Id = i.Id,
                DueDate = i.DueDate,
                Date = i.Date
            }).ToList().Select( eachResult => new OwingInvoiceDates()
            {
                Id = eachResult.Id,
                OrganisationId = organisationId,
                Date = eachResult.Date,
                DueDate = eachResult.DueDate
            }).ToList();
        }

    }
}
