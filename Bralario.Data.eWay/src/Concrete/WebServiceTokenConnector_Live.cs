/*
 * Wraps the managed-card payment web service for synchronous customer and payment calls. The
 * constructor fills one shared header with credentials decrypted from app settings. Every method
 * then copies its request's fields into a positional call on an inner client, passing that header.
 * It stores the service result on a fresh response object and returns it. Exceptions from the
 * service pass to the caller unchanged.
 */
using System;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.eWay.wsToken_Live;
using System.Configuration;

namespace Bralario.Data.eWay.Concrete
{
    /// <summary>
    /// Derives from the generated client, but its methods route every call through rebillClient, so
    /// they never use the base class's own connection.
    /// </summary>
    class WebServiceTokenConnector_Live : managedCreditCardPaymentSoapClient
    {
        /// <summary>
        /// Credentials sent with every call; built once in the constructor, so settings changed
        /// later do not reach an existing instance.
        /// </summary>
        private eWAYHeader headerDetails = new eWAYHeader();
        /// <summary>
        /// Created with its parameterless constructor, so its endpoint comes from configuration; it
        /// is the only channel these methods use.
        /// </summary>
        private managedCreditCardPaymentSoapClient rebillClient = new managedCreditCardPaymentSoapClient();
        public WebServiceTokenConnector_Live()
        {
            // Each setting is stored encrypted and decrypted here before it goes into the header;
            // field initializers have already created headerDetails, so it can be filled.
            CryptographerService crypt = new CryptographerService();

            headerDetails.eWAYCustomerID = crypt.Decrypt(ConfigurationManager.AppSettings["eWAYCustomerID"]);
            headerDetails.Username = crypt.Decrypt(ConfigurationManager.AppSettings["eWAYUsername"]);
            headerDetails.Password = crypt.Decrypt(ConfigurationManager.AppSettings["eWAYPassword"]);
        }

        public CreateCustomerResponse CreateCustomer(CreateCustomerRequest request)
        {
            CreateCustomerResponse wsResponse = new CreateCustomerResponse();

            try
            {
                // Arguments are positional and must stay in the service's order, from title
                // through card expiry year; swapping two string fields would still build but send
                // wrong data.
                wsResponse.CreateCustomerResult = rebillClient.CreateCustomer(headerDetails, request.Title, request.FirstName, request.LastName, request.Address
                        , request.Suburb, request.State, request.Company, request.PostCode, request.Country, request.Email, request.Fax, request.Phone, request.Mobile
                        , request.CustomerRef, request.JobDesc, request.Comments, request.URL, request.CCNumber, request.CCNameOnCard, request.CCExpiryMonth, request.CCExpiryYear);
                return wsResponse;
            }
            catch (Exception ex)
            {
                // Rethrows with the original stack trace, so callers see the service's exception
                // as if no catch existed.
                throw;
            }
        }

        public UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request)
        {
            UpdateCustomerResponse wsResponse = new UpdateCustomerResponse();
            try
            {
                // Same field list as CreateCustomer with managedCustomerID first, selecting which
                // stored customer is updated.
                wsResponse.UpdateCustomerResult = rebillClient.UpdateCustomer(headerDetails, request.managedCustomerID, request.Title, request.FirstName, request.LastName, request.Address
                                            , request.Suburb, request.State, request.Company, request.PostCode, request.Country, request.Email, request.Fax, request.Phone, request.Mobile
                                            , request.CustomerRef, request.JobDesc, request.Comments, request.URL, request.CCNumber, request.CCNameOnCard, request.CCExpiryMonth, request.CCExpiryYear);

                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public QueryCustomerResponse QueryCustomer(QueryCustomerRequest request)
        {
            QueryCustomerResponse wsResponse = new QueryCustomerResponse();

            try
            {
                wsResponse.QueryCustomerResult = rebillClient.QueryCustomer(headerDetails, request.managedCustomerID);
                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public QueryCustomerByReferenceResponse QueryCustomerByReference(QueryCustomerByReferenceRequest request)
        {
            QueryCustomerByReferenceResponse wsResponse = new QueryCustomerByReferenceResponse();

            try
            {
                wsResponse.QueryCustomerByReferenceResult = rebillClient.QueryCustomerByReference(headerDetails, request.CustomerReference);
                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public ProcessPaymentResponse ProcessPayment(ProcessPaymentRequest request)
        {
            ProcessPaymentResponse wsResponse = new ProcessPaymentResponse();

            try
            {
                // Charges the stored card of managedCustomerID; unlike the customer calls, the
                // reply goes in ewayResponse rather than a ...Result property.
                wsResponse.ewayResponse = rebillClient.ProcessPayment(headerDetails, request.managedCustomerID, request.amount, request.invoiceReference, request.invoiceDescription);
                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public ProcessPaymentWithCVNResponse ProcessPaymentWithCVN(ProcessPaymentWithCVNRequest request)
        {
            ProcessPaymentWithCVNResponse wsResponse = new ProcessPaymentWithCVNResponse();
            try
            {
                // Same as ProcessPayment but also sends the card verification number cvn.
                wsResponse.ewayResponse = rebillClient.ProcessPaymentWithCVN(headerDetails, request.managedCustomerID, request.amount, request.invoiceReference, request.invoiceDescription, request.cvn);

                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public QueryPaymentResponse QueryPayment(QueryPaymentRequest request)
        {
            QueryPaymentResponse wsResponse = new QueryPaymentResponse();
            try
            {
                // Looks up payments by customer ID only; no payment or invoice key is sent.
                wsResponse.QueryPaymentResult = rebillClient.QueryPayment(headerDetails, request.managedCustomerID);
                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

    }
}
