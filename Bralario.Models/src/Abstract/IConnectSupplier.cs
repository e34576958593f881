/*
 * Describes a supplier on the connected side. It has settable Synergy contact, unique id, name,
 * expense and bill fields, a read-only ConnectContactId, and inherited validation errors.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectSupplier<ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
            where ConnectErrorItem : IConnectValidationError, new()
    {
        long SynergyContactId { get; set; }
        string SynergyUniqueId { get; set; }
        string SynergyContactName { get; set; }
        /// <summary>
        /// Holds both an expense id and a bill id, so one supplier object can be tied to either
        /// kind of record.
        /// </summary>
        long SynergyExpenseId { get; set; }
        long SynergyBillId { get; set; }
        string ConnectContactId { get; }
    }
}
