/*
 * Defines the container for one sync run. It holds separate lists of invoices, credits, contacts,
 * line items, payments, suppliers, bills and expenses, with the date of the export. Its type
 * parameters repeat the constraints of IConnectCoreService, so a container and the service that
 * fills it share one set of record types. GetRecordsTransferred reports a total for the run as a
 * long.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IConnectExportData<ConnectInvoice, ConnectCredit, ConnectContact, ConnectInvoiceLine, ConnectLineItem, 
        ConnectPayment, ConnectPaymentLine, ConnectErrorItem, ConnectSupplier, ConnectBill, ConnectBillLine>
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
        /// Each list has a setter, so it can be replaced whole as well as appended to.
        /// </summary>
        List<ConnectInvoice> ExportInvoices { get; set; }
        List<ConnectCredit> ExportCredits { get; set; }
        List<ConnectContact> ExportContacts { get; set; }
        List<ConnectLineItem> ExportLineItems { get; set; }
        List<ConnectPayment> ExportPayments { get; set; }
        /// <summary>
        /// This is the only list for the inbound direction. It uses the same ConnectPayment type as
        /// ExportPayments, so one payment type serves both directions.
        /// </summary>
        List<ConnectPayment> ImportPayments { get; set; }
        List<ConnectSupplier> ExportSuppliers { get; set; }
        List<ConnectBill> ExportBills { get; set; }
        /// <summary>
        /// Expenses reuse the ConnectBill type. The bills and expenses lists are told apart only by
        /// which property holds them.
        /// </summary>
        List<ConnectBill> ExportExpenses { get; set; }
        DateTime ExportDate { get; set; }
        /// <summary>
        /// Returns a long count. How the lists add up to this total is left to the implementation.
        /// </summary>
        long GetRecordsTransferred();
    }
}
