/*
 * Exposes a read-only identifier and display name for a tax code on the connected side.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectTaxCode
    {
        string ConnectTaxCodeId { get; }
        string ConnectCodeName { get; }
    }
}
