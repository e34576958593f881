namespace Bralario.Data.eWay.wsToken_Live
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class managedCreditCardPaymentSoapClient : System.ServiceModel.ClientBase<managedCreditCardPaymentSoap>, managedCreditCardPaymentSoap
    {
        
        public managedCreditCardPaymentSoapClient()
        {
        }
        
        public managedCreditCardPaymentSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        public managedCreditCardPaymentSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public managedCreditCardPaymentSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        public managedCreditCardPaymentSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CreateCustomerResponse managedCreditCardPaymentSoap.CreateCustomer(CreateCustomerRequest request)
        {
            return base.Channel.CreateCustomer(request);
        }
        
        public string CreateCustomer(eWAYHeader eWAYHeader, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear)
        {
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
            CreateCustomerResponse retVal = ((managedCreditCardPaymentSoap)(this)).CreateCustomer(inValue);
            return retVal.CreateCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UpdateCustomerResponse managedCreditCardPaymentSoap.UpdateCustomer(UpdateCustomerRequest request)
        {
            return base.Channel.UpdateCustomer(request);
        }
        
        public bool UpdateCustomer(eWAYHeader eWAYHeader, long managedCustomerID, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear)
        {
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
            UpdateCustomerResponse retVal = ((managedCreditCardPaymentSoap)(this)).UpdateCustomer(inValue);
            return retVal.UpdateCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryCustomerResponse managedCreditCardPaymentSoap.QueryCustomer(QueryCustomerRequest request)
        {
            return base.Channel.QueryCustomer(request);
        }
        
        public CreditCard QueryCustomer(eWAYHeader eWAYHeader, long managedCustomerID)
        {
            QueryCustomerRequest inValue = new QueryCustomerRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            QueryCustomerResponse retVal = ((managedCreditCardPaymentSoap)(this)).QueryCustomer(inValue);
            return retVal.QueryCustomerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryCustomerByReferenceResponse managedCreditCardPaymentSoap.QueryCustomerByReference(QueryCustomerByReferenceRequest request)
        {
            return base.Channel.QueryCustomerByReference(request);
        }
        
        public CreditCard QueryCustomerByReference(eWAYHeader eWAYHeader, string CustomerReference)
        {
            QueryCustomerByReferenceRequest inValue = new QueryCustomerByReferenceRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.CustomerReference = CustomerReference;
            QueryCustomerByReferenceResponse retVal = ((managedCreditCardPaymentSoap)(this)).QueryCustomerByReference(inValue);
            return retVal.QueryCustomerByReferenceResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentResponse managedCreditCardPaymentSoap.ProcessPayment(ProcessPaymentRequest request)
        {
            return base.Channel.ProcessPayment(request);
        }
        
        public CCPaymentResponse ProcessPayment(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription)
        {
            ProcessPaymentRequest inValue = new ProcessPaymentRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            ProcessPaymentResponse retVal = ((managedCreditCardPaymentSoap)(this)).ProcessPayment(inValue);
            return retVal.ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentWithBeagleResponse managedCreditCardPaymentSoap.ProcessPaymentWithBeagle(ProcessPaymentWithBeagleRequest request)
        {
            return base.Channel.ProcessPaymentWithBeagle(request);
        }
        
        public CCPaymentResponse ProcessPaymentWithBeagle(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn, string ipAddress, string billingCountry)
        {
            ProcessPaymentWithBeagleRequest inValue = new ProcessPaymentWithBeagleRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            inValue.cvn = cvn;
            inValue.ipAddress = ipAddress;
            inValue.billingCountry = billingCountry;
            ProcessPaymentWithBeagleResponse retVal = ((managedCreditCardPaymentSoap)(this)).ProcessPaymentWithBeagle(inValue);
            return retVal.ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ProcessPaymentWithCVNResponse managedCreditCardPaymentSoap.ProcessPaymentWithCVN(ProcessPaymentWithCVNRequest request)
        {
            return base.Channel.ProcessPaymentWithCVN(request);
        }
        
        public CCPaymentResponse ProcessPaymentWithCVN(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn)
        {
            ProcessPaymentWithCVNRequest inValue = new ProcessPaymentWithCVNRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            inValue.amount = amount;
            inValue.invoiceReference = invoiceReference;
            inValue.invoiceDescription = invoiceDescription;
            inValue.cvn = cvn;
            ProcessPaymentWithCVNResponse retVal = ((managedCreditCardPaymentSoap)(this)).ProcessPaymentWithCVN(inValue);
            return retVal.ewayResponse;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        QueryPaymentResponse managedCreditCardPaymentSoap.QueryPayment(QueryPaymentRequest request)
        {
            return base.Channel.QueryPayment(request);
        }
        
        public ManagedTransaction[] QueryPayment(eWAYHeader eWAYHeader, long managedCustomerID)
        {
            QueryPaymentRequest inValue = new QueryPaymentRequest();
            inValue.eWAYHeader = eWAYHeader;
            inValue.managedCustomerID = managedCustomerID;
            QueryPaymentResponse retVal = ((managedCreditCardPaymentSoap)(this)).QueryPayment(inValue);
            return retVal.QueryPaymentResult;
        }
    }
}
