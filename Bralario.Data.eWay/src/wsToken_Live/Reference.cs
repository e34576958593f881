namespace Bralario.Data.eWay.wsToken_Live {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
    public class CreditCard : ManagedCustomer {
        
        private string cCNameField;
        
        private string cCNumberField;
        
        private string cCExpiryMonthField;
        
        private string cCExpiryYearField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string CCName {
            get {
                return this.cCNameField;
            }
            set {
                this.cCNameField = value;
                this.RaisePropertyChanged("CCName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CCNumber {
            get {
                return this.cCNumberField;
            }
            set {
                this.cCNumberField = value;
                this.RaisePropertyChanged("CCNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string CCExpiryMonth {
            get {
                return this.cCExpiryMonthField;
            }
            set {
                this.cCExpiryMonthField = value;
                this.RaisePropertyChanged("CCExpiryMonth");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string CCExpiryYear {
            get {
                return this.cCExpiryYearField;
            }
            set {
                this.cCExpiryYearField = value;
                this.RaisePropertyChanged("CCExpiryYear");
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateCustomer", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class CreateCustomerRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public string Title;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=1)]
        public string FirstName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=2)]
        public string LastName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=3)]
        public string Address;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=4)]
        public string Suburb;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=5)]
        public string State;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=6)]
        public string Company;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=7)]
        public string PostCode;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=8)]
        public string Country;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=9)]
        public string Email;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=10)]
        public string Fax;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=11)]
        public string Phone;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=12)]
        public string Mobile;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=13)]
        public string CustomerRef;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=14)]
        public string JobDesc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=15)]
        public string Comments;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=16)]
        public string URL;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=17)]
        public string CCNumber;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=18)]
        public string CCNameOnCard;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=19)]
        public int CCExpiryMonth;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=20)]
        public int CCExpiryYear;
        
        /// <remarks/>
        public CreateCustomerRequest() {
        }
        
        /// <remarks/>
        public CreateCustomerRequest(eWAYHeader eWAYHeader, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear) {
            this.eWAYHeader = eWAYHeader;
            this.Title = Title;
            this.FirstName = FirstName;
            this.LastName = LastName;
            this.Address = Address;
            this.Suburb = Suburb;
            this.State = State;
            this.Company = Company;
            this.PostCode = PostCode;
            this.Country = Country;
            this.Email = Email;
            this.Fax = Fax;
            this.Phone = Phone;
            this.Mobile = Mobile;
            this.CustomerRef = CustomerRef;
            this.JobDesc = JobDesc;
            this.Comments = Comments;
            this.URL = URL;
            this.CCNumber = CCNumber;
            this.CCNameOnCard = CCNameOnCard;
            this.CCExpiryMonth = CCExpiryMonth;
            this.CCExpiryYear = CCExpiryYear;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpdateCustomer", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class UpdateCustomerRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=1)]
        public string Title;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=2)]
        public string FirstName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=3)]
        public string LastName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=4)]
        public string Address;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=5)]
        public string Suburb;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=6)]
        public string State;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=7)]
        public string Company;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=8)]
        public string PostCode;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=9)]
        public string Country;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=10)]
        public string Email;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=11)]
        public string Fax;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=12)]
        public string Phone;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=13)]
        public string Mobile;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=14)]
        public string CustomerRef;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=15)]
        public string JobDesc;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=16)]
        public string Comments;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=17)]
        public string URL;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=18)]
        public string CCNumber;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=19)]
        public string CCNameOnCard;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=20)]
        public int CCExpiryMonth;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=21)]
        public int CCExpiryYear;
        
        /// <remarks/>
        public UpdateCustomerRequest() {
        }
        
        /// <remarks/>
        public UpdateCustomerRequest(eWAYHeader eWAYHeader, long managedCustomerID, string Title, string FirstName, string LastName, string Address, string Suburb, string State, string Company, string PostCode, string Country, string Email, string Fax, string Phone, string Mobile, string CustomerRef, string JobDesc, string Comments, string URL, string CCNumber, string CCNameOnCard, int CCExpiryMonth, int CCExpiryYear) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
            this.Title = Title;
            this.FirstName = FirstName;
            this.LastName = LastName;
            this.Address = Address;
            this.Suburb = Suburb;
            this.State = State;
            this.Company = Company;
            this.PostCode = PostCode;
            this.Country = Country;
            this.Email = Email;
            this.Fax = Fax;
            this.Phone = Phone;
            this.Mobile = Mobile;
            this.CustomerRef = CustomerRef;
            this.JobDesc = JobDesc;
            this.Comments = Comments;
            this.URL = URL;
            this.CCNumber = CCNumber;
            this.CCNameOnCard = CCNameOnCard;
            this.CCExpiryMonth = CCExpiryMonth;
            this.CCExpiryYear = CCExpiryYear;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryCustomer", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryCustomerRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        public QueryCustomerRequest() {
        }
        
        /// <remarks/>
        public QueryCustomerRequest(eWAYHeader eWAYHeader, long managedCustomerID) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryCustomerByReference", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryCustomerByReferenceRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public string CustomerReference;
        
        /// <remarks/>
        public QueryCustomerByReferenceRequest() {
        }
        
        /// <remarks/>
        public QueryCustomerByReferenceRequest(eWAYHeader eWAYHeader, string CustomerReference) {
            this.eWAYHeader = eWAYHeader;
            this.CustomerReference = CustomerReference;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPayment", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=1)]
        public int amount;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=2)]
        public string invoiceReference;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=3)]
        public string invoiceDescription;
        
        /// <remarks/>
        public ProcessPaymentRequest() {
        }
        
        /// <remarks/>
        public ProcessPaymentRequest(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
            this.amount = amount;
            this.invoiceReference = invoiceReference;
            this.invoiceDescription = invoiceDescription;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPaymentWithBeagle", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentWithBeagleRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=1)]
        public int amount;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=2)]
        public string invoiceReference;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=3)]
        public string invoiceDescription;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=4)]
        public string cvn;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=5)]
        public string ipAddress;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=6)]
        public string billingCountry;
        
        /// <remarks/>
        public ProcessPaymentWithBeagleRequest() {
        }
        
        /// <remarks/>
        public ProcessPaymentWithBeagleRequest(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn, string ipAddress, string billingCountry) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
            this.amount = amount;
            this.invoiceReference = invoiceReference;
            this.invoiceDescription = invoiceDescription;
            this.cvn = cvn;
            this.ipAddress = ipAddress;
            this.billingCountry = billingCountry;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProcessPaymentWithCVN", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class ProcessPaymentWithCVNRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=1)]
        public int amount;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=2)]
        public string invoiceReference;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=3)]
        public string invoiceDescription;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=4)]
        public string cvn;
        
        /// <remarks/>
        public ProcessPaymentWithCVNRequest() {
        }
        
        /// <remarks/>
        public ProcessPaymentWithCVNRequest(eWAYHeader eWAYHeader, long managedCustomerID, int amount, string invoiceReference, string invoiceDescription, string cvn) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
            this.amount = amount;
            this.invoiceReference = invoiceReference;
            this.invoiceDescription = invoiceDescription;
            this.cvn = cvn;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="QueryPayment", WrapperNamespace="https://www.eway.com.au/gateway/managedpayment", IsWrapped=true)]
    public class QueryPaymentRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
        public eWAYHeader eWAYHeader;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment", Order=0)]
        public long managedCustomerID;
        
        /// <remarks/>
        public QueryPaymentRequest() {
        }
        
        /// <remarks/>
        public QueryPaymentRequest(eWAYHeader eWAYHeader, long managedCustomerID) {
            this.eWAYHeader = eWAYHeader;
            this.managedCustomerID = managedCustomerID;
        }
    }
}
