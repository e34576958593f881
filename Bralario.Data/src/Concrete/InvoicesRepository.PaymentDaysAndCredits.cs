using System;
using System.Data.Entity;
using System.Data.Entity.SqlServer;
using System.Linq;
using System.Collections.Generic;
// Project
using Bralario.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.Abstract;

namespace Bralario.Data.Concrete
{
    public partial class InvoicesRepository : EfRepository<IPracticeDbContext,Invoice>, IInvoicesRepository
    {
        /// <summary>
        /// This function handles the updating of KPI's for Contact regarding invoices.
        /// </summary>
        /// <param name="invoice">Requires an invoice. This should be THE MOST RECENT INVOICE, updated or created.</param>
        private void updateContactPaymentDaysKPI(Invoice invoice)
        {
            // All "I" invoices for the contact, loaded into memory so the sums and counts below
            // run over one fetched list.
            var invoices = _db.Invoices
                .Where(i => i.OrganisationId == invoice.OrganisationId && i.InvoiceType == "I" && i.ContactId == invoice.ContactId).ToList();

            var paidInvoices = invoices.Where(i => i.Status == "PAID").ToList();
            var owingInvoices = invoices.Where(i => i.Status == "OWING").ToList();

            var contact = _db.Contacts.Where(c => c.Id == invoice.ContactId && c.OrganisationId == invoice.OrganisationId).FirstOrDefault();
            if (contact != null)
            {
                // With no invoices every figure is reset, so a contact whose last invoice is gone
                // does not keep stale totals.
                if (invoices.Count == 0)
                {
                    contact.InvoiceOwingIncTax = 0;
                    contact.InvoicePaymentDays = 0;
                    contact.InvoicePaymentsIncTax = 0;
                    contact.InvoiceTotalExTax = 0;
                    contact.InvoiceTotalIncTax = 0;
                    contact.InvoiceTotalTax = 0;
                    contact.MinOwingDueDate = null;
                    contact.MinOwingInvoiceDate = null;
                }
                else
                {
                    contact.InvoiceTotalExTax = invoices.Sum(i => i.TotalExTax);
                    contact.InvoiceTotalTax = invoices.Sum(i => i.TotalTax);
                    contact.InvoiceTotalIncTax = invoices.Sum(i => i.TotalIncTax);
                    contact.InvoiceOwingIncTax = invoices.Sum(i => i.OwingIncTax);
                    contact.InvoicePaymentsIncTax = invoices.Sum(i => i.PaymentsIncTax);

                    if ( paidInvoices.Count > 0 ) 
                    {
                        // Integer division truncates the average, e.g. payment days 10, 15 and 20
                        // give 45 / 3 = 15, while 10 and 15 give 12. When nothing is paid the old
                        // value is left in place.
                        contact.InvoicePaymentDays = paidInvoices.Sum(i => i.PaymentDays) / paidInvoices.Count;
                    }
                    // With no owing invoices the earliest due and invoice dates are cleared.
                    if ( owingInvoices.Count > 0 ) 
                    {
                        contact.MinOwingDueDate = owingInvoices.Min(i => i.DueDate);
                        contact.MinOwingInvoiceDate = owingInvoices.Min(i => i.Date);
                    }
                    else
                    {
                        contact.MinOwingDueDate = null;
                        contact.MinOwingInvoiceDate = null;
                    }
                }
            }
        }

