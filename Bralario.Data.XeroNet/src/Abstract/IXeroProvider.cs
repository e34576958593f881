/*
 * Declares the contract the program uses to reach a Xero organisation: connection and token setup,
 * and reading and writing accounting records as Xero* model objects. Methods taking an
 * OrganisationUser work against that user's connection details. The Fetch, Find and Add methods
 * take no user, so no connection context is passed in those calls. Bills, expenses and invoices
 * all travel as XeroInvoice. Members prefixed Private form a separate set with their own
 * initialiser.
 */
using Bralario.Data.Xero_Net.Concrete;
using Bralario.Data.Xero_Net.Models;
using Bralario.Models;
using System;
using System.Collections.Generic;

namespace Bralario.Data.Xero_Net.Abstract
{
    /// <summary>
    /// The interface for all provider
    /// </summary>
    public interface IXeroProvider
    {
        List<XeroAccount> FetchPaymentAccounts();
        bool CheckXeroAccountCode(string AccountCode);
        /// <summary>
        /// Batch adds accept any enumerable and return a List of the same model type.
        /// </summary>
        List<XeroPayment> AddPayments(IEnumerable<XeroPayment> payments);
        List<XeroItem> AddItems(IEnumerable<XeroItem> items);
        List<XeroInvoice> AddInvoices(IEnumerable<XeroInvoice> invoices);
        List<XeroContact> AddContact(IEnumerable<XeroContact> contacts);
        /// <summary>
        /// Single-record counterpart of AddInvoices.
        /// </summary>
        XeroInvoice AddInvoice(XeroInvoice Invoice);        
        List<XeroContact> FindContacts(string name);

        /// <summary>
        /// The DateFrom-only overloads have no upper bound, while the DateRange variants also take
        /// DateTo.
        /// </summary>
        List<XeroInvoice> FetchInvoicesFromDate(DateTime DateFrom);
        List<XeroInvoice> FetchInvoicesFromDateRange(DateTime DateFrom, DateTime DateTo);
        /// <summary>
        /// Bills share the XeroInvoice model rather than having a type of their own.
        /// </summary>
        XeroInvoice FetchBillById(Guid id);
        List<XeroPayment> FetchPaymentsFromDate(DateTime DateFrom);
        List<XeroInvoice> FetchAllInvoices();
        List<XeroContact> FetchAllContacts();
        List<XeroEmployee> FetchAllEmployees();
        List<XeroTaxRate> FetchAllTaxRates();
        List<XeroItem> FetchAllItems();
        RestProfile GetXeroConnectionProfile();
        bool GetXeroConnectionStatus(OrganisationUser organisationUser);
        /// <summary>
        /// The overload with no argument is not tied to any particular OrganisationUser.
        /// </summary>
        void Disconnect();
        void Disconnect(OrganisationUser organisationUser);
        string GetCompanyName(OrganisationUser organisationUser);
        DateTime GetLockDate(OrganisationUser organisationUser);




        string GetRequestTokenAuthorizeUrl(OrganisationUser organisationUser);
        bool RetrieveAndStoreAccessToken(string tokenKey, string verfier, string organisationShortCode, OrganisationUser organisationUser);
        void InitialiseUser(OrganisationUser organisationUser);
        /// <summary>
        /// Builds a RestProfile from the app's URLs, consumer key and secret, payroll flag, user
        /// name and organisation id; SaveRestProfile and GetRestProfile store and load such a
        /// profile per OrganisationUser.
        /// </summary>
        RestProfile InitialiseNewconnection(string CallBackUrl, string BaseApiUrl, string PublicAppConsumerKey, string PublicAppConsumerSecret, bool includePayroll, string username, long organisationId, string xeroReturnUrl);
        void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile);
        RestProfile GetRestProfile(OrganisationUser organisationUser);
        List<XeroEmployee> FindEmployees(string name);
        List<XeroAccount> FetchAllAccounts();
        List<XeroAccount> FetchRevenueAccounts();
        List<XeroAccount> FetchExpenseAccounts();
        List<XeroCreditNote> AddCredits(IEnumerable<XeroCreditNote> credits);
        List<XeroCreditNote> FetchCreditNotesFromDate(DateTime DateFrom);
        double GetTokenExpiryMinutes(OrganisationUser organisationUser);
        List<XeroTrackingCategory> FetchAllTrackingCategories();

        List<XeroInvoice> FetchExpenesFromDate(DateTime DateFrom);
        List<XeroInvoice> FetchExpensesFromDateRange(DateTime DateFrom, DateTime DateTo);
        List<XeroInvoice> FetchAllExpenses();

        /// <summary>
        /// Expenses and bills are written as XeroInvoice, just as invoices are.
        /// </summary>
        List<XeroInvoice> AddExpenses(IEnumerable<XeroInvoice> expenses);
        List<XeroInvoice> AddBills(IEnumerable<XeroInvoice> bills);


        // Xero Private API
        void InitialiseNewPrivateConnection(string baseApiUrl, string privateAppConsumerKey, string privateAppConsumerSecret, string username);
        XeroContact PrivateFindContactByName(string name);
        XeroContact PrivateAddContact(XeroContact contact);
        XeroInvoice PrivateFindInvoice(string invoiceNumber);
        XeroInvoice PrivateAddInvoice(XeroInvoice invoice);
        List<XeroAccount> PrivateFindAccounts();
        List<XeroTaxRate> PrivateFindTaxRates();
        List<XeroContact> PrivateFindAllContacts();

        /// <summary>
        /// Date-range lookup for the Private set, with the same signature as
        /// FetchInvoicesFromDateRange.
        /// </summary>
        List<XeroInvoice> PrivateFindInvoicesFromDateRange(DateTime DateFrom, DateTime DateTo);
        List<XeroCurrency> FetchAllCurrencies();

        List<XeroTrackingCategory> PrivateFindTrackingCategories();
    }
}
