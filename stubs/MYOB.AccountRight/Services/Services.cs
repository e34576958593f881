// Stand-in for the MYOB AccountRight SDK (not served here): the record services that
// Bralario.Data.MyobArl uses, each bound to its route under the company file's address.
using System;
using System.Net.Http;
using MYOB.AccountRight.SDK.Communication;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Company;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.GeneralLedger;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;

namespace MYOB.AccountRight.SDK.Services.Contact
{
    /// <summary>
    /// These services offer only the synchronous list, read, add and change of MutableService; the
    /// SDK's services also delete records and have an async form of each call.
    /// </summary>
    public class CustomerService : MutableService<Customer>
    {
        /// <summary>
        /// The web request factory is handed to ServiceBase, which drops it in this stub, so every
        /// request goes through ApiRequestHandler whatever factory is given; the SDK's services
        /// send their requests through that factory, or through a default one when it is null.
        /// </summary>
        public CustomerService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Contact/Customer"; } }
    }

    public class SupplierService : MutableService<Supplier>
    {
        public SupplierService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Contact/Supplier"; } }
    }

    public class EmployeeService : MutableService<Employee>
    {
        public EmployeeService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Contact/Employee"; } }
    }
}

namespace MYOB.AccountRight.SDK.Services.GeneralLedger
{
    public class AccountService : MutableService<Account>
    {
        public AccountService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "GeneralLedger/Account"; } }
    }

    public class JobService : MutableService<Job>
    {
        public JobService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "GeneralLedger/Job"; } }
    }

    public class TaxCodeService : MutableService<TaxCode>
    {
        public TaxCodeService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "GeneralLedger/TaxCode"; } }
    }

    public class CategoryService : MutableService<Category>
    {
        public CategoryService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "GeneralLedger/Category"; } }
    }
}

namespace MYOB.AccountRight.SDK.Services.Sale
{
    public class ServiceInvoiceService : MutableService<ServiceInvoice>
    {
        public ServiceInvoiceService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Sale/Invoice/Service"; } }
    }

    public class CustomerPaymentService : MutableService<CustomerPayment>
    {
        public CustomerPaymentService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Sale/CustomerPayment"; } }
    }
}

namespace MYOB.AccountRight.SDK.Services.Purchase
{
    public class ServiceBillService : MutableService<ServiceBill>
    {
        public ServiceBillService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public override string Route { get { return "Purchase/Bill/Service"; } }
    }
}

namespace MYOB.AccountRight.SDK.Services.Company
{
    public class CompanyPreferencesService : ServiceBase
    {
        public CompanyPreferencesService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        public CompanyPreferences Get(CompanyFile cf, CompanyFileCredentials credentials)
        {
            return Send<CompanyPreferences>(HttpMethod.Get, BuildUri(cf, "Company/Preferences", null), credentials);
        }
    }

    public class AccountingPropertiesService : ServiceBase
    {
        public AccountingPropertiesService(ApiConfiguration configuration, IWebRequestFactory webRequestFactory = null, IOAuthKeyService keyService = null)
            : base(configuration, webRequestFactory, keyService) { }

        /// <summary>
        /// The id names the company file, whose address already carries it.
        /// </summary>
        public AccountingProperties Get(CompanyFile cf, Guid uid, CompanyFileCredentials credentials)
        {
            return Send<AccountingProperties>(HttpMethod.Get, BuildUri(cf, "GeneralLedger/AccountingProperties", null), credentials);
        }
    }
}
