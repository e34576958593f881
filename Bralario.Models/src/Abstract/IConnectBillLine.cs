/*
 * Describes one bill line: a settable line item that uses the bill's item and error types, and a
 * read-only DescriptionOnly flag.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectBillLine<ConnectLineItem, ConnectErrorItem>
            where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
            where ConnectErrorItem : IConnectValidationError, new()
    {
        ConnectLineItem LineItem { get; set; }
        bool DescriptionOnly { get; }
    }
}
