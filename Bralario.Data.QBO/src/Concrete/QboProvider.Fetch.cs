/*
 * Reads accounts, classes, contacts, vendors, invoices, credit memos, payments and bills from
 * QuickBooks Online and converts them into the provider's standard types. Account and class lists
 * are filtered from the already loaded QboAccounts and QboClasses, while the other fetches build
 * query text and run it through GetQueryService. Each multi-page fetch creates a QBOConnectRetry,
 * first hands it a count query through UpdateTableCount, then calls QueryAllData with a callback
 * that runs one page and returns that page's row count. The date-based fetches replace the
 * QboInvoices, QboCredits, QboBills and QboPayments lists, which FetchInvoiceById reads and adds
 * to.
 */
using Intuit.Ipp.Data;
using Bill = Intuit.Ipp.Data.Bill;
using Invoice = Intuit.Ipp.Data.Invoice;
using Intuit.Ipp.DataService;
using Intuit.Ipp.Exception;
using Intuit.Ipp.QueryFilter;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Helpers;
using Bralario.Infrastructure;
using Bralario.L10n;
using Bralario.Models;
using Bralario.Models.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Data.QBO.Concrete
{
    public partial class QboProvider : IStdConnectProvider, IConnectProvider<StdConnectInvoice, StdConnectCredit, StdConnectInvoiceLineItem, StdConnectItem, StdConnectContact, StdConnectPayment, StdConnectTaxCode, QboPaymentLineItem, QboValidationError, StdConnectAccount, StdConnectClass, StdConnectBill, QboBillLine, StdConnectSupplier, Entities.Wiise.CustomerPaymentJournal>
    {
        /// <summary>
        /// Filters the loaded QboAccounts without calling the service, so an empty QboAccounts
        /// gives an empty list; results are sorted by the converted AccountName.
        /// </summary>
        public List<StdConnectAccount> FetchAllRevenueAccounts()
        {
            // Kept as an array so further account types can be matched by the same Contains
            // filter.
            AccountTypeEnum[] AccountTypes = { AccountTypeEnum.Revenue };

            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).Select(a => a.IntuitAccountTostdConnectAccount()).OrderBy(y => y.AccountName).ToList();
        }

        /// <summary>
        /// Like the revenue fetch, this reads only QboAccounts and makes no service call.
        /// </summary>
        public List<StdConnectAccount> FetchAllExpenseAccounts()
        {
            AccountTypeEnum[] AccountTypes = { AccountTypeEnum.Expense, AccountTypeEnum.OtherExpense, AccountTypeEnum.CostofGoodsSold };

            // Expense, other expense and cost of sales accounts are kept, sorted by name after
            // conversion.
            return QboAccounts.Where(a => AccountTypes.Contains(a.AccountType)).Select(a => a.IntuitAccountTostdConnectAccount()).OrderBy(y => y.AccountName).ToList();
        }

        /// <summary>
        /// Maps each loaded class and sorts by FullyQualifiedName rather than Name, so classes
        /// sharing a leading part of that name are listed together.
        /// </summary>
        public List<StdConnectClass> FetchAllCategories()
        {
            return QboClasses.Select(qboClass => new StdConnectClass
            {
                QboId = qboClass.Id,
                Name = qboClass.Name,
                FullyQualifiedName = qboClass.FullyQualifiedName
            }).OrderBy(qboClass => qboClass.FullyQualifiedName).ToList();
        }

        /// <summary>
        /// A null value becomes empty. Backslashes are doubled before quotes are prefixed, because
        /// the reverse order would double the backslash just added for each quote: O'Brien becomes
        /// O\'Brien, and a\b becomes a\\b.
        /// </summary>
        private static string EscapeQueryValue(string value)
        {
            return (value ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Matches customers whose DisplayName contains the given text anywhere; the filter is
        /// passed separately as well so FindContacts can reuse it in the count query.
        /// </summary>
        public List<StdConnectContact> FindContactsByDisplayName(string name)
        {
            string whereString = "WHERE DisplayName like '%" + EscapeQueryValue(name) + "%'";
            string queryString = "SELECT * FROM Customer " + whereString;
            return FindContacts(queryString, whereString);
        }
        /// <summary>
        /// Runs the count query and then the paged query through one retry handler, collecting
        /// every page in allContacts through the callback, and converts only after all pages are
        /// in.
        /// </summary>
        private List<StdConnectContact> FindContacts(string queryString, string whereString)
        {
            List<StdConnectContact> formattedContacts = new List<StdConnectContact>();

            var allContacts = new List<Customer>();

            // A new handler is made for each search and given the organisation user's Id.
            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            retryHandler.UpdateTableCount("Get customer count", () =>
            {
                // The result of the count query is counted with Count() and handed to the handler.
                return GetQueryService<Intuit.Ipp.Data.Customer>().ExecuteIdsQuery(retryHandler.GetCountQuery("Customer") + " " + whereString, QueryOperationType.select).Count();
            });
            retryHandler.QueryAllData("Get all customers", (page) =>
            {
                // The paging clause is appended after the WHERE clause already in queryString,
                // using the page number the handler passes in.
                var contacts = GetQueryService<Intuit.Ipp.Data.Customer>().ExecuteIdsQuery(queryString + " " + retryHandler.GetPagingQuery(page), QueryOperationType.select).ToList();
                allContacts.AddRange(contacts);
                // The handler receives the number of customers on this page.
                return contacts.Count;
            });
            foreach (Customer intuitContact in allContacts)
            {
                formattedContacts.Add(CustomerToQboCustomer(intuitContact));
            }
            return formattedContacts;
        }

        /// <summary>
        /// Same substring search as FindContactsByDisplayName, but against the Vendor entity;
        /// vendors are still returned as StdConnectContact.
        /// </summary>
        public List<StdConnectContact> FindVendorsByDisplayName(string name)
        {
            string whereString = "WHERE DisplayName like '%" + EscapeQueryValue(name) + "%'";
            // The filter is part of queryString itself, so the count query and the paged query
            // select the same rows.
            string queryString = "SELECT * FROM Vendor " + whereString;
            return FindVendors(queryString, whereString);
        }
        /// <summary>
        /// Follows the same count, page and convert sequence as FindContacts, converting with
        /// VendorToQboVendor instead.
        /// </summary>
        private List<StdConnectContact> FindVendors(string queryString, string whereString)
        {
            List<StdConnectContact> formattedContacts = new List<StdConnectContact>();
            var allContacts = new List<Vendor>();

            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            retryHandler.UpdateTableCount("Get vendor count", () =>
            {
                return GetQueryService<Intuit.Ipp.Data.Vendor>().ExecuteIdsQuery(retryHandler.GetCountQuery("Vendor") + " " + whereString, QueryOperationType.select).Count();
            });
            retryHandler.QueryAllData("Get all vendors", (page) =>
            {
                var vendors = GetQueryService<Intuit.Ipp.Data.Vendor>().ExecuteIdsQuery(queryString + " " + retryHandler.GetPagingQuery(page), QueryOperationType.select).ToList();
                allContacts.AddRange(vendors);
                return vendors.Count;
            });
            foreach (Vendor vendor in allContacts)
            {
                formattedContacts.Add(VendorToQboVendor(vendor));
            }
            return formattedContacts;
        }

        /// <summary>
        /// Looks in QboInvoices first and only queries the service when the Id is not there.
        /// </summary>
        private StdConnectInvoice FetchInvoiceById(String id)
        {
            // Ids are compared as exact strings.
            Invoice ipInvoice = QboInvoices.Where(i => i.Id == id).FirstOrDefault();

            if (ipInvoice == null)
            {
                String queryString = "SELECT * FROM Invoice Where Id = '" + id + "'";

                // When the invoice isn't found, add it to the list for future reference
                ipInvoice = FindInvoice(queryString).FirstOrDefault();
                // If the service returns nothing, nothing is cached and null is returned.
                if (ipInvoice != null) QboInvoices.Add(ipInvoice);
            }

            // Conversion is skipped when neither the list nor the service had the invoice.
            return ipInvoice == null ? null : InvoiceToQboInvoice(ipInvoice);
        }

        /// <summary>
        /// Fetches every invoice dated on or after DateFrom. Only the day part of DateFrom is used,
        /// so a value with a time of day still includes invoices from earlier that day.
        /// </summary>
        public List<StdConnectInvoice> FetchInvoicesFromDate(DateTime DateFrom)
        {
            var allInvoices = new List<Invoice>();
            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            // The yyyy-MM-dd form puts the date in the query as a quoted day, and >= makes the
            // bound inclusive.
            string whereString = "WHERE TxnDate >= '" + DateFrom.ToString("yyyy-MM-dd") + "'";
            retryHandler.UpdateTableCount("Get invoice count for date from", () =>
            {
                return GetQueryService<Invoice>().ExecuteIdsQuery(retryHandler.GetCountQuery("Invoice") + " " + whereString, QueryOperationType.select).Count();
            });
            retryHandler.QueryAllData("Get all invoices from date", (page) =>
            {
                // FindInvoice logs each page query before running it.
                var invoices = FindInvoice("SELECT * FROM Invoice " + whereString + " " + retryHandler.GetPagingQuery(page));
                allInvoices.AddRange(invoices);
                return invoices.Count;
            });

            List<StdConnectInvoice> formattedInvoices = new List<StdConnectInvoice>();

            // Conversion starts only after the handler has fetched every page.
            foreach (Invoice intuitInvoice in allInvoices)
            {
                formattedInvoices.Add(InvoiceToQboInvoice(intuitInvoice));
            }

            // Save list for future reference
            QboInvoices = allInvoices.ToList();

            return formattedInvoices;
        }

        /// <summary>
        /// Both bounds are inclusive and both are cut to the day; if dateFrom falls after dateTo
        /// the two conditions cannot both hold and no invoices are returned.
        /// </summary>
        public List<StdConnectInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo)
        {

            var allInvoices = new List<Invoice>();
            List<StdConnectInvoice> formattedInvoices = new List<StdConnectInvoice>();

            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            string whereString = "WHERE TxnDate >= '" + dateFrom.ToString("yyyy-MM-dd") + "' AND TxnDate <= '" + dateTo.ToString("yyyy-MM-dd") + "'";
            retryHandler.UpdateTableCount("Get invoices count from date range", () =>
            {
                return GetQueryService<Invoice>().ExecuteIdsQuery(retryHandler.GetCountQuery("Invoice") + " " + whereString, QueryOperationType.select).Count();
            });
            retryHandler.QueryAllData("Get all invoices from date range", (page) =>
            {
                var invoices = FindInvoice("SELECT * FROM Invoice " + whereString + " " + retryHandler.GetPagingQuery(page));
                allInvoices.AddRange(invoices);
                return invoices.Count;
            });

            foreach (Invoice intuitInvoice in allInvoices)
            {
                formattedInvoices.Add(InvoiceToQboInvoice(intuitInvoice));
            }

            // Save list for future reference
            QboInvoices = allInvoices.ToList();

            return formattedInvoices;
        }

        public StdConnectInvoice FetchInvoiceByNumberAndDate(string number, DateTime invoiceDate)
        {
            // Looks in the cached invoices first, then asks the service; null when neither has it.
            Invoice invoice = FindInvoiceByNameAndDate(number, invoiceDate);
            return invoice == null ? null : InvoiceToQboInvoice(invoice);
        }

        /// <summary>
        /// Fetches credit memos dated on or after dateFrom using the same count-then-page sequence,
        /// converts them, and replaces QboCredits with the raw memos.
        /// </summary>
        public List<StdConnectCredit> FetchCreditsFromDate(DateTime dateFrom)
        {
            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            string whereString = "WHERE TxnDate >= '" + dateFrom.ToString("yyyy-MM-dd") + "'";
            retryHandler.UpdateTableCount("Get credits count from date", () =>
            {
                return GetQueryService<Invoice>().ExecuteIdsQuery(retryHandler.GetCountQuery("CreditMemo") + " " + whereString, QueryOperationType.select).Count();
            });
            List<CreditMemo> lCredits = new List<CreditMemo>();
            List<StdConnectCredit> formattedCredits = new List<StdConnectCredit>();
            retryHandler.QueryAllData("Get all credits from date", (page) =>
            {
                var credits = FindCredit("SELECT * FROM CreditMemo " + whereString + " " + retryHandler.GetPagingQuery(page));
                lCredits.AddRange(credits);
                return credits.Count;
            });

            foreach (CreditMemo intuitCredit in lCredits)
            {
                formattedCredits.Add(CreditMemoToQboCredit(intuitCredit));
            }

            // ToList gives QboCredits its own list holding every memo from every page.
            QboCredits = lCredits.ToList();

            return formattedCredits;
        }
        /// <summary>
        /// Runs one query with no paging or retry of its own, logging the query text with the
        /// user's Username first.
        /// </summary>
        private List<Invoice> FindInvoice(string queryString)
        {
            TraceLogger.LogTrace("qbo-" + _organisationUser.Username + " -> FindInvoice() -> " + queryString);
            return GetQueryService<Invoice>().ExecuteIdsQuery(queryString, QueryOperationType.select).ToList();
        }
        /// <summary>
        /// Unlike FindInvoice, this runs the query without logging it.
        /// </summary>
        private List<CreditMemo> FindCredit(string queryString)
        {
            return GetQueryService<CreditMemo>().ExecuteIdsQuery(queryString, QueryOperationType.select).ToList();
        }
        /// <summary>
        /// Fetches payments dated on or after dateFrom page by page; each page goes through
        /// FindPayments, which also loads the invoices those payments point to and uses credits
        /// when converting.
        /// </summary>
        public List<StdConnectPayment> FetchPaymentsFromDate(DateTime dateFrom, List<StdConnectCredit> credits, string cusPaymentJournalId)
        {
            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            string whereString = "WHERE TxnDate >= '" + dateFrom.ToString("yyyy-MM-dd") + "'";
            // Logs the count query text before it runs.
            TraceLogger.LogTrace("qbo-" + _organisationUser.Username + " -> FetchPaymentsFromDate() -> " + retryHandler.GetCountQuery("Payment") + " " + whereString);
            retryHandler.UpdateTableCount("Get Payment count from date", () =>
            {
                return GetQueryService<Invoice>().ExecuteIdsQuery(retryHandler.GetCountQuery("Payment") + " " + whereString, QueryOperationType.select).Count();
            });
            List<StdConnectPayment> lPayments = new List<StdConnectPayment>();
            // Reset before paging, because FindPayments appends each page here and the callback
            // measures a page by how much this list grew.
            QboPayments = new List<Payment>();
            retryHandler.QueryAllData("Get all Payment from date", (page) =>
            {
                // Remembers the list size before the page so the difference below counts only this
                // page.
                var fetched = QboPayments.Count;
                var payments = FindPayments("SELECT * FROM Payment " + whereString + " " + retryHandler.GetPagingQuery(page), credits);
                lPayments.AddRange(payments);
                // A payment gives one record per linked line or none, so the page's size is the
                // number of payments it added to QboPayments.
                return QboPayments.Count - fetched;
            });
            return lPayments;
        }

        /// <summary>
        /// Handles one page of payments: gathers the ids of invoices linked from payment lines,
        /// loads those invoices, then converts each payment with them and the given credits.
        /// </summary>
        private List<StdConnectPayment> FindPayments(string queryString, List<StdConnectCredit> credits)
        {
            List<StdConnectPayment> testPmt = new List<StdConnectPayment>();
            TraceLogger.LogTrace("qbo-" + _organisationUser.Username + " -> FindPayments() -> " + queryString);
            IEnumerable<Payment> payments = GetQueryService<Payment>().ExecuteIdsQuery(queryString, QueryOperationType.select);
            List<String> invoiceIds = new List<string>();
            payments.ToList().ForEach(payment =>
            {
                // Only lines of type PaymentLineDetail are read, and only their links whose
                // TxnType is Invoice; other linked transactions are not fetched here.
                payment.Line.Where(line => line.DetailType == LineDetailTypeEnum.PaymentLineDetail).ToList().ForEach(line =>
                {
                    line.LinkedTxn.Where(link => link.TxnType == "Invoice").ToList().ForEach(link =>
                    {
                        invoiceIds.Add(link.TxnId);
                    });
                });
            });
            // Grouping by id removes repeats while keeping first-seen order, so ids 5, 5, 7 become
            // 5, 7.
            invoiceIds = invoiceIds.GroupBy(id => id).Select(grp => grp.Key).ToList();
            List<Invoice> qboInvoices = new List<Invoice>();
            // With no linked invoices no invoice query is made and the conversions get an empty
            // invoice list.
            if (invoiceIds != null && invoiceIds.Count() > 0)
            {
                // More than 1000 distinct ids on one page throws before any invoice is queried;
                // exactly 1000 still goes ahead.
                if (invoiceIds.Count() > 1000)
                {
                    throw new ValidationException("QboProcessingException: QuickBooks Online cannot fetch more than 1000 items in a single response. Please bring the 'Export from date' closer and try again.");
                }

                var retryHandler = new QBOConnectRetry(_organisationUser.Id);
                // Each id is quoted and joined with commas, so ids 5 and 7 give WHERE Id IN
                // ('5','7').
                string whereString = "WHERE Id IN (" + String.Join(",", invoiceIds.Select(id => "'" + id + "'")) + ")";
                // A separate handler from the one in FetchPaymentsFromDate, so this nested fetch
                // is counted and paged on its own.
                retryHandler.UpdateTableCount("Get invoices count from invoice ids", () =>
                {
                    return GetQueryService<Invoice>().ExecuteIdsQuery(retryHandler.GetCountQuery("Invoice") + " " + whereString, QueryOperationType.select).Count();
                });
                retryHandler.QueryAllData("Get all invoices by invoice ids", (page) =>
                {
                    var invoices = FindInvoice("SELECT * FROM Invoice " + whereString + " " + retryHandler.GetPagingQuery(page));
                    qboInvoices.AddRange(invoices);
                    return invoices.Count;
                });
            }

            // Every payment on the page is converted against the same set of invoices loaded
            // above.
            foreach (Payment qboPayment in payments)
            {
                testPmt.AddRange(PaymentToQboPayments(qboPayment, qboInvoices, credits));
            }

            // This method runs once per page, so each page's payments are added to the list that
            // FetchPaymentsFromDate starts empty.
            QboPayments.AddRange(payments);

            return testPmt;
        }
        /// <summary>
        /// Fetches bills dated on or after DateFrom with the same count-then-page sequence,
        /// converts each one with BillToQboBill, and replaces QboBills with the raw bills.
        /// </summary>
        public List<StdConnectBill> FetchBillsFromDate(DateTime DateFrom)
        {
            var allBills = new List<Bill>();
            var retryHandler = new QBOConnectRetry(_organisationUser.Id);
            string whereString = "WHERE TxnDate >= '" + DateFrom.ToString("yyyy-MM-dd") + "'";
            retryHandler.UpdateTableCount("Get bills count from date", () =>
            {
                return GetQueryService<Intuit.Ipp.Data.Bill>().ExecuteIdsQuery(retryHandler.GetCountQuery("Bill") + " " + whereString, QueryOperationType.select).Count();
            });
            retryHandler.QueryAllData("Get all bills from date", (page) =>
            {
                var bills = FindBills("SELECT * FROM Bill " + whereString + " " + retryHandler.GetPagingQuery(page));
                allBills.AddRange(bills);
                return bills.Count;
            });
            List<StdConnectBill> formattedBills = new List<StdConnectBill>();
            foreach (Bill ipBill in allBills)
            {
                StdConnectBill formattedBill = BillToQboBill(ipBill);
                formattedBills.Add(formattedBill);
            }

            // QboBills is replaced rather than added to, so bills from an earlier fetch are
            // dropped.
            QboBills = allBills.ToList();

            return formattedBills;
        }

        /// <summary>
        /// Runs one bill query as given, with no logging, paging or retry of its own.
        /// </summary>
        private List<Intuit.Ipp.Data.Bill> FindBills(string queryString)
        {
            return GetQueryService<Intuit.Ipp.Data.Bill>().ExecuteIdsQuery(queryString, QueryOperationType.select).ToList();
        }
    }
}