        /// <summary>
        /// This function handles the updating of KPI's for Personnel regarding invoices.
        /// </summary>
        /// <param name="invoice">Requires an invoice. This should be THE MOST RECENT INVOICE, updated or created.</param>
        private void updatePersonnelPaymentDaysKPI(Invoice invoice)
        {
            // Same as the contact update but keyed on AttentionId, so the attention person's
            // contact record gets totals from invoices whose AttentionId is that person.
            var invoices = _db.Invoices
                .Where(i => i.OrganisationId == invoice.OrganisationId && i.InvoiceType == "I" && i.AttentionId == invoice.AttentionId).ToList();

            var paidInvoices = invoices.Where(i => i.Status == "PAID").ToList();
            var owingInvoices = invoices.Where(i => i.Status == "OWING").ToList();

            // Update Contact for personnel

            var contact = _db.Contacts.Where(c => c.Id == invoice.AttentionId && c.OrganisationId == invoice.OrganisationId).FirstOrDefault();
            if (contact != null)
            {
                // Reset to zero and null when the person has no invoices, matching the contact
                // update.
                if (invoices.Count == 0)
                {
                    contact.InvoiceOwingIncTax = 0;
                    contact.InvoicePaymentDays = 0;
                    contact.InvoicePaymentsIncTax = 0;
                    contact.InvoiceTotalExTax = 0;
                    contact.InvoiceTotalIncTax = 0;
                    contact.InvoiceTotalTax = 0;
                    contact.MinOwingDueDate = null;
                    contact.MinOwingInvoiceDate = null;
                }
                else
                {
                    contact.InvoiceTotalExTax = invoices.Sum(i => i.TotalExTax);
                    contact.InvoiceTotalTax = invoices.Sum(i => i.TotalTax);
                    contact.InvoiceTotalIncTax = invoices.Sum(i => i.TotalIncTax);
                    contact.InvoiceOwingIncTax = invoices.Sum(i => i.OwingIncTax);
                    contact.InvoicePaymentsIncTax = invoices.Sum(i => i.PaymentsIncTax);

                    if (paidInvoices.Count > 0)
                    {
                        // Truncating integer average over paid invoices only; the value is
                        // unchanged when none are paid.
                        contact.InvoicePaymentDays = paidInvoices.Sum(i => i.PaymentDays) / paidInvoices.Count;
                    }

                    if (owingInvoices.Count > 0)
                    {
                        contact.MinOwingDueDate = owingInvoices.Min(i => i.DueDate);
                        contact.MinOwingInvoiceDate = owingInvoices.Min(i => i.Date);
                    }
                    else
                    {
                        contact.MinOwingDueDate = null;
                        contact.MinOwingInvoiceDate = null;
                    }
                }
            }
        }

        /// <summary>
        /// This function handles the updating of KPI's for Projects regarding invoices.
        /// </summary>
        /// <param name="invoice">Requires an invoice. This should be THE MOST RECENT INVOICE, updated or created.</param>
        private void updateProjectPaymentDaysKPI(Invoice invoice)
        {
            // Project figures cover only "I" invoices and keep just payment days and earliest
            // owing dates, with no money totals.
            var invoices = _db.Invoices
                .Where(i => i.OrganisationId == invoice.OrganisationId && i.InvoiceType == "I" && i.ProjectId == invoice.ProjectId).ToList();

            var paidInvoices = invoices.Where(i => i.Status == "PAID").ToList();
            var owingInvoices = invoices.Where(i => i.Status == "OWING").ToList();

            // Update project

            var project = _db.Projects.Where(p => p.Id == invoice.ProjectId && p.OrganisationId == invoice.OrganisationId).FirstOrDefault();
            if (project != null)
            {
                // Everything is cleared when the project has no invoices at all; otherwise payment
                // days change only when some invoice is paid, and the owing dates are cleared when
                // none is owing.
                if (invoices.Count == 0)
                {
                    project.InvoicePaymentDays = 0;
                    project.MinOwingDueDate = null;
                    project.MinOwingInvoiceDate = null;
                }
                else
                {
                    if (paidInvoices.Count > 0)
                    {
                        project.InvoicePaymentDays = paidInvoices.Sum(i => i.PaymentDays) / paidInvoices.Count;
                    }

                    if (owingInvoices.Count > 0)
                    {
                        project.MinOwingDueDate = owingInvoices.Min(i => i.DueDate);
                        project.MinOwingInvoiceDate = owingInvoices.Min(i => i.Date);
                    }
                    else
                    {
                        project.MinOwingDueDate = null;
                        project.MinOwingInvoiceDate = null;
                    }
                }
            }
        }


