/*
 * Declares the Qbo connection service on top of IBaseConnectService: per-user connection profiles
 * and status, session-based reads of items, terms, tax codes, accounts and classes, syncing and
 * exporting under an organisation's connect settings, contact import, and option lists for mapping
 * settings. The Qbo-prefixed types here are aliases for the StdConnect entity types in
 * Bralario.Data.QBO.Entities.
 */
using Bralario.Business.Practice.Abstract.Connect;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Connect;
using System;
using System.Collections.Generic;
using QboAccount = Bralario.Data.QBO.Entities.StdConnectAccount;
using QboClass = Bralario.Data.QBO.Entities.StdConnectClass;
using QboItem = Bralario.Data.QBO.Entities.StdConnectItem;
using QboPayment = Bralario.Data.QBO.Entities.StdConnectPayment;
using QboPaymentMethod = Bralario.Data.QBO.Entities.StdConnectPaymentMethod;
using QboTaxCode = Bralario.Data.QBO.Entities.StdConnectTaxCode;
using QboTaxRate = Bralario.Data.QBO.Entities.StdConnectTaxRate;
using QboTerm = Bralario.Data.QBO.Entities.StdConnectTerm;

namespace Bralario.Business.Practice.Abstract
{
	public interface IQboConnectService : IBaseConnectService
	{
		List<ConnectSettingsOption> GetInvoiceSourceForQboInvoices();

		/// <summary>
		/// ProcessDataAsync, SyncData and GetQboExportData all take the sync data with an
		/// organisation id and a connect settings id; SyncData returns a bool, GetQboExportData
		/// returns export data, and both also take the organisation user.
		/// </summary>
		void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId);

		bool SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId);

		QboExportData GetQboExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData);

		void InitialiseUser(OrganisationUser organisationUser);

		/// <summary>
		/// The rest profile is saved, read and deleted per organisation user; the parameterless
		/// status and profile overloads below take no user.
		/// </summary>
		void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile);

		RestProfile GetRestProfile(OrganisationUser organisationUser);

		void DeleteRestProfile(OrganisationUser organisationUser);

		bool GetQboConnectionStatus();
		bool GetQboConnectionStatus(OrganisationUser organisationUser);

		RestProfile GetQboConnectionProfile();

		RestProfile GetQboConnectionProfile(OrganisationUser organisationUser);

		/// <summary>
		/// One Disconnect overload is keyed by session id and the other by organisation user, the
		/// two scopes used by the reads in this interface.
		/// </summary>
		void Disconnect(string SessionId);
		void Disconnect(OrganisationUser organisationUser);

		/// <summary>
		/// Items, terms, tax rates, tax codes and accounts are read with a session id.
		/// </summary>
		List<QboItem> GetAllQboItems(string SessionId);

		List<QboTerm> GetAllQboTerms(string SessionId);

		List<QboTaxRate> GetAllQboTaxRates(string SessionId);

		List<QboTaxCode> GetAllQboTaxCodes(string SessionId);

		List<QboAccount> GetAllQboAccounts(string SessionId);

		List<QboAccount> GetAllQboPaymentAccounts(string SessionId);

		List<QboAccount> GetAllQboRevenueAccounts(string SessionId);

		List<QboAccount> GetAllQboExpenseAccounts(string SessionId);


		List<ConnectSettingsOption> GetSourceForQboInvoices();

		void RefreshQboData(string SessionId);

		QboExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId);

		/// <summary>
		/// existingjobId is passed as a string and the result is a string, unlike the typed results
		/// of the other import members.
		/// </summary>
		string GetQboContactsForImport(long organisationId, long loggedInUserId, string existingjobId, long connectSettingsId);
		
		List<ContactForImport> FindContactsToImport(long organisationId, string search);
		void Import(long organisationId, String name, string search);
		/// <summary>
		/// ImportAll returns an int, while Import for a single name returns nothing.
		/// </summary>
		int ImportAll(long organisationId, string search);

		List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId);

		/// <summary>
		/// Both sync settings members take the current settings and return a SyncSettings value;
		/// CheckSyncSettings also takes a connect settings id.
		/// </summary>
		SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings);
		List<ConnectSettingsOption> GetAccountSourceForQboInvoices();
		List<ConnectSettingsOption> GetReferenceSourceForQboInvoices();

		/// <summary>
		/// Classes are read with a session id like the members above, while FetchPaymentsFromDate
		/// and GetAllQboPaymentMethods take none.
		/// </summary>
		List<QboClass> GetAllQboClasses(string sessionId);
		List<ConnectSettingsOption> GetQboClassSourceForQboInvoices();

		List<ListItem> GetAllStaff(long organisationId);

		List<ListItem> GetAllDisciplines(long organisationId);

		List<ListItem> GetAllCostCentres(long organisationId);

		List<QboPayment> FetchPaymentsFromDate(DateTime dateFrom);

		List<QboPaymentMethod> GetAllQboPaymentMethods();

		List<ConnectSettingsOption> GetAccountSourceForQboBills();
		List<ConnectSettingsOption> GetLineDescriptionSourceForQboBills();
		List<ConnectSettingsOption> GetJobItemSourceForQboBills();
		List<ConnectSettingsOption> GetJobItemSourceForQboExpenses();
		List<ConnectSettingsOption> GetAccountSourceForQboExpenses();
		List<ConnectSettingsOption> GetLineDescriptionSourceForQboExpenses();
		SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings);

        /// <summary>
        /// GetAuthorizationCodeUrl returns a URL string for an organisation user;
        /// GetAccessTokenUsingCode takes a code and realm id for that user and returns nothing.
        /// </summary>
        string GetAuthorizationCodeUrl(OrganisationUser organisationUser);
        void GetAccessTokenUsingCode(OrganisationUser organisationUser, string code, string realmId);
    }
}
