using System.Collections.Generic;

namespace Bralario.Data.ChartMogul
{
    /// <summary>
    /// Calls the ChartMogul REST service: data sources, plans, customers, subscriptions and
    /// imported invoices.
    /// </summary>
    public interface IChartMogulRestClient
    {
        List<DataSource> GetDataSources();

        PlanCollection GetPlans();

        Customer GetCustomer(string customerUuid);

        /// <summary>
        /// Returns null when the service refuses the customer.
        /// </summary>
        Customer AddCustomer(Customer customer, DataSource dataSource);

        Customer UpdateCustomer(Customer customer);

        /// <summary>
        /// Imports the invoices for the customer and returns them with the uuids the service gave
        /// them, or null when the service refuses them.
        /// </summary>
        InvoiceCollection AddInvoice(InvoiceCollection invoices, string customerUuid);

        Invoice GetInvoice(string invoiceUuid);

        SubscriptionCollection GetSubscriptions(string customerUuid);

        bool CancelSubscription(Subscription subscription, System.DateTime cancelledAt);
    }
}
