/*
 * Declares the operations shared by both accounting-connection service interfaces. These cover
 * numbering, term and tax-rule lookups for an organisation, reads and writes of ConnectSettings
 * and their history, audit and skipped records, a per-settings processing status and
 * contact-report flag, and a timer for measuring sync work. IMyobConnectService and
 * IXeroConnectService both extend it, so any class implementing either of them must also implement
 * every member here. Apart from AddOrUpdate, StartConnectTimer and StopConnectTimer, each member
 * takes an organisationId as its first parameter.
 */
using System;
using System.Collections.Generic;
using Bralario.Business.Practice.Concrete.Connect;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract.Connect
{
    public interface IBaseConnectService
    {
        List<ListItem> GetInvoiceNumbering(long organisationId);

        List<ListItemIdDescription> GetProjectNumbering(long organisationId);

        List<InvoiceTerm> GetAllSynergyTerms(long organisationId);
        List<TaxRule> GetAllSynergyTaxRules(long organisationId);

        IList<ConnectSettings> AllForOrganisation(long organisationId);
        List<ConnectSettings> GetByRemoteProviderId(long organisationId, int remoteProviderId);

        /// <summary>
        /// Paired with GetProcessingStatus, which takes the same organisation and settings id pair
        /// and returns ProcessingStatusData.
        /// </summary>
        void SetProcessingStatus(long organisationId, long connectSettingsId, bool isProcessing, string statusMessage);
        ProcessingStatusData GetProcessingStatus(long organisationId, long connectSettingsId);

        /// <summary>
        /// Paired with GetContactReportRunStatus, which takes the same id pair and returns the flag
        /// as a bool.
        /// </summary>
        void SetContactReportRun(long organisationId, long connectSettingsId, bool contactReportRun);
        bool GetContactReportRunStatus(long organisationId, long connectSettingsId);

        int GetConnectHistoryCountByRemoteProviderId(long organisationId, int remoteProviderId);
        List<ConnectHistory> GetByRemoteCompanyIdentifier(long organisationId, int remoteProviderId, string remoteCompanyIdentifier);
        ConnectSettings GetSettingsByRemoteCompanyIdentifier(long organisationId, int remoteProviderId, string remoteCompanyIdentifier);
        /// <summary>
        /// UpdateSettings takes the settings as a single string, while AddOrUpdate takes a whole
        /// ConnectSettings object and no separate organisation id.
        /// </summary>
        ConnectSettings UpdateSettings(long organisationId, long id, string settings);
        ConnectSettings AddOrUpdate(ConnectSettings connectSettings);
        SyncSettings GetSyncSettings(long organisationId, long id);

        List<ListItem> GetInvoiceAndCreditNumbering(long organisationId);

        List<ListItemIdDescription> GetInvoiceAndCreditNumbering2(long organisationId);

        bool HasSyncSettings(long organisationId, long id);

        List<ConnectSkippedRecord> GetSkppedRecordsByDate(long organisationId, long connectSettingId, DateTime exportDate);

        List<ConnectSkippedRecord> AddSkippedRecords(long organisationId, List<ConnectSkippedRecord> skippedRecords);

        /// <summary>
        /// Takes record ids as longs rather than the ConnectSkippedRecord objects that
        /// AddSkippedRecords accepts and returns.
        /// </summary>
        void RemovedSkippedRecords(long organisationId, List<long> includedRecords);

        List<ConnectSettingsAudit> GetAuditHistory(long organisationId, long connectSettingsId);

        List<ConnectHistory> GetRecentHistoryByConnectSettingsId(long organisationId, long connectSettingsId);

        /// <summary>
        /// StartConnectTimer takes only a description and StopConnectTimer takes nothing, so an
        /// implementation holds the running timer between the two calls. The organisation and
        /// settings ids are supplied only afterwards, to LogConnectTimerDuration, whose
        /// timerDuration is a decimal like the value StopConnectTimer returns.
        /// </summary>
        void StartConnectTimer(string description);

        /// <summary>
        /// Stop the current timer
        /// </summary>
        /// <returns>The duration in seconds</returns>
        decimal StopConnectTimer();

        void LogConnectTimerDuration(long organisationId, long connectSettingsId, decimal timerDuration, string traceInfo);
    }
}
