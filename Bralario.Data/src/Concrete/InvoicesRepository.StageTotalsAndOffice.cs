/*
 * Reports monthly invoice totals for one stage and re-points a project's invoices to another
 * office. The totals method filters invoice stages in the database, groups them by the first day
 * of each month and sums two amounts per month. It then reshapes the rows in memory into
 * InvoiceMonthTotal objects. UpdateOfficeId issues one parameterised SQL UPDATE through the shared
 * context instead of loading entities.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Resources;

namespace Bralario.Data.Concrete
{
    public partial class InvoicesRepository : EfRepository<IPracticeDbContext, Invoice>, IInvoicesRepository
    {
        public List<InvoiceMonthTotal> GetInvoiceStageTotalsFromDateGroupedByMonth(long organisationId, long stageId, DateTime fromDate)
        {
            // Only non-draft invoices of type "I" for this stage count, and whole calendar days
            // are compared, so an invoice timed late on fromDate's day is still included.
            var invoiceStages = Context.InvoiceStages.Where(i => i.OrganisationId == organisationId && i.Invoice.Status != "DRAFT" && DbFunctions.TruncateTime(i.Invoice.Date) >= DbFunctions.TruncateTime(fromDate) && i.Invoice.InvoiceType == "I" && i.StageId == stageId);

            // Counting months from DateTime.MinValue and adding them back truncates a date to
            // midnight on the first of its month, so an invoice on the 17th at 14:30 lands in the
            // group for the 1st at 00:00.
            var result = invoiceStages.GroupBy(grp => new { Date = SqlFunctions.DateAdd("month", (double?)SqlFunctions.DateDiff("month", (DateTime?)DateTime.MinValue, grp.Invoice.Date), DateTime.MinValue) })
                                                                            .Select(grp => new
                                                                            {
                                                                                Month = grp.Key.Date,
                                                                                AdjustedTotal = grp.Sum(i => i.AdjustedAmountExTax),
                                                                                NetTotal = grp.Sum(i => i.NetInvoiceTotalExTax)
                                                                            })
                                                                             .ToList();

            // DateAdd yields a nullable date; every invoice date maps to a month start, so Value
            // is read directly. No matching stages gives an empty list.
            return result.Select(grp => new InvoiceMonthTotal
            {
                Date = grp.Month.Value,
                AdjustedAmountExTax = grp.AdjustedTotal,
                NetInvoiceTotalExTax = grp.NetTotal
            })
            .ToList();
        }

        public void UpdateOfficeId(long organisationId, long projectId, long officeId)
        {
            var invoiceParameters = new[]
            {
                new SqlParameter("@OfficeId", officeId),
                new SqlParameter("@ProjectId", projectId), 
                new SqlParameter("@OrganisationId", organisationId)
            };
            // Sets OfficeId on every invoice of the project within the organisation in one
            // statement; the values travel as SQL parameters.
            _db.SqlCommand(@"UPDATE Invoices SET OfficeId = @OfficeId WHERE ProjectId = @ProjectId AND OrganisationId = @OrganisationId", invoiceParameters);
        }
    }
}
