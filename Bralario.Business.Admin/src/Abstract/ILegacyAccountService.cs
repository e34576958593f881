using Bralario.Infrastructure.Models;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;
using Bralario.Models.Legacy;
using Bralario.Models.Admin.Legacy;
using Office = Bralario.Models.Admin.Legacy.Office;
using Account = Bralario.Models.Legacy.Account;

namespace Bralario.Business.Admin.Abstract
{
    /// <summary>
    /// Imports accounts from the legacy system and migrates their data into subscription-based
    /// organisations.
    /// </summary>
    public interface ILegacyAccountService
    {
        /// <summary>
        /// Process the queue of slugs that need to be imported from the legacy system.
        /// </summary>
        void ProcessQueue();

        /// <summary>
        /// Import accounts from the secondary database.
        /// </summary>
        void ImportAccounts();

        /// <summary>
        /// Import a single account from the secondary database.
        /// </summary>
        /// <param name="slug"></param>
        /// <param name="email"></param>
        void ImportAccount(string slug, string email);

        /// <summary>
        /// Run the transfer of data for a new subcription based account.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="organisationId"></param>
        void TriggerMigration(long subscriptionId, long organisationId, string section="");

        /// <summary>
        /// Run the transfer of data for a new subcription based account.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="organisationId"></param>
        void MigrateSubscription(long subscriptionId, long organisationId, string section, out bool hadException);

        /// <summary>
        /// Run the transfer of data for a new subcription based account.
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="organisationId"></param>
        /// <param name="legacyId"></param>
        /// <param name="multiOfficeIds"></param>
        bool Migrate(long subscriptionId, long organisationId, long legacyId, string multiOfficeIds, string section = "");

        /// <summary>
        /// Migrates an account from the legacy
        /// </summary>
        void MigrateAccounts();
        /// <summary>
        /// Takes the subscription id of the migration to reset.
        /// </summary>
        void ResetMigration(long subscriptionId);
        /// <summary>
        /// Import a single account from the secondary database.
        /// </summary>
        /// <param name="slug"></param>
        long ImportAccount(string slug);

        void Final(MigrationFinal migrationFinal);

        MigrationFinal RecalculateFinal(MigrationFinal migrationFinal);

        /// <summary>
        /// PrepareFinal builds a MigrationFinal from a subscription, RecalculateFinal returns an
        /// updated one, and Final takes it.
        /// </summary>
        MigrationFinal PrepareFinal(long subscriptionId);

        /// <summary>
        /// officeIds is a single string, the same form as multiOfficeIds.
        /// </summary>
        List<Office> GetOffices(string officeIds);
        Account GetAccountByVersion4Slug(string slug);
        Account ImportAccount(Account account);

        /// <summary>
        /// These return reconciliation data for an organisation. The detail query also takes a
        /// detailType string.
        /// </summary>
        MigrationDataValidation GetMigrationReconciliationData(long organisationId);
        List<MigrationDataDetailValidation> GetMigrationReconciliationDetailData(long organisationId, string detailType);
        List< MigrationDataContractorCostError> GetReconciliationContractorCostErrors(long organisationId);
        List<Office> GetOfficesForImport(long organisationId);
        /// <summary>
        /// Returns a bool for the given subscription.
        /// </summary>
        bool PreCheckMigration(long subscriptionId);
    }
}
