/*
 * Declares the service that moves data between Synergy and a connected system. It is generic over
 * an export-data container and every record type that container holds. The constraints tie each
 * type to the same line-item and error types, so one implementation works with a single consistent
 * set. It has members for merging sync data into export data, for processing and previewing that
 * data, and for resolving sync settings. It also supplies the option lists a settings screen can
 * show and the Synergy lookup lists for an organisation.
 */
using System.Collections.Generic;
using Bralario.Infrastructure.Models;
using Bralario.Models.Abstract.Connect;
using Bralario.Models.Connect;

namespace Bralario.Models.Abstract
{
    /// <summary>
    /// ExportData must be a class with a parameterless constructor, so implementations can create a
    /// fresh, empty container with new ExportData().
    /// </summary>
    public interface IConnectCoreService<ExportData, ConnectInvoice, ConnectCredit, ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectPayment, ConnectPaymentLine, ConnectErrorItem, ConnectSupplier, ConnectBill, ConnectBillLine>
        where ExportData : class, IConnectExportData<ConnectInvoice, ConnectCredit, ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectPayment, ConnectPaymentLine, ConnectErrorItem, ConnectSupplier, ConnectBill, ConnectBillLine>, new()
        where ConnectInvoice : IConnectInvoice<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem>
        where ConnectCredit : IConnectCredit<ConnectContact, ConnectInvoiceLine, ConnectLineItem, ConnectErrorItem>
        where ConnectContact : IConnectContact<ConnectErrorItem>
        where ConnectInvoiceLine : IConnectInvoiceLine<ConnectLineItem, ConnectErrorItem>
        where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
        where ConnectPayment : IConnectPayment<ConnectPaymentLine, ConnectErrorItem>
        where ConnectPaymentLine : IConnectPaymentLine
        where ConnectErrorItem : IConnectValidationError, new()
        where ConnectSupplier : IConnectSupplier<ConnectErrorItem>
        where ConnectBill : IConnectBill<ConnectBillLine, ConnectLineItem, ConnectSupplier, ConnectErrorItem>
        where ConnectBillLine : IConnectBillLine<ConnectLineItem, ConnectErrorItem>
    {
        /// <summary>
        /// Takes an existing container and returns an ExportData. The caller passes in the
        /// container to fill, and the user whose context applies.
        /// </summary>
        ExportData ApplySyncDataToExportData(ConnectSyncData syncData, ExportData exportData
            , OrganisationUser organisationUser);
        /// <summary>
        /// Process and preview take the same four arguments. connectType is a plain int, so which
        /// values are accepted is decided by each implementation.
        /// </summary>
        void ProcessDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId, int connectType);
        void PreviewDataAsync(ConnectSyncData syncData, long organisationId, long connectSettingsId, int connectType);
        /// <summary>
        /// Both members take the current settings and return a SyncSettings. Only CheckSyncSettings
        /// also needs a connectSettingsId, so only it can depend on a stored connection.
        /// </summary>
        SyncSettings GetDefaultSyncSettings(long organisationId, SyncSettings currentSettings);
        SyncSettings CheckSyncSettings(long organisationId, long connectSettingsId, SyncSettings currentSettings);
        /// <summary>
        /// These option lists take no arguments, so through this signature they cannot differ
        /// between organisations or connections.
        /// </summary>
        List<ConnectSettingsOption> GetSourceForInvoices();
        List<ConnectSettingsOption> GetInvoiceSourceForInvoices();
        List<ConnectSettingsOption> GetAccountSourceForConnectInvoices();
        List<ConnectSettingsOption> GetReferenceSourceForInvoices();
        List<ConnectSettingsOption> GetTrackingOptionForInvoices();

        /// <summary>
        /// These are the option sources for bills and expenses, matching the invoice option sources
        /// above.
        /// </summary>
        List<ConnectSettingsOption> GetAccountSourceForBills();
        List<ConnectSettingsOption> GetLineDescriptionSourceForBills();
        List<ConnectSettingsOption> GetJobItemSourceForBills();
        List<ConnectSettingsOption> GetJobItemSourceForExpenses();
        List<ConnectSettingsOption> GetAccountSourceForExpenses();
        List<ConnectSettingsOption> GetLineDescriptionSourceForExpenses();

        /// <summary>
        /// The lookup lists are scoped per organisation. Staff, disciplines and cost centres come
        /// back as ListItem, while payment types come back as PaymentType.
        /// </summary>
        List<ListItem> GetAllStaff(long organisationId);
        List<ListItem> GetAllDisciplines(long organisationId);
        List<ListItem> GetAllCostCentres(long organisationId);
        List<PaymentType> GetAllSynergyPaymentTypes(long OrganisationId);
        /// <summary>
        /// Takes both the user and a separate OrganisationId, and returns a string rather than a
        /// success flag.
        /// </summary>
        string RemoveCacheForExportData(OrganisationUser organisationUser, long OrganisationId);
    }
}
