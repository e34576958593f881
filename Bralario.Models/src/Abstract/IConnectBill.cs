/*
 * Describes a bill on the connected side. It has its own read-only identifier, two settable
 * Synergy identifiers, a supplier and a list of lines. Validation errors come from
 * IConnectValidationErrors.
 */
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IConnectBill<ConnectBillLine, ConnectLineItem, ConnectSupplier, ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
            where ConnectBillLine : IConnectBillLine<ConnectLineItem, ConnectErrorItem>
            where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
            where ConnectSupplier : IConnectSupplier<ConnectErrorItem>
            where ConnectErrorItem : IConnectValidationError, new()
    {
        string ConnectBillId { get; }
        /// <summary>
        /// Has a setter, unlike ConnectBillId, so callers can assign the Synergy bill and expense
        /// identifiers after the bill is built.
        /// </summary>
        long SynergyBillId { get; set; }
        long SynergyExpenseId { get; set; }
        ConnectSupplier Supplier { get; set; }
        List<ConnectBillLine> BillLines { get; set; }
    }
}
