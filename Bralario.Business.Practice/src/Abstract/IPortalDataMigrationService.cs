namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Moves an organisation's old portal comments, chats and share sets into its project feeds.
    /// </summary>
    public interface IPortalDataMigrationService
    {
        void MigrateData(long organisationId);
    }
}
