// Stand-in for the Xero.Api SDK (not served here): the accounting API client, one endpoint per
// collection under {base}/api.xro/2.0/, and the Australian payroll client under
// {base}/payroll.xro/1.0/.
using System.Linq;
using System.Net.Http;
using Xero.Api.Core.Model;
using Xero.Api.Infrastructure.Http;
using Xero.Api.Infrastructure.Interfaces;
using Xero.Api.Payroll.Australia.Model;

namespace Xero.Api
{
    public abstract class XeroApi
    {
        protected XeroApi(string baseUri, IAuthenticator auth, IConsumer consumer, IUser user, IJsonObjectMapper readMapper, IXmlObjectMapper writeMapper)
        {
            Client = new XeroHttpClient(baseUri, auth, consumer, user, readMapper, writeMapper);
        }

        protected XeroHttpClient Client { get; private set; }

        public string UserAgent
        {
            get { return Client.UserAgent; }
            set { Client.UserAgent = value; }
        }
    }
}

namespace Xero.Api.Core
{
    public class XeroCoreApi : XeroApi
    {
        private const string ApiPath = "api.xro/2.0/";

        public XeroCoreApi(string baseUri, IAuthenticator auth, IConsumer consumer, IUser user, IJsonObjectMapper readMapper, IXmlObjectMapper writeMapper)
            : base(baseUri, auth, consumer, user, readMapper, writeMapper)
        {
            // The SDK's client offers many more collections, such as bank transactions, journals
            // and purchase orders, and not every one as an updatable endpoint. Here every
            // collection gets the same updatable kind.
            Accounts = Endpoint<Account>("Accounts");
            Contacts = Endpoint<Contact>("Contacts");
            CreditNotes = Endpoint<CreditNote>("CreditNotes");
            Currencies = Endpoint<Currency>("Currencies");
            Invoices = Endpoint<Invoice>("Invoices");
            Items = Endpoint<Item>("Items");
            Payments = Endpoint<Payment>("Payments");
            TaxRates = Endpoint<TaxRate>("TaxRates");
            TrackingCategories = Endpoint<TrackingCategory>("TrackingCategories");
        }

        public XeroUpdateEndpoint<Account> Accounts { get; private set; }
        public XeroUpdateEndpoint<Contact> Contacts { get; private set; }
        public XeroUpdateEndpoint<CreditNote> CreditNotes { get; private set; }
        public XeroUpdateEndpoint<Currency> Currencies { get; private set; }
        public XeroUpdateEndpoint<Invoice> Invoices { get; private set; }
        public XeroUpdateEndpoint<Item> Items { get; private set; }
        public XeroUpdateEndpoint<Payment> Payments { get; private set; }
        public XeroUpdateEndpoint<TaxRate> TaxRates { get; private set; }
        public XeroUpdateEndpoint<TrackingCategory> TrackingCategories { get; private set; }

        /// <summary>
        /// The connected organisation, read on each access.
        /// </summary>
        public Organisation Organisation
        {
            get { return Endpoint<Organisation>("Organisation", "Organisations").Find().FirstOrDefault(); }
        }

        private XeroUpdateEndpoint<T> Endpoint<T>(string name, string collection = null)
        {
            return new XeroUpdateEndpoint<T>(Client, ApiPath + name, collection ?? name);
        }
    }
}

namespace Xero.Api.Payroll
{
    public class AustralianPayroll : XeroApi
    {
        public AustralianPayroll(string baseUri, IAuthenticator auth, IConsumer consumer, IUser user, IJsonObjectMapper readMapper, IXmlObjectMapper writeMapper)
            : base(baseUri, auth, consumer, user, readMapper, writeMapper)
        {
            // Employees are the only payroll collection here, while the SDK's Australian payroll
            // client also offers pay runs, timesheets and others.
            Employees = new XeroUpdateEndpoint<Employee>(Client, "payroll.xro/1.0/Employees", "Employees");
        }

        public XeroUpdateEndpoint<Employee> Employees { get; private set; }
    }
}
