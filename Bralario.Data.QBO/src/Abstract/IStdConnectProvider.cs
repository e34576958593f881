/*
 * Declares one connection provider's contract. It closes the generic IConnectProvider over fifteen
 * concrete entity types. It adds members for stored REST profiles, connection status,
 * authorization, reference-data lookups, and creation of payments, items, invoices and suppliers.
 * It defines no behaviour; callers reach implementations only through these signatures.
 */
using Bralario.Models;
using Bralario.Models.Abstract;
using Bralario.Data.QBO.Configuration;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using System;
using System.Collections.Generic;
using Bralario.Data.QBO.Entities.Wiise;

namespace Bralario.Data.QBO.Abstract
{
    /// <summary>
    /// The fifteen type arguments bind by position to the parameters of IConnectProvider, so
    /// reordering them changes which entity fills each role.
    /// </summary>
    public interface IStdConnectProvider : IConnectProvider<StdConnectInvoice,
                                                            StdConnectCredit,
                                                            StdConnectInvoiceLineItem,
                                                            StdConnectItem,
                                                            StdConnectContact,
                                                            StdConnectPayment,
                                                            StdConnectTaxCode,
                                                            QboPaymentLineItem,
                                                            QboValidationError,
                                                            StdConnectAccount,
                                                            StdConnectClass,
                                                            StdConnectBill,
                                                            QboBillLine,
                                                            StdConnectSupplier,
                                                            CustomerPaymentJournal>
    {
       
        /// <summary>
        /// Saving, reading and deleting a RestProfile are each keyed by an OrganisationUser
        /// argument.
        /// </summary>
        void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile);
        RestProfile GetRestProfile(OrganisationUser organisationUser);
        void DeleteRestProfile(OrganisationUser organisationUser);
        bool ResetConnection();
        void ConnectAndCreateRestProfile(OrganisationUser organisationUser, string remoteCompanyName, Guid ConnectionGuid);

        /// <summary>
        /// Each overload pair differs only in taking an OrganisationUser; the parameterless form
        /// leaves the choice of user to the implementation.
        /// </summary>
        bool GetQboConnectionStatus();
        bool GetQboConnectionStatus(OrganisationUser organisationUser);

        RestProfile GetQboConnectionProfile();
        RestProfile GetQboConnectionProfile(OrganisationUser organisationUser);

        void Disconnect();
        void Disconnect(OrganisationUser organisationUser);
        List<StdConnectTerm> FetchAllTerms();
        List<StdConnectTaxRate> FetchAllTaxRates();
        List<StdConnectPaymentMethod> FetchAllPaymentMethods();
        List<StdConnectContact> FindContactsByDisplayName(string search);
        /// <summary>
        /// cusPaymentJournalId has a default, so callers may omit it; the parameter named Invoice
        /// carries a StdConnectPayment.
        /// </summary>
        StdConnectPayment AddPayment(StdConnectPayment Invoice,string cusPaymentJournalId="");
        StdConnectItem AddLineItems(StdConnectItem item);
        StdConnectInvoice AddInvoice(StdConnectInvoice Invoice);
        List<StdConnectAccount> FetchAllAccounts();
        List<StdConnectAccount> FetchAllRevenueAccounts();
        /// <summary>
        /// Suppliers go in and come back as a list, so several can be added in one call.
        /// </summary>
        List<StdConnectSupplier> AddSupplier(List<StdConnectSupplier> suppliers);
        /// <summary>
        /// Returns a URL string for the given user.
        /// </summary>
        string GetAuthorizationCodeUrl(OrganisationUser organisationUser);
        
        /// <summary>
        /// Takes the user, a code and a realmId, and returns a RestProfile.
        /// </summary>
        RestProfile GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId);
        string GetDisplayName();
        StdConnectCapabilities GetConnectCapabilities();
        List<CustomerPaymentJournal> FetchAllCustomerPaymentJournals();

        OrganisationUser GetUser();

    }
}
