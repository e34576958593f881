/*
 * Extends IBaseConnectService with the members for a second accounting provider. It runs in
 * parallel with IMyobConnectService but uses its own types: a RestProfile per OrganisationUser in
 * place of a session profile, staff import alongside contact import, export data for preview,
 * tracking categories and bill payments. SyncData here returns a list of ConnectError rather than
 * a bool, and ApplySyncDataToXeroExportData also takes the OrganisationUser. Several members share
 * names and signatures with IMyobConnectService but are declared separately, so a change to one
 * interface does not carry over to the other.
 */
using System;
using System.Collections.Generic;
using Bralario.Data.Xero_Net.Concrete;
using Bralario.Data.Xero_Net.Models;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Models;
using Bralario.Models.Connect;
using Bralario.Infrastructure.Models;

namespace Bralario.Business.Practice.Abstract.Connect
{
    public interface IXeroConnectService : IBaseConnectService
    {
        List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId);
        List<XeroAccount> GetAllXeroPaymentAccounts(string SessionId);
        List<XeroTaxRate> GetAllXeroTaxRates(string SessionId);
        List<XeroItem> GetAllXeroItems(string SessionId);

        /// <summary>
        /// Reports the connection state as a bool, where the other provider's interface returns a
        /// MyobConnectionStatus.
        /// </summary>
        bool GetXeroConnectionStatus(OrganisationUser organisationUser);

        /// <summary>
        /// Overloaded by sessionId string or by OrganisationUser.
        /// </summary>
        void Disconnect(string sessionId);
        void Disconnect(OrganisationUser organisationUser);

        void RefreshXeroData(string SessionId);

        List<ContactForImport> FindContactsToImport(long organisationId, string search);
        /// <summary>
        /// Takes a name and search string but no card identifier, unlike the Import member of
        /// IMyobConnectService.
        /// </summary>
        void Import(long organisationId, string name, string search);
        long ImportAll(long organisationId, string search);

        List<StaffForImport> FindStaffToImport(long organisationId, string search);
        /// <summary>
        /// Identifies one staff member by firstname and lastname. ImportAllStaff returns a long, as
        /// ImportAll does for contacts.
        /// </summary>
        void ImportStaff(long organisationId, string firstname, string lastname, string search);
        long ImportAllStaff(long organisationId, string search);

        /// <summary>
        /// Takes an OrganisationUser where the matching member of IMyobConnectService takes
        /// organisation and logged-in user ids.
        /// </summary>
        string GetXeroContactsForImport(OrganisationUser organisationUser, string existingjobId, long connectSettingsId);

        /// <summary>
        /// Takes no arguments, whereas GetRestProfile returns a RestProfile for a given
        /// OrganisationUser.
        /// </summary>
        RestProfile GetXeroConnectionProfile();

        XeroExportData GetConnectHistoryDetail(long OrganisationId, long connectHistoryId);

        List<ConnectSettingsOption> GetInvoiceSourceForXeroInvoices();
        List<ConnectSettingsOption> GetSourceForXeroInvoices();
        
        List<XeroAccount> GetAllXeroRevenueAccounts(string SessionId);
        
        List<XeroAccount> GetAllXeroExpenseAccounts(string SessionId);

        /// <summary>
        /// GetXeroExportDataForPreview and GetXeroExportData have identical parameter lists and
        /// return type. Callers choose between them by name alone.
        /// </summary>
        XeroExportData GetXeroExportDataForPreview(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData);
        XeroExportData GetXeroExportData(long OrganisationId, long ConnectSettingId, OrganisationUser organisationUser, ConnectSyncData syncData);
        XeroExportData ApplySyncDataToXeroExportData(ConnectSyncData syncData, XeroExportData oRetVal, OrganisationUser organisationUser);
        void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId);
        List<ConnectError> SyncData(ConnectSyncData syncData, OrganisationUser organisationUser, long OrganisationId, long ConnectSettingId);
        ContactReportData RunContactReport(OrganisationUser organisationUser, long connectSettingsId);
        /// <summary>
        /// Takes only a start date, with no organisation, session or user argument.
        /// </summary>
        List<XeroPayment> FetchPaymentsFromDate(DateTime DateFrom);

        void SetXeroOrganisationUser(OrganisationUser organisationUser);

        /// <summary>
        /// Takes eight positional parameters, five of them strings, with CallBackUrl, BaseApiUrl,
        /// PublicAppConsumerKey and PublicAppConsumerSecret adjacent. The compiler will not catch
        /// two of these being swapped at a call site.
        /// </summary>
        RestProfile InitialiseNewconnection(string CallBackUrl, string BaseApiUrl, string PublicAppConsumerKey, string PublicAppConsumerSecret, bool includePayroll, string username, long organisationId, string xeroReturnUrl);

        /// <summary>
        /// Paired with GetRestProfile, both keyed by the OrganisationUser.
        /// </summary>
        void SaveRestProfile(OrganisationUser organisationUser, RestProfile restProfile);

        RestProfile GetRestProfile(OrganisationUser organisationUser);

        string GetRequestTokenAuthorizeUrl(OrganisationUser organisationUser);

        /// <summary>
        /// Returns the expiry as a double number of minutes.
        /// </summary>
        double GetTokenExpiryMinutes(OrganisationUser organisationUser);

        string GetXeroCompanyName(OrganisationUser organisationUser);

        string GetXeroRemoteIdentifier(OrganisationUser organisationUser);


        SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings);

        List<ConnectSettingsOption> GetAccountSourceForXeroInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForXeroInvoices();

        List<XeroTrackingCategory> GetAllXeroTrackingCategories(string sessionId);
        List<ConnectSettingsOption> GetTrackingCategorySourceForXeroInvoices();
        List<ConnectSettingsOption> GetAccountSourceForXeroBills();
        List<ConnectSettingsOption> GetLineDescriptionSourceForXeroBills();
        List<ConnectSettingsOption> GetInventoryItemSourceForXeroBills();
        List<ConnectSettingsOption> GetInventoryItemSourceForXeroExpenses();
        List<ConnectSettingsOption> GetAccountSourceForXeroExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForXeroExpenses();

        List<ListItem> GetAllStaff(long organisationId);

        List<ListItem> GetAllDisciplines(long organisationId);

        List<ListItem> GetAllCostCentres(long organisationId);

        /// <summary>
        /// recordType is a plain int rather than an enum, so the valid values are not visible from
        /// this signature.
        /// </summary>
        ConnectSynchronisedRecord GetSynchronisedRecordByRecordId(long organisationId, long connectSettingsId, long id, int recordType);

        /// <summary>
        /// Looks up by a Guid invoice id together with the bill's long id, number and contact name.
        /// It takes no organisation or user argument.
        /// </summary>
        XeroBillPayment GetXeroBillPaymentsByInvoiceId(Guid invoiceId, long billId, string billNumber, string contactName);
        
        SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings);

        string RemoveCacheForExportData(OrganisationUser organisationUser, long OrganisationId);
    }
}
