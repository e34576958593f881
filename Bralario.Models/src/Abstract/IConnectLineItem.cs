/*
 * Describes a line item by a settable Name, along with inherited validation errors.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectLineItem<ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem>
            where ConnectErrorItem : IConnectValidationError, new()
    {
        string Name { get; set; }
    }
}
