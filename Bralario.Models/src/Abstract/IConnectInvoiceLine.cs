/*
 * Describes one invoice line: a settable line item and a DescriptionOnly flag. Here the flag is
 * settable, while on IConnectBillLine it is read-only.
 */
namespace Bralario.Models.Abstract
{
    public interface IConnectInvoiceLine<ConnectLineItem, ConnectErrorItem>
        where ConnectLineItem : IConnectLineItem<ConnectErrorItem>, new()
        where ConnectErrorItem : IConnectValidationError, new()
    {
        bool DescriptionOnly { get; set; }
        ConnectLineItem LineItem { get; set; }
    }
}
