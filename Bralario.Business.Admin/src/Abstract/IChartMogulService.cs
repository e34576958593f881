namespace Bralario.Business.Admin.Abstract
{
    /// <summary>
    /// Keeps the ChartMogul data source in line with the subscription records held here.
    /// </summary>
    public interface IChartMogulService
    {
        /// <summary>
        /// Processes a set of contacts, syncing any changes
        /// </summary>
        void Process();

        /// <summary>
        /// Clean unknown records from the legacy ChartMogul demo
        /// </summary>
        void CleanLegacyRecords();

        /// <summary>
        /// Delete all data (customers and plans) from the Chartmogul data source
        /// </summary>
        bool ClearAllChartmogulData();

        /// <summary>
        /// Delete paymentmethod, customer, plan, subcription, invoice from the Chartmogul data source
        /// </summary>
        bool ResetTestAccounts();

        /// <summary>
        /// Update email in subscription to account record and in ChartMogul
        /// </summary>
        /// <param name="subscriptionId"></param>
        bool UpdateSubscriptionEmail(long subscriptionId);
    }
}
