/*
 * Exposes a read-only identifier and display name for a category on the connected side.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectCategory
    {
        string ConnectCategoryId { get; }
        string ConnectCategoryName { get; }
    }
}
