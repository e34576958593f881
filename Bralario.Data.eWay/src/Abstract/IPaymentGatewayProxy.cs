/*
 * Declares the gateway contract: fetch or update a Client by a long managed ID, and charge a
 * Payment, optionally with a CCV.
 */
using Bralario.Data.eWay.Entities;

namespace Bralario.Data.eWay.Abstract
{
    public interface IPaymentGatewayProxy
    {
        Client GetClientByManagedID(long id);
        Client UpdateClient(Client client);
        Payment ProcessPayment(Client client, Payment payment);
        Payment ProcessPaymentWithCCV(Client client, Payment payment, string ccv);
    }
}