        /// <summary>
        /// This function handles the updating of KPI's regarding invoice payment days average.
        /// </summary>
        /// <param name="invoice">Requires an invoice. This should be THE MOST RECENT INVOICE, updated or created.</param>
        private void updateInvoicePaymentDaysKPI(Invoice invoice)
        {
            // Reset first so an invoice that is unpaid, or has no payments, ends with zero days
            // rather than an old count.
            invoice.PaymentDays = 0;

            // Payments is checked for null before counting, so an invoice with no loaded payment
            // collection falls through with zero.
            if ( invoice.IsPaid == true && invoice.Payments != null && invoice.Payments.Count() > 0 ) 
            {
                var latestPayment = invoice.Payments.Max(p => p.Date);
                // Days from invoice date to the latest payment, truncated, e.g. 10.7 days becomes
                // 10. A payment dated before the invoice gives a negative count.
                invoice.PaymentDays = (int)(( latestPayment - invoice.Date ).TotalDays);
            }

        }

        public List<Invoice> GetChildInvoices(long organisationId, long invoiceId) 
        {
            // Any invoice type or status whose parent is the given invoice.
            return _db.Invoices.Where(invoice => invoice.OrganisationId == organisationId && invoice.ParentInvoiceId == invoiceId).ToList();
        }

        public Invoice GetDraftCredit(long organisationId, long invoiceId) 
        {
            // Only the first draft credit under the parent is returned; null when there is none.
            return _db.Invoices.Where(invoice => invoice.OrganisationId == organisationId && invoice.ParentInvoiceId == invoiceId && invoice.InvoiceType == "C" && invoice.Status == "DRAFT").FirstOrDefault();
        }

        public Invoice DraftCreditExistsForProject(long organisationId, long projectId) 
        {
            // Returns the first draft credit on the project or null, not a bool, despite the
            // method name.
            return _db.Invoices.Where(invoice => invoice.OrganisationId == organisationId && invoice.InvoiceType == "C" && invoice.Status == "DRAFT" && invoice.ProjectId == projectId).FirstOrDefault();
        }

        public IList<Invoice> GetAllForExport(long organisationId)
        {
            // InvoiceType "A" is passed to BuildQuery in place of the "I" or "C" codes used
            // elsewhere in this class.
            var criteria = new InvoicesCriteria { OrganisationId = organisationId, InvoiceType = "A" };
            return BuildQuery(criteria, true).ToList();
        }

        public IList<InvoiceMonthTotal> GetInvoiceTotalsFromDateGroupedByMonth(long organisationId, DateTime fromDate)
        {
            // Drafts and credits are excluded, and comparison is on date only so any time of day
            // on fromDate still counts that whole day.
            return Context.Invoices.Where(i => i.OrganisationId == organisationId && i.Status != "DRAFT" &&
                DbFunctions.TruncateTime(i.Date) >= DbFunctions.TruncateTime(fromDate) && i.InvoiceType == "I")
                .GroupBy(grp => new { Date = SqlFunctions.DateAdd("month", SqlFunctions.DateDiff("month", DateTime.MinValue, grp.Date), DateTime.MinValue) }) //Project by month
                .Select(grp => new { Month = grp.Key.Date, AdjustedTotal = grp.Sum(i => i.AdjustedAmountExTax), NetTotal = grp.Sum(i => i.NetInvoiceTotalExTax) }) //total of ex tax adjusted and exTaxTotals for all invoices in each month.
                .ToList() //Execute SQL above
                                                      // And populate an InvoiceMonthTotal enumerable for our return. It's a bit more readable, and allows the search Date <= last day of month later. 
                .Select(grp => new InvoiceMonthTotal() { Date = grp.Month.Value, AdjustedAmountExTax = grp.AdjustedTotal, NetInvoiceTotalExTax = grp.NetTotal })
                .ToList();
        }
    }
}
