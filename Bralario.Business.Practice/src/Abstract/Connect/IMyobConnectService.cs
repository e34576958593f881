/*
 * Extends IBaseConnectService with the members for one accounting provider. These cover a per-user
 * session profile and its tokens, building and applying export data, syncing and background
 * processing, contact import, login and company-file selection, and the option lists and remote
 * lookups used to set up sync settings. Session and connection members are keyed by an
 * OrganisationUser or a SessionId string, while history, import and settings members are keyed by
 * organisation and connect-settings ids. ApplySyncDataToMyobExportData takes a ConnectSyncData and
 * a MyobExportData and returns a MyobExportData, the same type GetMyobExportData returns.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Bralario.Models.Connect;

namespace Bralario.Business.Practice.Abstract.Connect
{
    public interface IMyobConnectService : IBaseConnectService
    {
        void InitialiseUser(OrganisationUser organisationUser);
        /// <summary>
        /// SaveSessionProfile stores a MyobSessionProfile against an OrganisationUser.
        /// RestoreSessionProfile and GetSessionProfile both return that type for a user, and the
        /// two delete members take only the user.
        /// </summary>
        void SaveSessionProfile(OrganisationUser organisationUser, MyobSessionProfile myobSessionData);

        MyobSessionProfile RestoreSessionProfile(OrganisationUser organisationUser);
        MyobSessionProfile GetSessionProfile(OrganisationUser organisationUser);
        void DeleteSessionProfile(OrganisationUser organisationUser);
        void DeleteSessionProfileIfInvalid(OrganisationUser organisationUser);
        void RefreshTokensIfExpired(OrganisationUser organisationUser);

        /// <summary>
        /// Parameter names here start with capitals (OrganisationId, ConnectSettingId). Callers
        /// using named arguments against this interface must match that spelling exactly.
        /// </summary>
        MyobExportData GetMyobExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData);
        MyobExportData ApplySyncDataToMyobExportData(ConnectSyncData syncData, MyobExportData oRetVal);

        /// <summary>
        /// ProcessDataAsync returns void rather than a Task, so callers get no handle to await or
        /// to observe its completion. SyncData reports a bool instead.
        /// </summary>
        void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId);
        bool SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId);

        ContactReportData RunContactReport(OrganisationUser organisationUser, long connectSettingsId);

        /// <summary>
        /// The remote lookups take a SessionId string rather than an OrganisationUser, unlike the
        /// session-profile members above.
        /// </summary>
        List<MyobTaxCode> GetAllMyobTaxCodes(string SessionId);
        List<MyobAccount> GetAllMyobAccounts(string SessionId);
        List<MyobJob> GetAllMyobJobs(string SessionId);
        List<ConnectSettingsOption> GetInvoiceSourceForMyobInvoices();
        List<ConnectSettingsOption> GetSourceForMyobInvoices();
        void RefreshMyobData(string SessionId);
        MyobExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId);

        /// <summary>
        /// Receives the System.Web HttpSessionStateBase directly, so callers of this member are
        /// tied to that session type.
        /// </summary>
        void SetEnvironment(HttpSessionStateBase session, string Slug);

        /// <summary>
        /// Has a parameterless overload and one taking an OrganisationUser, as GetCompanyFiles
        /// does. The parameterless forms take no user, so they work from context the implementation
        /// already holds.
        /// </summary>
        MyobConnectionStatus GetConnectionStatus();
        MyobConnectionStatus GetConnectionStatus(OrganisationUser organisationUser);

        /// <summary>
        /// Returns a string, whereas FindContactsToImport returns ContactForImport objects. Import
        /// handles one contact by name and cardid, and ImportAll returns a long.
        /// </summary>
        string GetMyobContactsForImport(long organisationId, long loggedInUserId, string existingjobId, long connectSettingsId);
        List<ContactForImport> FindContactsToImport(long organisationId, string search);
        void Import(long organisationId, string name, string cardid, string search);
        long ImportAll(long organisationId, string search);

        /// <summary>
        /// Takes an id, username and password along with the user, and reports the outcome as a
        /// bool.
        /// </summary>
        bool Login(OrganisationUser organisationUser, string id, string username, string password);

        void LogoutMyobOnline(OrganisationUser organisationUser);

        List<MyobCompanyFile> GetCompanyFiles();
        List<MyobCompanyFile> GetCompanyFiles(OrganisationUser organisationUser);

        string GetConnectionUrl();

        /// <summary>
        /// Overloaded by sessionId string or by OrganisationUser, matching the two ways other
        /// members identify a session.
        /// </summary>
        void ClearMyobAuthorizationCode(string sessionId);
        void ClearMyobAuthorizationCode(OrganisationUser organisationUser);

        /// <summary>
        /// Takes only a start date, with no organisation, session or user argument.
        /// </summary>
        List<MyobPayment> GetPaymentsFromDate(DateTime fromDate);
        List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId);
        List<MyobAccount> GetAllMyobRevenueAccounts(string SessionId);
        List<MyobAccount> GetAllMyobPaymentAccounts(string SessionId);
        List<MyobCategory> GetAllMyobCategories(string SessionId);
        /// <summary>
        /// GetDefaultSyncSettings and CheckSyncSettings both take the current SyncSettings and
        /// return a SyncSettings. CheckSyncSettings also takes a connectSettingsId.
        /// </summary>
        SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings);

        /// <summary>
        /// These option-list members take no arguments and each return a list of
        /// ConnectSettingsOption.
        /// </summary>
        List<ConnectSettingsOption> GetAccountSourceForMyobInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForMyobInvoices();
        List<ConnectSettingsOption> GetInvoiceTextOptionsForMyobInvoices();

        List<MyobAccount> GetAllMyobExpenseAccounts(string SessionId);

        List<ConnectSettingsOption> GetAccountSourceForMyobBills();
        List<ConnectSettingsOption> GetLineDescriptionSourceForMyobBills();
        List<ConnectSettingsOption> GetJobItemSourceForMyobBills();
        List<ConnectSettingsOption> GetJobItemSourceForMyobExpenses();
        List<ConnectSettingsOption> GetAccountSourceForMyobExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForMyobExpenses();
        List<ConnectSettingsOption> GetTrackingCategorySourceForMyobInvoices();

        List<ListItem> GetAllDisciplines(long organisationId);

        List<ListItem> GetAllCostCentres(long organisationId);

        List<ListItem> GetAllOffices(long organisationId);

        SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings);

        string RemoveCacheForExportData(OrganisationUser organisationUser, long OrganisationId);
    }
}
