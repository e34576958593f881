/*
 * Reads invoice figures for one organisation, for revenue charts and aged-debtor lists. The
 * revenue queries keep non-draft invoices of type "I" inside a date range, optionally narrowed to
 * one project or to a manager's projects. They fetch only the needed columns in SQL, then copy the
 * rows into model objects in memory. The monthly variants total ex-tax amounts per calendar month
 * on the server. The aged-debtor query reads owing invoices through _db rather than Context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.Entity;
using System.Data.Entity.SqlServer;

namespace Bralario.Data.Concrete
{
	public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Invoice>, IInvoicesRepository
	{
		public IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDates(long organisationId, long? projectId, DateTime fromDate, DateTime toDate)
		{
			// Both bounds are cut to midnight, so an invoice dated on toDate but with a later time
			// of day falls outside the range.
			var invoices = this.Context.Invoices.Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" && i.InvoiceType == "I" && i.Date >= fromDate.Date && i.Date <= toDate.Date);

			// A null or zero projectId leaves every project in.
			if (projectId.GetValueOrDefault() != 0)
			{
				invoices = invoices.Where(i => i.ProjectId == projectId);
			}

			var returnLines = 

				from eachInvoice in (from i in invoices orderby i.Date descending select new { i.Id, i.Date, i.AmountExTax, i.ProjectId, i.InvoiceType }).ToList()

				select new InvoiceEntryRevenueLast12Months { InvoiceId = eachInvoice.Id, Date = eachInvoice.Date, AmountExTax = eachInvoice.AmountExTax, ProjectId = eachInvoice.ProjectId, InvoiceType = eachInvoice.InvoiceType };


			return returnLines.ToList();


		}


		public IList<InvoiceEntryRevenueLast12Months> GetInvoicesBetweenDatesGroupedByMonth(long organisationId, DateTime fromDate, DateTime toDate)
		{
			var query =
				this.Context.Invoices
				.Where(t => t.OrganisationId == organisationId && t.Status != "DRAFT" && t.InvoiceType == "I" && t.Date >= fromDate.Date && t.Date <= toDate.Date)
				.OrderByDescending(i => i.Date)
				.GroupBy(grp => SqlFunctions.DateAdd("month", SqlFunctions.DateDiff("month", DateTime.MinValue, grp.Date), DateTime.MinValue))
				.Select(line => new { InvoiceId = 0, line.Key, AmountExTax = line.Sum(l => l.AmountExTax), ProjectId = 0, InvoiceType = "I" });


			var returnLines =
				from eachInvoice in query.ToList()

				select new InvoiceEntryRevenueLast12Months { InvoiceId = eachInvoice.InvoiceId, Date = eachInvoice.Key.Value, AmountExTax = eachInvoice.AmountExTax, ProjectId = eachInvoice.ProjectId, InvoiceType = eachInvoice.InvoiceType };


			return returnLines.ToList();
		}


		public IList<InvoiceEntryRevenueLast12Months> GetInvoicesByProjectManagerBetweenDatesGroupedByMonth(long organisationId, long managerId, DateTime fromDate, DateTime toDate)
		{
			// The manager's project ids are loaded first, so the invoice query can filter on them
			// with Contains.
			var myProjectIds = this.Context.ProjectContacts.Where(p=>p.OrganisationId == organisationId && p.IsManager == true && p.ContactId == managerId).Select(p=> p.ProjectId).ToList();
			var query =
				this.Context.Invoices
				.Where(t => t.OrganisationId == organisationId && t.Status != "DRAFT" && t.InvoiceType == "I" && t.Date >= fromDate.Date && t.Date <= toDate.Date && myProjectIds.Contains(t.ProjectId))
				.OrderByDescending(i => i.Date)
				.GroupBy(grp => SqlFunctions.DateAdd("month", SqlFunctions.DateDiff("month", DateTime.MinValue, grp.Date), DateTime.MinValue))
				.Select(line => new { InvoiceId = 0, line.Key, AmountExTax = line.Sum(l => l.AmountExTax), ProjectId = 0, InvoiceType = "I" });


			var returnLines =
				from eachInvoice in query.ToList()

				select new InvoiceEntryRevenueLast12Months { InvoiceId = eachInvoice.InvoiceId, Date = eachInvoice.Key.Value, AmountExTax = eachInvoice.AmountExTax, ProjectId = eachInvoice.ProjectId, InvoiceType = eachInvoice.InvoiceType };


			return returnLines.ToList();
		}


		public IList<AgedDebtorSummary> GetAgedDebtorSummary(long organisationId, List<long> projectIds, long? contactId)
		{
			var t =
				from i in _db.Invoices

				where i.OrganisationId == organisationId && i.InvoiceType == "I" && i.Status == "OWING"

				select i;

			// An empty list means no project filter; the list itself must not be null.
			if(projectIds.Count > 0)
			{
				t = t.Where(p => projectIds.Contains(p.ProjectId));
			}
			// A null contactId makes this comparison false, so null or non-positive ids skip the
			// contact filter.
			if(contactId > 0)
			{
				t = t.Where(p => p.ContactId == contactId.Value);
			}

			// SQL returns six columns; AsEnumerable moves the model construction into memory.
			var r =	from p in (from i in t select new { i.Id, i.Date, i.DueDate, i.OrganisationId, i.Status, i.OwingIncTax }).AsEnumerable()
					select new AgedDebtorSummary { Id = p.Id, OwingIncTax = p.OwingIncTax, Status = p.Status, OrganisationId = p.OrganisationId, Date = p.Date, DueDate = p.DueDate };
			            
			return r.ToList();
		}
	}
}
