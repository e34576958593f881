// Service contract of the card gateway's managed-payment SOAP service and its response messages,
// written from the generated clients and request messages beside it (the generated file that held
// them is not in the sources). The endpoint address comes from the program's system.serviceModel
// client configuration.
namespace Bralario.Data.eWay.wsToken_Live {
    
    /// <summary>
    /// ConfigurationName must equal the contract attribute of the client endpoint in
    /// system.serviceModel, or the channel cannot find its address. Namespace sets the XML
    /// namespace of every operation's messages.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", ConfigurationName="wsToken_Live.managedCreditCardPaymentSoap")]
    public interface managedCreditCardPaymentSoap {
        
        /// <summary>
        /// Action is sent as the SOAP action header, and ReplyAction "*" accepts a reply with any
        /// action. XmlSerializerFormat makes WCF serialize these messages with XmlSerializer, and
        /// SupportFaults lets SOAP faults be read with it too. Request and response are message
        /// contracts, so the whole SOAP body is the wrapped message class.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/CreateCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateCustomerResponse CreateCustomer(CreateCustomerRequest request);
        
        /// <summary>
        /// Returns the gateway's true or false answer in
        /// UpdateCustomerResponse.UpdateCustomerResult.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/UpdateCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpdateCustomerResponse UpdateCustomer(UpdateCustomerRequest request);
        
        /// <summary>
        /// QueryCustomer and QueryCustomerByReference both answer with a CreditCard record, each
        /// inside its own wrapper element.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryCustomer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryCustomerResponse QueryCustomer(QueryCustomerRequest request);
        
        /// <summary>
        /// Same reply shape as QueryCustomer, under a different wrapper element name.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryCustomerByReference", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryCustomerByReferenceResponse QueryCustomerByReference(QueryCustomerByReferenceRequest request);
        
        /// <summary>
        /// The three payment operations share one reply body type, CCPaymentResponse, each wrapped
        /// in its own response element.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentResponse ProcessPayment(ProcessPaymentRequest request);
        
        /// <summary>
        /// Uses its own request type and SOAP action; the reply body is the same CCPaymentResponse
        /// as the other payment operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPaymentWithBeagle", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentWithBeagleResponse ProcessPaymentWithBeagle(ProcessPaymentWithBeagleRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/ProcessPaymentWithCVN", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ProcessPaymentWithCVNResponse ProcessPaymentWithCVN(ProcessPaymentWithCVNRequest request);
        
        /// <summary>
        /// The only operation whose reply is a list: an array of ManagedTransaction.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="https://www.eway.com.au/gateway/managedpayment/QueryPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        QueryPaymentResponse QueryPayment(QueryPaymentRequest request);
    }
    
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over this type's members, and EditorBrowsable
    /// Advanced hides the type from default code completion. IsWrapped puts the body members inside
    /// one element named by WrapperName in WrapperNamespace, which must match the reply the service
    /// sends.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateCustomerResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class CreateCustomerResponse {
        
        /// <summary>
        /// XmlSerializer maps this field to the child element of the same name in the gateway's
        /// namespace, so renaming the field breaks reading the reply. Order 0 makes it the first
        /// and only body member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public string CreateCustomerResult;
        
        /// <summary>
        /// WCF needs this parameterless constructor to create the message before filling the field
        /// from the reply.
        /// </summary>
        public CreateCustomerResponse() {
        }
        
        /// <summary>
        /// Sets the single body field directly; the parameter name matches the field, hence the
        /// this prefix.
        /// </summary>
        public CreateCustomerResponse(string CreateCustomerResult) {
            this.CreateCustomerResult = CreateCustomerResult;
        }
    }
    
    /// <summary>
    /// Same attributes and wrapper rule as CreateCustomerResponse; only the wrapper name and the
    /// body type differ.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomerResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class UpdateCustomerResponse {
        
        /// <summary>
        /// A bool body member, so an element that cannot be read as a boolean makes deserialization
        /// fail.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public bool UpdateCustomerResult;
        
        public UpdateCustomerResponse() {
        }
        
        public UpdateCustomerResponse(bool UpdateCustomerResult) {
            this.UpdateCustomerResult = UpdateCustomerResult;
        }
    }
    
    /// <summary>
    /// Wraps a CreditCard object, so the body is a nested element rather than a simple value.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryCustomerResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryCustomerResponse {
        
        /// <summary>
        /// Read into a CreditCard object; the element must be named QueryCustomerResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public CreditCard QueryCustomerResult;
        
        public QueryCustomerResponse() {
        }
        
        public QueryCustomerResponse(CreditCard QueryCustomerResult) {
            this.QueryCustomerResult = QueryCustomerResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryCustomerByReferenceResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryCustomerByReferenceResponse {
        
        /// <summary>
        /// Its element name differs from the one QueryCustomer uses, so each reply needs its own
        /// message class.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public CreditCard QueryCustomerByReferenceResult;
        
        public QueryCustomerByReferenceResponse() {
        }
        
        public QueryCustomerByReferenceResponse(CreditCard QueryCustomerByReferenceResult) {
            this.QueryCustomerByReferenceResult = QueryCustomerByReferenceResult;
        }
    }
    
    /// <summary>
    /// First of three payment replies whose single member shares the name ewayResponse and the type
    /// CCPaymentResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPaymentResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentResponse {
        
        /// <summary>
        /// The element name comes from the field name, so this field binds to the ewayResponse
        /// element in the gateway namespace.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public CCPaymentResponse ewayResponse;
        
        public ProcessPaymentResponse() {
        }
        
        /// <summary>
        /// Stores the reference without copying, so the caller and the message share the same
        /// CCPaymentResponse.
        /// </summary>
        public ProcessPaymentResponse(CCPaymentResponse ewayResponse) {
            this.ewayResponse = ewayResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPaymentWithBeagleResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentWithBeagleResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public CCPaymentResponse ewayResponse;
        
        public ProcessPaymentWithBeagleResponse() {
        }
        
        public ProcessPaymentWithBeagleResponse(CCPaymentResponse ewayResponse) {
            this.ewayResponse = ewayResponse;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPaymentWithCVNResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentWithCVNResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public CCPaymentResponse ewayResponse;
        
        public ProcessPaymentWithCVNResponse() {
        }
        
        public ProcessPaymentWithCVNResponse(CCPaymentResponse ewayResponse) {
            this.ewayResponse = ewayResponse;
        }
    }
    
    /// <summary>
    /// Wrapper for the only operation that returns many records.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryPaymentResponse", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryPaymentResponse {
        
        /// <summary>
        /// An array body member that XmlSerializer reads from repeated ManagedTransaction elements;
        /// if the element is absent, the field keeps its null default.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public ManagedTransaction[] QueryPaymentResult;
        
        public QueryPaymentResponse() {
        }
        
        /// <summary>
        /// Stores the given array reference as is, without copying.
        /// </summary>
        public QueryPaymentResponse(ManagedTransaction[] QueryPaymentResult) {
            this.QueryPaymentResult = QueryPaymentResult;
        }
    }
}
