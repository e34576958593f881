namespace Bralario.Data.eWay.wsToken_Test {
    using System.Diagnostics;
    using Bralario.Data.eWay.wsToken_Live;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class managedCreditCardPaymentTestSoapClient : System.ServiceModel.ClientBase<managedCreditCardPaymentTestSoap>, managedCreditCardPaymentTestSoap {
        
        public managedCreditCardPaymentTestSoapClient() {
        }
        
        public managedCreditCardPaymentTestSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public managedCreditCardPaymentTestSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public managedCreditCardPaymentTestSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public managedCreditCardPaymentTestSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateCustomerResponse managedCreditCardPaymentTestSoap.CreateCustomer(CreateCustomerRequest request) {
            return base.Channel.CreateCustomer(request);
        }
        
        public string CreateCustomer(eWAYHeader eWAYHeader, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear) {
            CreateCustomerRequest inValue = new CreateCustomerRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.Title = Title;
            inValue.FirstName = FirstName;
            inValue.LastName = LastName;
            inValue.Address = Address;
            inValue.Suburb = Suburb;
            inValue.State = State;
            inValue.Company = Company;
            inValue.PostCode = PostCode;
            inValue.Country = Country;
            inValue.Email = Email;
            inValue.Fax = Fax;
            inValue.Phone = Phone;
            inValue.Mobile = Mobile;
            inValue.CustomerRef = CustomerRef;
            inValue.JobDesc = JobDesc;
            inValue.Comments = Comments;
            inValue.URL = URL;
            inValue.CCNumber = CCNumber;
            inValue.CCNameOnCard = CCNameOnCard;
            inValue.CCExpiryMonth = CCExpiryMonth;
            inValue.CCExpiryYear = CCExpiryYear;
            return ((managedCreditCardPaymentTestSoap)(this)).CreateCustomer(inValue).CreateCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateCustomerResponse managedCreditCardPaymentTestSoap.UpdateCustomer(UpdateCustomerRequest request) {
            return base.Channel.UpdateCustomer(request);
        }
        
        public bool UpdateCustomer(eWAYHeader eWAYHeader, long managedCustomerID, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear) {
            UpdateCustomerRequest inValue = new UpdateCustomerRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.Title = Title;
            inValue.FirstName = FirstName;
            inValue.LastName = LastName;
            inValue.Address = Address;
            inValue.Suburb = Suburb;
            inValue.State = State;
            inValue.Company = Company;
            inValue.PostCode = PostCode;
            inValue.Country = Country;
            inValue.Email = Email;
            inValue.Fax = Fax;
            inValue.Phone = Phone;
            inValue.Mobile = Mobile;
            inValue.CustomerRef = CustomerRef;
            inValue.JobDesc = JobDesc;
            inValue.Comments = Comments;
            inValue.URL = URL;
            inValue.CCNumber = CCNumber;
            inValue.CCNameOnCard = CCNameOnCard;
            inValue.CCExpiryMonth = CCExpiryMonth;
            inValue.CCExpiryYear = CCExpiryYear;
            return ((managedCreditCardPaymentTestSoap)(this)).UpdateCustomer(inValue).UpdateCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryCustomerResponse managedCreditCardPaymentTestSoap.QueryCustomer(QueryCustomerRequest request) {
            return base.Channel.QueryCustomer(request);
        }
        
        public CreditCard QueryCustomer(eWAYHeader eWAYHeader, long managedCustomerID) {
            QueryCustomerRequest inValue = new QueryCustomerRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            return ((managedCreditCardPaymentTestSoap)(this)).QueryCustomer(inValue).QueryCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryCustomerByReferenceResponse managedCreditCardPaymentTestSoap.QueryCustomerByReference(QueryCustomerByReferenceRequest request) {
            return base.Channel.QueryCustomerByReference(request);
        }
        
        public CreditCard QueryCustomerByReference(eWAYHeader eWAYHeader, string CustomerReference) {
            QueryCustomerByReferenceRequest inValue = new QueryCustomerByReferenceRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.CustomerReference = CustomerReference;
            return ((managedCreditCardPaymentTestSoap)(this)).QueryCustomerByReference(inValue).QueryCustomerByReferenceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentResponse managedCreditCardPaymentTestSoap.ProcessPayment(ProcessPaymentRequest request) {
            return base.Channel.ProcessPayment(request);
        }
        
        public CCPaymentResponse ProcessPayment(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription) {
            ProcessPaymentRequest inValue = new ProcessPaymentRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            return ((managedCreditCardPaymentTestSoap)(this)).ProcessPayment(inValue).ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentWithCVNResponse managedCreditCardPaymentTestSoap.ProcessPaymentWithCVN(ProcessPaymentWithCVNRequest request) {
            return base.Channel.ProcessPaymentWithCVN(request);
        }
        
        public CCPaymentResponse ProcessPaymentWithCVN(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn) {
            ProcessPaymentWithCVNRequest inValue = new ProcessPaymentWithCVNRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            inValue.cvn = cvn;
            return ((managedCreditCardPaymentTestSoap)(this)).ProcessPaymentWithCVN(inValue).ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentWithBeagleResponse managedCreditCardPaymentTestSoap.ProcessPaymentWithBeagle(ProcessPaymentWithBeagleRequest request) {
            return base.Channel.ProcessPaymentWithBeagle(request);
        }
        
        public CCPaymentResponse ProcessPaymentWithBeagle(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn, string ipAddress, string billingCountry) {
            ProcessPaymentWithBeagleRequest inValue = new ProcessPaymentWithBeagleRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            inValue.cvn = cvn;
            inValue.ipAddress = ipAddress;
            inValue.billingCountry = billingCountry;
            return ((managedCreditCardPaymentTestSoap)(this)).ProcessPaymentWithBeagle(inValue).ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryPaymentResponse managedCreditCardPaymentTestSoap.QueryPayment(QueryPaymentRequest request) {
            return base.Channel.QueryPayment(request);
        }
        
        public ManagedTransaction[] QueryPayment(eWAYHeader eWAYHeader, long managedCustomerID) {
            QueryPaymentRequest inValue = new QueryPaymentRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            return ((managedCreditCardPaymentTestSoap)(this)).QueryPayment(inValue).QueryPaymentResult;
        }
    }
}
