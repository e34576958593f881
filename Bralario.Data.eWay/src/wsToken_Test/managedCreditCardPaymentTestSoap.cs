// Service contract of the card gateway's test managed-payment SOAP service, written from the
// generated test client beside it. Its messages are the same as the live service's, so the live
// message types are used. The endpoint address comes from the program's system.serviceModel client
// configuration.
namespace Bralario.Data.eWay.wsToken_Test {
    using Bralario.Data.eWay.wsToken_Live;
    
    /// <summary>
    /// Same XML namespace as the live contract, so both send identical messages and can share the
    /// live message types. Only ConfigurationName differs, which lets the configuration give the
    /// test contract its own endpoint entry and address.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", ConfigurationName="wsToken_Test.managedCreditCardPaymentTestSoap")]
    public interface managedCreditCardPaymentTestSoap {
        
        /// <summary>
        /// Operation names, SOAP actions and message types match the live contract, so the same
        /// request object can be sent through either contract.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/CreateCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateCustomerResponse CreateCustomer(CreateCustomerRequest request);
        
        /// <summary>
        /// Returns the bool answer in UpdateCustomerResponse, as on the live contract.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/UpdateCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request);
        
        /// <summary>
        /// Both customer queries reply with a CreditCard inside their own wrapper.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryCustomerResponse QueryCustomer(QueryCustomerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryCustomerByReference", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryCustomerByReferenceResponse QueryCustomerByReference(QueryCustomerByReferenceRequest request);
        
        /// <summary>
        /// The three payment operations share CCPaymentResponse as reply body, exactly as on the
        /// live side.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentResponse ProcessPayment(ProcessPaymentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPaymentWithBeagle", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentWithBeagleResponse ProcessPaymentWithBeagle(ProcessPaymentWithBeagleRequest request);
        
        /// <summary>
        /// The action header names the operation, and ReplyAction "*" accepts whatever action the
        /// reply carries.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPaymentWithCVN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentWithCVNResponse ProcessPaymentWithCVN(ProcessPaymentWithCVNRequest request);
        
        /// <summary>
        /// Returns an array of ManagedTransaction. XmlSerializerFormat with SupportFaults applies
        /// to every operation here, so faults are read with XmlSerializer.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryPaymentResponse QueryPayment(QueryPaymentRequest request);
    }
}
