using System.Diagnostics;

namespace Bralario.Data.eWay.wsToken_Live {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
    public class eWAYHeader : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string eWAYCustomerIDField;
        
        private string usernameField;
        
        private string passwordField;
        
        private System.Xml.XmlAttribute[] anyAttrField;

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr {
            get {
                return this.anyAttrField;
            }
            set {
                this.anyAttrField = value;
                this.RaisePropertyChanged("AnyAttr");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string eWAYCustomerID {
            get {
                return this.eWAYCustomerIDField;
            }
            set {
                this.eWAYCustomerIDField = value;
                this.RaisePropertyChanged("eWAYCustomerID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
                this.RaisePropertyChanged("Username");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
    public class ManagedTransaction : object, System.ComponentModel.INotifyPropertyChanged {
        
        private int totalAmountField;
        
        private int resultField;
        
        private string responseTextField;
        
        private System.DateTime transactionDateField;
        
        private int ewayTrxnNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public int TotalAmount {
            get {
                return this.totalAmountField;
            }
            set {
                this.totalAmountField = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public int Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
                this.RaisePropertyChanged("Result");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ResponseText {
            get {
                return this.responseTextField;
            }
            set {
                this.responseTextField = value;
                this.RaisePropertyChanged("ResponseText");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public System.DateTime TransactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
                this.RaisePropertyChanged("TransactionDate");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public int ewayTrxnNumber {
            get {
                return this.ewayTrxnNumberField;
            }
            set {
                this.ewayTrxnNumberField = value;
                this.RaisePropertyChanged("ewayTrxnNumber");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
    public class CCPaymentResponse : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string ewayTrxnErrorField;
        
        private string ewayTrxnStatusField;
        
        private string ewayTrxnNumberField;
        
        private string ewayReturnAmountField;
        
        private string ewayAuthCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string ewayTrxnError {
            get {
                return this.ewayTrxnErrorField;
            }
            set {
                this.ewayTrxnErrorField = value;
                this.RaisePropertyChanged("ewayTrxnError");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string ewayTrxnStatus {
            get {
                return this.ewayTrxnStatusField;
            }
            set {
                this.ewayTrxnStatusField = value;
                this.RaisePropertyChanged("ewayTrxnStatus");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string ewayTrxnNumber {
            get {
                return this.ewayTrxnNumberField;
            }
            set {
                this.ewayTrxnNumberField = value;
                this.RaisePropertyChanged("ewayTrxnNumber");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string ewayReturnAmount {
            get {
                return this.ewayReturnAmountField;
            }
            set {
                this.ewayReturnAmountField = value;
                this.RaisePropertyChanged("ewayReturnAmount");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string ewayAuthCode {
            get {
                return this.ewayAuthCodeField;
            }
            set {
                this.ewayAuthCodeField = value;
                this.RaisePropertyChanged("ewayAuthCode");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://www.eway.com.au/gateway/managedpayment")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CreditCard))]
    public class ManagedCustomer : object, System.ComponentModel.INotifyPropertyChanged {
        
        private long managedCustomerIDField;
        
        private string customerRefField;
        
        private string customerTitleField;
        
        private string customerFirstNameField;
        
        private string customerLastNameField;
        
        private string customerCompanyField;
        
        private string customerJobDescField;
        
        private string customerEmailField;
        
        private string customerAddressField;
        
        private string customerSuburbField;
        
        private string customerStateField;
        
        private string customerPostCodeField;
        
        private string customerCountryField;
        
        private string customerPhone1Field;
        
        private string customerPhone2Field;
        
        private string customerFaxField;
        
        private string customerURLField;
        
        private string customerCommentsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public long ManagedCustomerID {
            get {
                return this.managedCustomerIDField;
            }
            set {
                this.managedCustomerIDField = value;
                this.RaisePropertyChanged("ManagedCustomerID");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string CustomerRef {
            get {
                return this.customerRefField;
            }
            set {
                this.customerRefField = value;
                this.RaisePropertyChanged("CustomerRef");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string CustomerTitle {
            get {
                return this.customerTitleField;
            }
            set {
                this.customerTitleField = value;
                this.RaisePropertyChanged("CustomerTitle");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string CustomerFirstName {
            get {
                return this.customerFirstNameField;
            }
            set {
                this.customerFirstNameField = value;
                this.RaisePropertyChanged("CustomerFirstName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public string CustomerLastName {
            get {
                return this.customerLastNameField;
            }
            set {
                this.customerLastNameField = value;
                this.RaisePropertyChanged("CustomerLastName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public string CustomerCompany {
            get {
                return this.customerCompanyField;
            }
            set {
                this.customerCompanyField = value;
                this.RaisePropertyChanged("CustomerCompany");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public string CustomerJobDesc {
            get {
                return this.customerJobDescField;
            }
            set {
                this.customerJobDescField = value;
                this.RaisePropertyChanged("CustomerJobDesc");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public string CustomerEmail {
            get {
                return this.customerEmailField;
            }
            set {
                this.customerEmailField = value;
                this.RaisePropertyChanged("CustomerEmail");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=8)]
        public string CustomerAddress {
            get {
                return this.customerAddressField;
            }
            set {
                this.customerAddressField = value;
                this.RaisePropertyChanged("CustomerAddress");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public string CustomerSuburb {
            get {
                return this.customerSuburbField;
            }
            set {
                this.customerSuburbField = value;
                this.RaisePropertyChanged("CustomerSuburb");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=10)]
        public string CustomerState {
            get {
                return this.customerStateField;
            }
            set {
                this.customerStateField = value;
                this.RaisePropertyChanged("CustomerState");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public string CustomerPostCode {
            get {
                return this.customerPostCodeField;
            }
            set {
                this.customerPostCodeField = value;
                this.RaisePropertyChanged("CustomerPostCode");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=12)]
        public string CustomerCountry {
            get {
                return this.customerCountryField;
            }
            set {
                this.customerCountryField = value;
                this.RaisePropertyChanged("CustomerCountry");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public string CustomerPhone1 {
            get {
                return this.customerPhone1Field;
            }
            set {
                this.customerPhone1Field = value;
                this.RaisePropertyChanged("CustomerPhone1");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=14)]
        public string CustomerPhone2 {
            get {
                return this.customerPhone2Field;
            }
            set {
                this.customerPhone2Field = value;
                this.RaisePropertyChanged("CustomerPhone2");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public string CustomerFax {
            get {
                return this.customerFaxField;
            }
            set {
                this.customerFaxField = value;
                this.RaisePropertyChanged("CustomerFax");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=16)]
        public string CustomerURL {
            get {
                return this.customerURLField;
            }
            set {
                this.customerURLField = value;
                this.RaisePropertyChanged("CustomerURL");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public string CustomerComments {
            get {
                return this.customerCommentsField;
            }
            set {
                this.customerCommentsField = value;
                this.RaisePropertyChanged("CustomerComments");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
