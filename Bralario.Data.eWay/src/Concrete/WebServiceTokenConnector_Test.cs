/*
 * Mirrors the live connector against the test managed-card service, implementing its service
 * contract directly rather than subclassing a client. The constructor fills a shared header from
 * the _Test app settings, read as plain text with no decryption. Each synchronous method copies
 * request fields into a positional call on an inner test client and returns the result in a new
 * response object. Every async operation, and the Beagle payment in both forms, throws
 * NotSupportedException, so callers must use the synchronous members.
 */
using System;
using System.Threading.Tasks;
using Bralario.Infrastructure.Concrete;
using Bralario.Data.eWay.wsToken_Test;
using Bralario.Data.eWay.wsToken_Live;
using System.Configuration;

namespace Bralario.Data.eWay.Concrete
{
    /// <summary>
    /// Because it implements managedCreditCardPaymentTestSoap, it must supply every contract
    /// member, which is why the unsupported async and Beagle stubs exist.
    /// </summary>
    class WebServiceTokenConnector_Test : managedCreditCardPaymentTestSoap
    {
        /// <summary>
        /// Shared by every call and filled once in the constructor; edits to the settings after
        /// construction do not reach an existing instance.
        /// </summary>
        private eWAYHeader headerDetails = new eWAYHeader();
        /// <summary>
        /// The test client, built with its parameterless constructor so its endpoint comes from
        /// configuration; all supported methods call through it.
        /// </summary>
        private managedCreditCardPaymentTestSoapClient rebillClient = new managedCreditCardPaymentTestSoapClient();
        public WebServiceTokenConnector_Test()
        {
            // Values go into the header as stored, unlike the live connector, which decrypts its
            // settings; a missing key leaves the field null.
            headerDetails.eWAYCustomerID = ConfigurationManager.AppSettings["eWAYCustomerID_Test"];
            headerDetails.Username = ConfigurationManager.AppSettings["eWAYUsername_Test"];
            headerDetails.Password = ConfigurationManager.AppSettings["eWAYPassword_Test"];
        }
        
        public CreateCustomerResponse CreateCustomer(CreateCustomerRequest request)
        {
            CreateCustomerResponse wsResponse = new CreateCustomerResponse();

            try
            {
                // Arguments are positional and must follow the service's order, from title through
                // card expiry year; reordered strings would compile and send wrong data.
                wsResponse.CreateCustomerResult = rebillClient.CreateCustomer(headerDetails, request.Title, request.FirstName, request.LastName, request.Address
                        , request.Suburb, request.State, request.Company, request.PostCode, request.Country, request.Email, request.Fax, request.Phone, request.Mobile
                        , request.CustomerRef, request.JobDesc, request.Comments, request.URL, request.CCNumber, request.CCNameOnCard, request.CCExpiryMonth, request.CCExpiryYear);
                return wsResponse;
            }
            catch (Exception ex)
            {
                // Rethrows with the stack trace intact, so the service's exception reaches the
                // caller unchanged.
                throw;
            }

        }
        public UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request)
        {
            UpdateCustomerResponse wsResponse = new UpdateCustomerResponse();
            try
            {
                // Same fields as CreateCustomer, led by managedCustomerID, which picks the stored
                // customer to update.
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
                // Fetches one customer by managed ID; QueryCustomerByReference below looks up by
                // the caller's own reference instead.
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
                // Charges the stored card of managedCustomerID with amount and invoice details;
                // the reply lands in ewayResponse, not a ...Result property.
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
                // Adds the card verification number cvn to the same call as ProcessPayment.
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
                // Queries payments by customer ID alone; no payment or invoice key is sent.
                wsResponse.QueryPaymentResult = rebillClient.QueryPayment(headerDetails, request.managedCustomerID);
                return wsResponse;
            }
            catch (Exception ex)
            {
                throw;
            }

        }
        
        /// <summary>
        /// The async forms are not implemented; calling any of them throws at once instead of
        /// returning a Task.
        /// </summary>
        public Task<CreateCustomerResponse> CreateCustomerAsync(CreateCustomerRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<UpdateCustomerResponse> UpdateCustomerAsync(UpdateCustomerRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<QueryCustomerResponse> QueryCustomerAsync(QueryCustomerRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<QueryCustomerByReferenceResponse> QueryCustomerByReferenceAsync(QueryCustomerByReferenceRequest request)
        {
            throw new NotSupportedException();
        }

        public Task<ProcessPaymentResponse> ProcessPaymentAsync(ProcessPaymentRequest request)
        {
            throw new NotSupportedException();
        }
           
        public Task<ProcessPaymentWithCVNResponse> ProcessPaymentWithCVNAsync(ProcessPaymentWithCVNRequest request)
        {
            throw new NotSupportedException();
        }
           
        /// <summary>
        /// The Beagle payment has no implementation here at all, synchronous or async, so it cannot
        /// be used through this connector.
        /// </summary>
        public ProcessPaymentWithBeagleResponse ProcessPaymentWithBeagle(ProcessPaymentWithBeagleRequest request)
        {
            throw new NotSupportedException();
        }
           
        public Task<ProcessPaymentWithBeagleResponse> ProcessPaymentWithBeagleAsync(ProcessPaymentWithBeagleRequest request)
        {
            throw new NotSupportedException();
        }
           
        public Task<QueryPaymentResponse> QueryPaymentAsync(QueryPaymentRequest request)
        {
            throw new NotSupportedException();
        }
    }
}
