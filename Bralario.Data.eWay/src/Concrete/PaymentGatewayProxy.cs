using System;
using System.Configuration;
using Bralario.Data.eWay.Abstract;
using Bralario.Data.eWay.Entities;
using Bralario.Data.eWay.wsToken_Live;

namespace Bralario.Data.eWay.Concrete
{
    /// <summary>
    /// Card gateway calls written in the system's Client and Payment types. They go through the
    /// live connector, or through the test connector when the eWAYUseTestGateway setting is "true".
    /// </summary>
    public class PaymentGatewayProxy : IPaymentGatewayProxy
    {
        private readonly bool useTestGateway = string.Equals(ConfigurationManager.AppSettings["eWAYUseTestGateway"], "true", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Null when the gateway returns no customer for the id.
        /// </summary>
        public Client GetClientByManagedID(long id)
        {
            var request = new QueryCustomerRequest() { managedCustomerID = id };
            CreditCard card = useTestGateway ? new WebServiceTokenConnector_Test().QueryCustomer(request).QueryCustomerResult : new WebServiceTokenConnector_Live().QueryCustomer(request).QueryCustomerResult;
            if (card == null)
            {
                return null;
            }

            return new Client()
            {
                ManagedCustomerID = card.ManagedCustomerID,
                Title = card.CustomerTitle,
                FirstName = card.CustomerFirstName,
                LastName = card.CustomerLastName,
                Company = card.CustomerCompany,
                Country = card.CustomerCountry,
                CCNameOnCard = card.CCName,
                CCNumber = card.CCNumber,
                CCExpiryMonth = card.CCExpiryMonth,
                CCExpiryYear = card.CCExpiryYear
            };
        }

        /// <summary>
        /// Creates the gateway customer when ManagedCustomerID is 0 and stores the new id on the
        /// client; otherwise updates that customer. Throws when the gateway refuses the update or
        /// the expiry month or year is not a number.
        /// </summary>
        public Client UpdateClient(Client client)
        {
            int month = int.Parse(client.CCExpiryMonth);
            int year = int.Parse(client.CCExpiryYear);

            if (client.ManagedCustomerID == 0)
            {
                var request = new CreateCustomerRequest()
                {
                    Title = client.Title,
                    FirstName = client.FirstName,
                    LastName = client.LastName,
                    Company = client.Company,
                    Country = client.Country,
                    CCNumber = client.CCNumber,
                    CCNameOnCard = client.CCNameOnCard,
                    CCExpiryMonth = month,
                    CCExpiryYear = year
                };
                string id = useTestGateway ? new WebServiceTokenConnector_Test().CreateCustomer(request).CreateCustomerResult : new WebServiceTokenConnector_Live().CreateCustomer(request).CreateCustomerResult;
                client.ManagedCustomerID = long.Parse(id);
            }
            else
            {
                var request = new UpdateCustomerRequest()
                {
                    managedCustomerID = client.ManagedCustomerID,
                    Title = client.Title,
                    FirstName = client.FirstName,
                    LastName = client.LastName,
                    Company = client.Company,
                    Country = client.Country,
                    CCNumber = client.CCNumber,
                    CCNameOnCard = client.CCNameOnCard,
                    CCExpiryMonth = month,
                    CCExpiryYear = year
                };
                bool updated = useTestGateway ? new WebServiceTokenConnector_Test().UpdateCustomer(request).UpdateCustomerResult : new WebServiceTokenConnector_Live().UpdateCustomer(request).UpdateCustomerResult;
                if (!updated)
                {
                    throw new InvalidOperationException("The card gateway did not update customer " + client.ManagedCustomerID);
                }
            }

            return client;
        }

        /// <summary>
        /// Charges the card stored against the client; the outcome is written onto the payment.
        /// </summary>
        public Payment ProcessPayment(Client client, Payment payment)
        {
            var request = new ProcessPaymentRequest()
            {
                managedCustomerID = client.ManagedCustomerID,
                amount = toCents(payment.Amount),
                invoiceReference = payment.InvoiceNumber,
                invoiceDescription = payment.Comments
            };
            CCPaymentResponse response = useTestGateway ? new WebServiceTokenConnector_Test().ProcessPayment(request).ewayResponse : new WebServiceTokenConnector_Live().ProcessPayment(request).ewayResponse;
            return setOutcome(payment, response);
        }

        /// <summary>
        /// As ProcessPayment, with the card security code sent for the gateway to check.
        /// </summary>
        public Payment ProcessPaymentWithCCV(Client client, Payment payment, string ccv)
        {
            var request = new ProcessPaymentWithCVNRequest()
            {
                managedCustomerID = client.ManagedCustomerID,
                amount = toCents(payment.Amount),
                invoiceReference = payment.InvoiceNumber,
                invoiceDescription = payment.Comments,
                cvn = ccv
            };
            CCPaymentResponse response = useTestGateway ? new WebServiceTokenConnector_Test().ProcessPaymentWithCVN(request).ewayResponse : new WebServiceTokenConnector_Live().ProcessPaymentWithCVN(request).ewayResponse;
            return setOutcome(payment, response);
        }

        /// <summary>
        /// The gateway takes whole cents, e.g. 12.345 dollars is sent as 1235.
        /// </summary>
        private static int toCents(decimal amount)
        {
            return (int)Math.Round(amount * 100, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The gateway reports success as the status text "True".
        /// </summary>
        private static Payment setOutcome(Payment payment, CCPaymentResponse response)
        {
            payment.WasSuccessful = response != null && string.Equals(response.ewayTrxnStatus, "True", StringComparison.OrdinalIgnoreCase);
            payment.Error = response == null ? "No response from the card gateway" : response.ewayTrxnError;
            payment.PaymentID = response == null ? null : response.ewayTrxnNumber;
            return payment;
        }
    }
}
