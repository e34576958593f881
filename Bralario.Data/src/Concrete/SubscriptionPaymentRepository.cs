/*
 * Stores and reads subscription payment records through an Entity Framework context, and builds
 * the filtered, sorted and paged header views behind payment lists, credit-use reports and export
 * queries. Most read paths go through the private SelectView projection, which flattens a payment
 * with its subscription, billing currency, organisations and line items into a
 * SubscriptionPaymentHeader that callers keep composing before the query runs. Write methods load
 * the tracked entity and change its fields in place; no method in this class saves changes, so
 * whoever owns the context must do that. Create stamps each new payment with a number from
 * GetNextPaymentNumber, and DrawDownPaymentSuccessul, MarkAsPaid and MarkAsNOTPaid move a payment
 * between paid and unpaid, with DrawDownPaymentSuccessul also drawing credit down on the
 * subscription it is given.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.L10n;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Repository over Context.SubscriptionPayments, with Context supplied by the EfRepository base
    /// from the constructor argument.
    /// </summary>
    public class SubscriptionPaymentRepository : EfRepository<IPracticeDbContext, SubscriptionPayment>, ISubscriptionPaymentRepository
    {
        public SubscriptionPaymentRepository(IPracticeDbContext context)
            : base(context)
        {
        }

        public void SetPaymentError(long id, long organisationId, string paymenterror)
        {
            // The lookup uses the id alone, and SingleOrDefault throws if more than one row
            // matches.
            var subscriptionPayment = Context.SubscriptionPayments.SingleOrDefault(x => x.Id == id);

            if (subscriptionPayment == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // The entity is tracked, so the new error text is written out only when the context's
            // changes are saved.
            subscriptionPayment.PaymentError = paymenterror;
        }

        public SubscriptionPayment Update(SubscriptionPayment subscriptionPayment)
        {
            // The record must match both Id and SubscriptionId; a payment with the right Id under
            // another subscription is treated as missing.
            var current = Context.SubscriptionPayments.SingleOrDefault(x => x.Id == subscriptionPayment.Id && x.SubscriptionId == subscriptionPayment.SubscriptionId);

            if (current == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Only these flags, the invoice number and the payment date are copied; amounts, lines
            // and other fields of current keep their stored values, and the tracked current object
            // is returned rather than the argument.
            current.IsActive = subscriptionPayment.IsActive;
            current.IsPaid = subscriptionPayment.IsPaid;
            current.InvoiceNumber = subscriptionPayment.InvoiceNumber;
            current.IsActive = subscriptionPayment.IsActive;
            current.IsPaid = subscriptionPayment.IsPaid;
            current.IsPaidWithCreditCard = subscriptionPayment.IsPaidWithCreditCard;
            current.PaymentDate = subscriptionPayment.PaymentDate;
            return current;
        }


        public SubscriptionPayment Get(long id)
        {
            // Returns null when no payment has this id.
            return Context.SubscriptionPayments.Where(s => s.Id == id).SingleOrDefault();
        }


        public SubscriptionPaymentHeader GetSubscriptionPaymentById(long id)
        {
            // The existing allow-all-organisations setting is saved so it can be put back
            // afterwards.
            var forceAllowAllOrganisations = Context.GetAllowAllOrganisation();

            try
            {
                Context.ForceAllowAllOrganisations(true);
                // FirstOrDefault runs the query inside the try, so the flag is still true while
                // the database is read.
                return SelectView().Where(p => p.Id == id).FirstOrDefault();
            }
            finally
            {
                // Restores the saved setting even when the query throws, so the flag never stays
                // true past this call.
                Context.ForceAllowAllOrganisations(forceAllowAllOrganisations);
            }
        }



        public SubscriptionPayment GetById(long id, bool readOnly = false)
        {
            var query = Context.SubscriptionPayments
                .Where(p => p.Id == id);

            // With AsNoTracking the returned entity is not tracked, so changing it has no effect
            // when the context saves.
            if (readOnly)
                query = query.AsNoTracking();

            return query.FirstOrDefault();
        }


        public IList<SubscriptionPaymentHeader> GetCreditUsedExcelReport(SubscriptionPaymentCreditUsedCriteria criteria)
        {
            // Same query as the paged report, but every matching row is loaded for the spreadsheet
            // export.
            return GetCreditUsedReportQuery(criteria).ToList();
        }


        public IPagingList<SubscriptionPaymentHeader> GetCreditUsedReport(SubscriptionPaymentCreditUsedCriteria criteria)
        {
            // Pages the shared report query with the paging settings carried in criteria.
            return GetCreditUsedReportQuery(criteria).ToPagingList(criteria);
        }

        private IQueryable<SubscriptionPaymentHeader> GetCreditUsedReportQuery(SubscriptionPaymentCreditUsedCriteria criteria)
        {
            var payments = SelectView();
            // Only paid payments that had some credit applied count as credit use.
            payments = payments.Where(eachPayment => eachPayment.IsPaid == true && eachPayment.CreditApplied > 0);

            // A SelectedProductType of zero or less means no product filter.
            if (criteria.SelectedProductType > 0)
            {
                payments = payments.Where(eachPayment => eachPayment.ProductId == criteria.SelectedProductType);
            }

            // Blank or whitespace-only search text skips the organisation-name filter.
            if (!string.IsNullOrWhiteSpace(criteria.Search))
            {
                payments = payments.Where(eachPayment => eachPayment.OrganisationName.Contains(criteria.Search) == true);
            }

            var intStartDate = criteria.StartDateInt;
            var startDate = intStartDate.IntToDate();
            var intEndDate = criteria.EndDateInt;
            // 86,399,999 ms is one millisecond short of 24 hours, so endDate falls at 23:59:59.999
            // on the end day.
            var endDate = intEndDate.IntToDate().AddMilliseconds(86399999);  // Include the whole day in the period

            // Payments with no PaymentDate are dropped, since they cannot be placed in the period;
            // the start bound is inclusive and the end bound exclusive.
            payments = payments.Where(eachPayment => (eachPayment.PaymentDate != null) && ((DateTime)eachPayment.PaymentDate >= startDate && (DateTime)eachPayment.PaymentDate < endDate));

            // Oldest payment first, so both the paged report and the export read in date order.
            payments = payments.OrderBy(payment => payment.PaymentDate);
            return payments;
        }



        public IPagingList<SubscriptionPaymentHeader> GetAllSubscriptionPaymentsByCriteria(SubscriptionPaymentCriteria criteria)
        {
            var payments = SelectView();

            // A Month value of 13 skips the month and year filter, so payments from every month
            // are listed.
            if (criteria.Month != 13)
            {
                payments = payments.Where(p => p.CreatedDate.Month == criteria.Month && p.CreatedDate.Year == criteria.Year);
            }

            if (!string.IsNullOrEmpty(criteria.Search))
            {
                // Both sides are lower-cased, so the search ignores case and matches either the
                // organisation name or the invoice number.
                payments = payments.Where(p => p.OrganisationName.ToLower().Contains(criteria.Search.ToLower())
                                               || p.InvoiceNumber.ToLower().Contains(criteria.Search.ToLower())); //add default filter with search criteria
            }

            if (criteria.IsPaidOption.HasValue)
            {
                // The option is compared against the criteria constants as integers; any value
                // other than the paid or unpaid constant leaves paid and unpaid rows together.
                if (criteria.IsPaidOption.Value == Convert.ToInt32(SubscriptionPaymentCriteria.IS_PAID_TRUE))
                {
                    payments = payments.Where(p => p.IsPaid == true);
                }
                else if (criteria.IsPaidOption.Value == Convert.ToInt32(SubscriptionPaymentCriteria.IS_PAID_FALSE))
                {
                    payments = payments.Where(p => p.IsPaid == false);
                }
            }

            if (criteria.ShowLast.HasValue)
            {
                if (criteria.ShowLast.Value == Convert.ToInt32(SubscriptionPaymentCriteria.SHOW_LAST))
                {
                    // Groups by organisation name and keeps the row with the highest Id per name,
                    // so each organisation shows one payment; organisations sharing a name
                    // collapse into one row.
                    payments = payments.GroupBy(p => p.OrganisationName)
                                    .SelectMany(grp => grp.OrderByDescending(p => p.Id).Take(1));
                }
            }


            if (criteria.Currency.HasValue)
            {
                if (criteria.Currency.Value != Convert.ToInt32(SubscriptionPaymentCriteria.ALL_CURRENCIES))
                {
                    // Looks up the option whose Value equals the chosen currency and uses its Code
                    // as the billing currency id; First throws InvalidOperationException if no
                    // option matches.
                    var condition = criteria.CurrencyOptions.Where(ct => criteria.Currency == Convert.ToInt32(ct.Value)).First();
                    var currencyID = Convert.ToInt32(condition.Code);
                    payments = payments.Where(p => p.BillingCurrencyId == currencyID);
                }
            }

            // Ordering is applied last, after any grouping, so paging sees a fixed order.
            if (!string.IsNullOrEmpty(criteria.OrderByField))
            {
                switch (criteria.OrderByField)
                {
                    case "InvoiceNumber":
                        if (criteria.OrderByFieldAscending)
                        {
                            payments = payments.OrderBy(payment => payment.InvoiceNumber);
                        }
                        else
                        {
                            payments = payments.OrderByDescending(payment => payment.InvoiceNumber);
                        }
                        break;
                    case "DueDate":
                        if (criteria.OrderByFieldAscending)
                        {
                            // Ties on DueDate are broken by Id so page boundaries stay stable; the
                            // other sort fields have no tie-break.
                            payments = payments.OrderBy(payment => payment.DueDate).ThenBy(payment => payment.Id);
                        }
                        else
                        {
                            payments = payments.OrderByDescending(payment => payment.DueDate).ThenByDescending(payment => payment.Id);
                        }
                        break;
                    case "Account":
                        if (criteria.OrderByFieldAscending)
                        {
                            payments = payments.OrderBy(payment => payment.OrganisationName);
                        }
                        else
                        {
                            payments = payments.OrderByDescending(payment => payment.OrganisationName);
                        }
                        break;
                    case "Total":
                        if (criteria.OrderByFieldAscending)
                        {
                            payments = payments.OrderBy(payment => payment.Total);
                        }
                        else
                        {
                            payments = payments.OrderByDescending(payment => payment.Total);
                        }
                        break;
                    default:
                        // An unknown sort field falls back to the same order as when none is
                        // given: newest due date first, then ascending Id.
                        payments = payments.OrderByDescending(payment => payment.DueDate).ThenBy(payment => payment.Id);
                        break;
                }
            }
            else
            {
                payments = payments.OrderByDescending(payment => payment.DueDate).ThenBy(payment => payment.Id);
            }

            // Paging is applied to the composed query using the paging settings in criteria.
            return payments.ToPagingList(criteria);
        }


        public List<SubscriptionPayment> GetPaymentsForChartMogul()
        {
            // Picks payments whose ChartmogulInvoiceUuid is null or empty, with their Subscription
            // loaded, for sending to ChartMogul.
            return Context.SubscriptionPayments.Where(sub => string.IsNullOrEmpty(sub.ChartmogulInvoiceUuid)).Include(o => o.Subscription).ToList();
        }



        public SubscriptionPayment Create(SubscriptionPayment entity)
        {
            // The invoice number is assigned before Add, so the number is based on payments
            // already stored this month.
            entity.InvoiceNumber = GetNextPaymentNumber();

            // Add only stages the insert; the row and its generated Id exist in the database after
            // the context saves.
            Context.SubscriptionPayments.Add(entity);
            return entity;
        }



        public void DeleteById(long id)
        {
            // Child lines are removed before their parent, and they are removed even when no
            // payment with this id exists.
            foreach (var item in Context.SubscriptionPaymentLines.Where(x => x.SubscriptionPaymentId == id).ToList())
            {
                Context.SubscriptionPaymentLines.Remove(item);
            }

            var existing = Context.SubscriptionPayments.SingleOrDefault(x => x.Id == id);

            // A missing payment is ignored, so deleting an unknown id does not throw.
            if (existing != null)
            {
                Context.SubscriptionPayments.Remove(existing);
            }
        }



        public SubscriptionPayment GetById(long id, long organisationId)
        {
            // Lookup uses the id alone; a missing record raises KeyNotFoundException instead of
            // returning null.
            var existing = Context.SubscriptionPayments.SingleOrDefault(x => x.Id == id);

            if (existing == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            return existing;
        }


        public void CreditById(string id)
        {
            throw new NotImplementedException();
        }


        // Last 30 or so days of subscription

        public SubscriptionPayment GetAvailableCreditsBySubscriptionId(long subscriptionId, Subscription subscription)
        {
            // The window runs from 27 days before Expiry up to Expiry itself; with Expiry at noon
            // on day 30, payments created from noon on day 3 to noon on day 30 qualify.
            DateTime firstSubscriptionDay = subscription.Expiry.AddDays(-27);
            DateTime lastSubscriptionDay = subscription.Expiry;

            // Paid payments for the subscription are loaded first and the date tests run in
            // memory; since && binds tighter than ||, a payment qualifies by matching the expiry
            // or by falling inside the window.
            var credits = Context.SubscriptionPayments.Where(p => p.SubscriptionId == subscription.Id && p.IsPaid == true).ToList().Where(paym =>
                            paym.SubscriptionExpiryDate == subscription.Expiry // bought on this subscription
                            || paym.CreatedDate >= firstSubscriptionDay && paym.CreatedDate <= lastSubscriptionDay // just before, before 28 days before subscription expiry
                            );

            // The result is a new, untracked payment used only as a sum holder: PaidDailyAmount
            // and RequiredDailyAmount are totals over the qualifying payments, zero when none
            // qualify, and other fields keep defaults.
            SubscriptionPayment sp = new SubscriptionPayment();
            foreach (var item in credits)
            {
                sp.PaidDailyAmount += item.PaidDailyAmount;
                sp.RequiredDailyAmount += item.RequiredDailyAmount;
            }
            return sp;
        }


        public IList<SubscriptionPaymentHeader> GetLastSubscriptionPaymentsByOrganisationId(long organisationId)
        {
            // Paid payments whose SubscriptionId equals the given value, newest due date first;
            // this projection leaves Currency, address fields, PaymentDate, CreditApplied and line
            // details at their defaults, unlike SelectView.
            return Context.SubscriptionPayments.Where(p => p.SubscriptionId == organisationId && p.IsPaid == true).OrderByDescending(d => d.DueDate).Select(s => new SubscriptionPaymentHeader()
            {
                Id = s.Id,
                InvoiceNumber = s.InvoiceNumber,
                DueDate = s.DueDate,
                BillingCurrencyId = s.BillingCurrencyId,
                ProductId = s.ProductId,
                PriceLineId = s.PriceLineId,
                IsActive = s.IsActive,
                IsPaid = s.IsPaid,
                IsPaidWithCreditCard = s.IsPaidWithCreditCard,
                SubscriptionId = s.SubscriptionId,
                OrganisationName = s.Subscription.Name,
                SubTotal = s.SubTotal,
                TaxAmount = s.TaxAmount,
                TaxPercentage = s.TaxPercentage,
                Total = s.Total,
                TotalForCreditCard = s.TotalForCreditCard,
                PaymentID = s.PaymentId,
                PaymentError = s.PaymentError,
                Staff = s.Staff,
                Storage = s.PurchasedStorageGB + s.FreeStorageGB,
                PurchasedStorageGB = s.PurchasedStorageGB,
                FreeStorageGB = s.FreeStorageGB,
                IsAutoGenerated = s.IsAutoGenerated,
                IsDownGrade = s.IsDownGrade,
                SubscriptionModified = s.SubscriptionModified,
                PaidDailyAmount = s.PaidDailyAmount,
                RequiredDailyAmount = s.RequiredDailyAmount,
                CreditCardSurchargeAmount = s.CreditCardSurchargeAmount,
                CreditCardSurchargePercentage = s.CreditCardSurchargePercentage,
                CreatedBy = s.CreatedBy,
                CreatedDate = s.CreatedDate,
                UpdatedBy = s.UpdatedBy,
                UpdatedDate = s.UpdatedDate
            }
            ).ToList();

        }



        public IPagingList<SubscriptionPaymentHeader> GetPagedLastSubscriptionPaymentsByOrganisationId(long organisationId, FilterCriteria filterCriteria)
        {
            // Same filter, order and projection as the unpaged version, paged with filterCriteria.
            return Context.SubscriptionPayments.Where(p => p.SubscriptionId == organisationId && p.IsPaid == true).OrderByDescending(d => d.DueDate).Select(s => new SubscriptionPaymentHeader()
            {
                Id = s.Id,
                InvoiceNumber = s.InvoiceNumber,
                DueDate = s.DueDate,
                BillingCurrencyId = s.BillingCurrencyId,
                ProductId = s.ProductId,
                PriceLineId = s.PriceLineId,
                IsActive = s.IsActive,
                IsPaid = s.IsPaid,
                IsPaidWithCreditCard = s.IsPaidWithCreditCard,
                SubscriptionId = s.SubscriptionId,
                OrganisationName = s.Subscription.Name,
                SubTotal = s.SubTotal,
                TaxAmount = s.TaxAmount,
                TaxPercentage = s.TaxPercentage,
                Total = s.Total,
                TotalForCreditCard = s.TotalForCreditCard,
                PaymentID = s.PaymentId,
                PaymentError = s.PaymentError,
                Staff = s.Staff,
                Storage = s.PurchasedStorageGB + s.FreeStorageGB,
                PurchasedStorageGB = s.PurchasedStorageGB,
                FreeStorageGB = s.FreeStorageGB,
                IsAutoGenerated = s.IsAutoGenerated,
                IsDownGrade = s.IsDownGrade,
                SubscriptionModified = s.SubscriptionModified,
                PaidDailyAmount = s.PaidDailyAmount,
                RequiredDailyAmount = s.RequiredDailyAmount,
                CreditCardSurchargeAmount = s.CreditCardSurchargeAmount,
                CreditCardSurchargePercentage = s.CreditCardSurchargePercentage,
                CreatedBy = s.CreatedBy,
                CreatedDate = s.CreatedDate,
                UpdatedBy = s.UpdatedBy,
                UpdatedDate = s.UpdatedDate
            }
            ).ToPagingList(filterCriteria);
        }




        public IPagingList<SubscriptionPayment> GetPaged(long organisationId, FilterCriteria criteria)
        {
            // Matches the search text case-insensitively in the invoice number and sorts by it;
            // the list is loaded in full before paging, so paging happens in memory.
            var paymentsByOrganisation = Context.SubscriptionPayments.Where(x => x.InvoiceNumber.ToLower().Contains(criteria.Search.ToLower())).OrderBy(x => x.InvoiceNumber).ToList();
            return paymentsByOrganisation.ToPagingList(criteria);
        }



        public void DrawDownPaymentSuccessul(long id, long subscriptionID, string paymentId, Subscription subscription, Action<SubscriptionPayment> onUpdate)
        {
            // The payment must belong to the given subscription id, otherwise KeyNotFoundException
            // is thrown.
            var current = Context.SubscriptionPayments.Where(s => s.Id == id && s.SubscriptionId == subscriptionID).SingleOrDefault();

            if (current == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            current.IsPaid = true;

            // Credit is drawn down only when some was applied; the balance before and after is
            // kept on the payment as a record of the deduction.
            if (current.CreditApplied > 0)
            {
                current.CreditRemainingBefore = subscription.CreditRemaining;
                // This changes the Subscription object passed in, so the caller has to persist it.
                // Example: CreditRemaining 50 and CreditApplied 20 give CreditRemainingBefore 50,
                // CreditRemaining 30 and CreditRemainingAfter 30.
                subscription.CreditRemaining -= current.CreditApplied;
                current.CreditRemainingAfter = subscription.CreditRemaining;

            }

            // Recording the current expiry ties the payment to this subscription period, which
            // GetAvailableCreditsBySubscriptionId matches on.
            current.SubscriptionExpiryDate = subscription.Expiry;
            current.IsPaidWithCreditCard = true;
            current.PaymentId = paymentId;
            // Clearing the error marks any earlier failed attempt as resolved.
            current.PaymentError = "";
            current.PaymentDate = DateTime.UtcNow;
            // The callback runs last, so it sees the payment with every change above already
            // applied.
            onUpdate(current);
        }


        public void MarkAsPaid(long id, long organisationId, bool paidWithCreditCard, Subscription subscription)
        {
            // Here organisationId is compared with SubscriptionId, the same key
            // DrawDownPaymentSuccessul uses.
            var current = Context.SubscriptionPayments.Where(s => s.Id == id && s.SubscriptionId == organisationId).SingleOrDefault();

            if (current == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Unlike DrawDownPaymentSuccessul, this sets no PaymentId, clears no error and deducts
            // no credit.
            current.IsActive = true;
            current.IsPaid = true;
            current.SubscriptionExpiryDate = subscription.Expiry;
            current.IsPaidWithCreditCard = paidWithCreditCard;
            current.PaymentDate = DateTime.UtcNow;
        }


        public void MarkAsNOTPaid(long id, long organisationId)
        {
            // Same lookup and not-found rule as MarkAsPaid.
            var current = Context.SubscriptionPayments.Where(s => s.Id == id && s.SubscriptionId == organisationId).SingleOrDefault();

            if (current == null)
            {
                throw new KeyNotFoundException(Strings.RecordNotFound);
            }

            // Reverses the paid state by clearing the payment id and date and setting a fixed
            // expiry date that no longer matches the subscription's, while IsActive stays true.
            current.IsActive = true;
            current.IsPaid = false;
            current.SubscriptionExpiryDate = new DateTime(2000, 1, 1);
            current.IsPaidWithCreditCard = false;
            current.PaymentId = string.Empty;
            current.PaymentDate = null;
        }



        /// <summary>
        /// Returns an unexecuted query, so callers' Where, OrderBy, Take and paging are added
        /// before it runs in the database. Storage is the sum of purchased and free GB, and each
        /// header carries its line items as SubscriptionPaymentLineDetails.
        /// </summary>
        private IQueryable<SubscriptionPaymentHeader> SelectView()
        {
            return Context.SubscriptionPayments
                    .Include(o => o.Subscription)
                    .Include(o => o.Subscription.Organisations)
                    .Include(o => o.Subscription.BillingCurrency).Select(s => new SubscriptionPaymentHeader()
                    {
                        Id = s.Id,
                        InvoiceNumber = s.InvoiceNumber,
                        DueDate = s.DueDate,
                        BillingCurrencyId = s.BillingCurrencyId,
                        Currency = s.Subscription.BillingCurrency.Currency,
                        ProductId = s.ProductId,
                        PriceLineId = s.PriceLineId,
                        IsActive = s.IsActive,
                        IsPaid = s.IsPaid,
                        IsPaidWithCreditCard = s.IsPaidWithCreditCard,
                        SubscriptionId = s.SubscriptionId,
                        OrganisationName = s.Subscription.Name,
                        Address = s.Address,
                        Suburb = s.Suburb,
                        State = s.State,
                        PostCode = s.PostCode,
                        Country = s.Country,
                        Phone = s.Phone,
                        SubTotal = s.SubTotal,
                        TaxAmount = s.TaxAmount,
                        TaxPercentage = s.TaxPercentage,
                        Total = s.Total,
                        CreditApplied = s.CreditApplied,
                        TotalForCreditCard = s.TotalForCreditCard,
                        PaymentDate = s.PaymentDate,
                        PaymentID = s.PaymentId,
                        PaymentError = s.PaymentError,
                        Staff = s.Staff,
                        Storage = s.PurchasedStorageGB + s.FreeStorageGB,
                        PurchasedStorageGB = s.PurchasedStorageGB,
                        FreeStorageGB = s.FreeStorageGB,
                        IsAutoGenerated = s.IsAutoGenerated,
                        IsDownGrade = s.IsDownGrade,
                        PaidDailyAmount = s.PaidDailyAmount,
                        RequiredDailyAmount = s.RequiredDailyAmount,
                        SubscriptionModified = s.SubscriptionModified,
                        CreditCardSurchargeAmount = s.CreditCardSurchargeAmount,
                        CreditCardSurchargePercentage = s.CreditCardSurchargePercentage,
                        CreatedBy = s.CreatedBy,
                        CreatedDate = s.CreatedDate,
                        UpdatedBy = s.UpdatedBy,
                        UpdatedDate = s.UpdatedDate,
                        SubscriptionPaymentLineDetails = s.SubscriptionPaymentLines.Select(c => new SubscriptionPaymentLineDetails()
                        {
                            Id = c.Id,
                            Amount = c.Amount,
                            AmountProrata = c.AmountProrata,
                            AmountChangeMonthly = c.AmountChangeMonthly,
                            UnitDescrition = c.UnitDescription,
                            UnitPrice = c.UnitPrice,
                            Units = c.Units,
                            UnitChange = c.UnitChange
                        }).ToList(),
                        Organisations = s.Subscription.Organisations,        //send emails to Subscription - List of Organisations
                        InvoiceEmail = s.InvoiceEmail,
                        PaymentEmailUsed = s.PaymentEmailUsed,
                        PaymentCreditCardUsed = s.PaymentCreditCardUsed,
                        ExportedToXero = s.ExportedToXero,
                        VATNumber = s.VATNumber,
                        CreditRemainingAfter = s.CreditRemainingAfter,
                        CreditRemainingBefore = s.CreditRemainingBefore,
                        OwnerEmail = s.Subscription.OwnerEmail
                    });
        }



        public string GetNextPaymentNumber()
        {
            // Counts this UTC month's payments that already have an invoice number.
            var payments = Context.SubscriptionPayments
                .Where(s => s.CreatedDate.Month == DateTime.UtcNow.Month && s.CreatedDate.Year == DateTime.UtcNow.Year)
                .Where(s => !string.IsNullOrEmpty(s.InvoiceNumber))
                .ToList();
            long batchCount = payments.Count();

            if (batchCount == 0)
            {
                batchCount = 1;
            }
            else
            {
                // Numbers are an eight-character yyyyMMdd stamp followed by a counter, so
                // Substring(8) reads the counter of the largest number and adds one. Example: if
                // the largest number this month ends in 00042, the counter becomes 43.
                batchCount = int.Parse(payments.Max(a => a.InvoiceNumber).Substring(8)) + 1;
            }

            // The counter is zero-padded to five digits after today's UTC date stamp, so the
            // counter carries on across days within a month and starts at 00001 in a new month.
            return string.Format("{0}{1}", DateTime.UtcNow.ToString("yyyyMMdd"), string.Format("{0:D5}", batchCount));
        }



        public IList<SubscriptionPaymentHeader> GetSubscriptionPaymentsForExportByBillingCurrency(long billingCurrencyId)
        {
            // Selects paid payments in this currency that have not been exported to Xero and carry
            // a non-empty payment id.
            return SelectView().Where(pay => pay.BillingCurrencyId == billingCurrencyId && pay.ExportedToXero == false && pay.IsPaid == true && pay.PaymentID != "").ToList();
        }


        public IList<SubscriptionPaymentHeader> GetSubscriptionPaymentsForExportByPaymentIds(long billingCurrencyId, List<string> paymentIds)
        {
            // Like the export query above, but restricted to the given payment ids, which the
            // query matches with Contains.
            return SelectView().Where(pay => pay.BillingCurrencyId == billingCurrencyId && pay.ExportedToXero == false && pay.IsPaid == true && paymentIds.Contains(pay.PaymentID)).ToList();
        }


        public IList<SubscriptionPaymentHeader> GetRecentSubscriptionPaymentsBySubscriptionId(long subscriptionId)
        {
            var forceAllowAllOrganisations = Context.GetAllowAllOrganisation();

            try
            {
                // The saved flag is restored in finally, and ToList runs inside the try so the
                // query executes while the flag is true.
                Context.ForceAllowAllOrganisations(true);

                return SelectView()
                    .Where(p => p.SubscriptionId == subscriptionId)
                    .OrderByDescending(p => p.CreatedDate).ThenByDescending(p => p.Id)
                    .Take(10).ToList();

            }
            finally
            {
                Context.ForceAllowAllOrganisations(forceAllowAllOrganisations);
            }
        }

        public bool HasAnyRealPayments(long subscriptionId)
        {
            // A paid payment with a SubTotal of zero does not count, so zero-value paid payments
            // alone give false.
            return Context.SubscriptionPayments.Any(p => p.SubscriptionId == subscriptionId && p.IsPaid && p.SubTotal > 0);
        }
    }
}
