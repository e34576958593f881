/*
 * Classifies a subscription invoice into a display status and colour, using a fixed table of one
 * paid entry and four unpaid age bands. The table lives in a static list that the constructor
 * fills through Initialize. GetInvoiceTerm returns a fresh paid entry stamped with the payment
 * date. Otherwise it picks the unpaid band that covers how many whole days have passed since the
 * due date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Common.Concrete
{
    public class InvoiceStatusService : BasePracticeService, IInvoiceStatusService
    {
        private bool _initialzed;
        private static List<AccountInvoiceStatus> _InvoiceStatuses;

        public InvoiceStatusService(IPracticeDbContext context, ICurrentUser currentUser) : base(context, currentUser)
        {
            if (!_initialzed)
            {
                Initialize();
            }
        }

        private void Initialize()
        {
            // Unpaid bands cover 0–29, 30–59, 60–89 and 90–1000 days inclusive with no gaps; the
            // paid entry has no day range and is found by IsPaid alone.
            _InvoiceStatuses = new List<AccountInvoiceStatus>
            {
                new AccountInvoiceStatus
                {
                    Color = "#66CC66",
                    Description = "Paid",
                    IsPaid = true
                },
                new AccountInvoiceStatus
                {
                    MinimumDays = 0,
                    MaximumDays = 29,
                    Color = "#661100",
                    Status = "Overdue",
                    Description = "Unpaid",
                    IsPaid = false
                },
                new AccountInvoiceStatus
                {
                    MinimumDays = 30,
                    MaximumDays = 59,
                    Color = "#660000",
                    Status = "30+ Days",
                    Description = "Overdue",
                    IsPaid = false
                },
                new AccountInvoiceStatus
                {
                    MinimumDays = 60,
                    MaximumDays = 89,
                    Color = "#aa0000",
                    Status = "60+ Days",
                    Description = "Overdue",
                    IsPaid = false
                },
                new AccountInvoiceStatus
                {
                    MinimumDays = 90,
                    MaximumDays = 1000,
                    Color = "#ff0000",
                    Status = "90+ Days",
                    Description = "Overdue",
                    IsPaid = false
                }
            };
            _initialzed = true;
        }

        public AccountInvoiceStatus GetInvoiceTerm(SubscriptionPaymentHeader invoice)
        {
            var rng = new AccountInvoiceStatus();
            rng.Status = "";
            rng.Description = "Not Paid";

            if (invoice.IsPaid)
            {
                // Status is written onto a copy of the shared static paid entry, so each caller
                // gets its own invoice's date.
                var paid = _InvoiceStatuses.Where(s => s.IsPaid).SingleOrDefault();
                rng = new AccountInvoiceStatus { Color = paid.Color, IsPaid = paid.IsPaid };
                if (invoice.PaymentDate.HasValue)
                {
                    rng.Status = invoice.PaymentDate.Value.ToString("MMMM dd, yyyy");
                }
                else
                {
                    rng.Status = "";
                }
                rng.Description = "Paid";

                return rng;
            }

            // Days from the due date to now in UTC, rounded with Math.Round's default to-even
            // rule: 29.5 rounds to 30 and lands in 30+ Days, while 28.5 rounds to 28 and stays in
            // the first band.
            double days = Math.Round(DateTime.UtcNow.Subtract(invoice.DueDate).TotalDays, 0);
            // Invoices not yet due count as 0 days, which falls in the first unpaid band.
            if (days < 0) days = 0;
            // At most one band can match because the ranges don't overlap; beyond 1000 days none
            // matches and null is returned.
            rng = _InvoiceStatuses.Where(s => days >= s.MinimumDays && days <= s.MaximumDays && !s.IsPaid).SingleOrDefault();

            return rng;
        }
    }
}
