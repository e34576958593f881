namespace Bralario.Business.Admin.Abstract
{
    public interface IMasterDatabaseService
    {
        /// <summary>
        /// Update master database with organisation data from organisations platform database 
        /// For testing, run SubscriptionsMaintenanceJob locally in console to update master db
        /// </summary>
        void UpdateMasterDatabase();
        /// <summary>
        /// listId selects the MailChimp list to import.
        /// </summary>
        void ImportFromMailChimp(string listId);
        /// <summary>
        /// Takes an organisation id.
        /// </summary>
        void DeleteOrganisationFromMasterDb(long id);

    }
}
