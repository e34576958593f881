/*
 * Declares the operations of a Qbo provider. It handles a per-user connection held as a
 * RestProfile, and it reads and writes accounting records such as contacts, items, terms, tax
 * codes, invoices, payments, credits, bills and accounts. The records use the StdConnect entity
 * types under the shorter Qbo aliases. Connection status, connection profile and disconnect each
 * have one overload with an OrganisationUser and one without. GetAuthorizationCodeUrl and
 * GetAccessTokenUsingCode both take a user, and the second returns a RestProfile.
 */
using Bralario.Models;
using System.Collections.Generic;
using System;
using Bralario.Data.QBO.Entities;
using Bralario.Data.QBO.Concrete;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboBill = Bralario.Data.QBO.Entities.StdConnectBill;
using QboClass = Bralario.Data.QBO.Entities.StdConnectClass;
using QboContact = Bralario.Data.QBO.Entities.StdConnectContact;
using QboCredit = Bralario.Data.QBO.Entities.StdConnectCredit;
using QboInvoice = Bralario.Data.QBO.Entities.StdConnectInvoice;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboPaymentMethod = Bralario.Data.QBO.Entities.StdConnectPaymentMethod;
using QboSupplier = Bralario.Data.QBO.Entities.StdConnectSupplier;
using QboTaxCode = Bralario.Data.QBO.Entities.StdConnectTaxCode;
using QboTaxRate = Bralario.Data.QBO.Entities.StdConnectTaxRate;
using QboTerm = Bralario.Data.QBO.Entities.StdConnectTerm;

namespace Bralario.Data.QBO.Abstract
{
    public interface IQboProvider
    {
        void InitialiseUser(OrganisationUser organisationUser);
        /// <summary>
        /// Saving, reading and deleting a RestProfile all take the same OrganisationUser.
        /// </summary>
        void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile);
        RestProfile GetRestProfile(OrganisationUser organisationUser);
        void DeleteRestProfile(OrganisationUser organisationUser);
        /// <summary>
        /// The overload without an OrganisationUser names no user, so the implementation decides
        /// which user it checks. The same holds for GetQboConnectionProfile and Disconnect.
        /// </summary>
        bool GetQboConnectionStatus();
        bool GetQboConnectionStatus(OrganisationUser organisationUser);
        RestProfile GetQboConnectionProfile();
        RestProfile GetQboConnectionProfile(OrganisationUser organisationUser);
        void Disconnect();
        void Disconnect(OrganisationUser organisationUser);

        // Fetch
        List<QboContact> FetchAllCustomers();
        List<QboContact> FetchAllSuppliers();
        List<QboItem> FetchAllItems();
        List<QboTerm> FetchAllTerms();
        List<QboTaxRate> FetchAllTaxRates();
        List<QboTaxCode> FetchAllTaxCodes();
        List<QboPaymentMethod> FetchAllPaymentMethods();
        List<QboContact> FindContactsByDisplayName(string search);
        /// <summary>
        /// cusPaymentJournalId defaults to an empty string, so callers can leave it out.
        /// AddPayments and FetchPaymentsFromDate use the same default.
        /// </summary>
        QboPayment AddPayment(QboPayment Invoice, string cusPaymentJournalId = "");
        List<QboPayment> AddPayments(List<QboPayment> PaymentsToAdd, string cusPaymentJournalId = "");
        QboContact AddCustomer(QboContact customer);
        List<QboContact> AddCustomers(List<QboContact> CustomersToAdd);
        QboItem AddLineItems(QboItem item);
        /// <summary>
        /// Overload of AddLineItems that takes a list and returns a list, unlike the single-item form.
        /// </summary>
        List<QboItem> AddLineItems(List<QboItem> ItemsToAdd);
        void DeleteContact(QboContact customer);
        /// <summary>
        /// This overload takes a list of contacts where the one above takes a single contact, and
        /// neither returns a value.
        /// </summary>
        void DeleteContact(List<QboContact> ContactsToDelete);
        QboItem UpdateItem(QboItem QboItem);
        QboItem UpdateItem(List<QboItem> ItemsToUpdate);
        QboInvoice AddInvoice(QboInvoice Invoice);
        List<QboInvoice> AddInvoice(List<QboInvoice> ItemsToAdd);
        /// <summary>
        /// Takes only a start date, while FetchInvoicesFromDateRange below also takes an end date.
        /// </summary>
        List<QboInvoice> FetchInvoicesFromDate(DateTime DateFrom);
        /// <summary>
        /// Credits come from the caller, for example from FetchCreditsFromDate, so fetch them
        /// before this call; without them (null) no payment is matched to a credit.
        /// </summary>
        List<QboPayment> FetchPaymentsFromDate(DateTime DateFrom, List<QboCredit> credits = null, string cusPaymentJournalId = "");
        List<QboAccount> FetchAllAccounts();
        List<QboAccount> FetchAllPaymentAccounts();
        List<QboAccount> FetchAllRevenueAccounts();
        List<QboAccount> FetchAllExpenseAccounts();
        List<QboClass> FetchAllCategories();
        List<QboCredit> FetchCreditsFromDate(DateTime dateFrom);
        List<QboInvoice> FetchInvoicesFromDateRange(DateTime dateFrom, DateTime dateTo);
        List<QboCredit> AddCredits(List<QboCredit> ItemsToAdd);
        List<QboBill> FetchBillsFromDate(DateTime DateFrom);
        /// <summary>
        /// Adds suppliers as a batch, taking and returning a list like AddBill.
        /// </summary>
        List<QboSupplier> AddSupplier(List<QboSupplier> suppliers);
        List<QboBill> AddBill(List<QboBill> bills);
        string GetAuthorizationCodeUrl(OrganisationUser organisationUser);
        /// <summary>
        /// Takes the code and realmId together with the user. It returns a RestProfile, the type
        /// that SaveRestProfile accepts, so the result can be stored for that user.
        /// </summary>
        RestProfile GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId);
    }
}
