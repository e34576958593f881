/*
 * Exposes a read-only identifier and display name for an account on the connected side.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectAccount
    {
        string ConnectAccountId { get; }
        string ConnectAccountName { get; }
    }
}
