/*
 * Describes a contact on the connected side. It has settable Synergy invoice, contact and unique
 * identifiers, a read-only ConnectContactId, and inherited validation errors.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectContact<ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
            where ConnectErrorItem : IConnectValidationError, new()
    {
        long SynergyInvoiceId { get; set; }
        long SynergyContactId { get; set; }
        string SynergyUniqueId { get; set; }
        string ConnectContactId { get; }
    }
}
