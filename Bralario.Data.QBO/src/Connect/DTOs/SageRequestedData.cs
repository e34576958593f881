namespace Bralario.Connect.DTOs {
  /// <summary>
  /// What a request relayed through the broker asks the on-premise connector for. The connector
  /// names each kind after the StdConnect entity it answers with, the cloud side (SageProvider)
  /// after the accounts package's record; each pair of names shares one value, so a request sent
  /// under one name reaches the case written under the other.
  /// </summary>
  public enum SageRequestedData {
    StdConnectContact = 0,
    GetSageCustomers = StdConnectContact,
    StdConnectSuppliers = 1,
    GetSageVendors = StdConnectSuppliers,
    StdConnectInvoice = 2,
    GetSageCustomerInvoice = StdConnectInvoice,
    StdConnectPayment = 3,
    GetSageCustomerPayment = StdConnectPayment,
    StdConnectCredits = 4,
    GetSageCustomerCredit = StdConnectCredits,
    StdConnectItems = 5,
    GetSageItems = StdConnectItems,
    StdConnectTaxCodes = 6,
    GetSageTaxCodes = StdConnectTaxCodes,
    StdConnectTaxRates = 7,
    GetSageTaxRates = StdConnectTaxRates,
    StdConnectAccounts = 8,
    GetSageAccounts = StdConnectAccounts,
    StdConnectPaymentMethods = 9,
    GetSagePaymentMethods = StdConnectPaymentMethods,
    StdConnectCompanyInfo = 10,
    GetSageCompanyInfo = StdConnectCompanyInfo,
    CreateStdConnectContacts = 11,
    SendCustomer = CreateStdConnectContacts,
    CreateStdConnectSuppliers = 12,
    SendVendor = CreateStdConnectSuppliers,
    CreateStdConnectInvoices = 13,
    SendCustomerInvoice = CreateStdConnectInvoices,
    CreateStdConnectCredits = 14,
    SendCustomerCredit = CreateStdConnectCredits,
    CreateStdConnectBills = 15,
    SendSageBill = CreateStdConnectBills,
    CreateStdConnectItems = 16
  }
}
