/*
 * Holds the readonly dependencies of the legacy account service: units of work, repositories,
 * identity, migration, budget and subscription services.
 */
using System.Data.Entity;
using Microsoft.ApplicationInsights;
using Bralario.Business.Admin.Abstract;
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.Data.Abstract.Legacy;
using Bralario.Data.Abstract.Shared;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Logging;
using Bralario.Models.Admin;
using Bralario.Models.Legacy;
using Bralario.Models.Reports;

namespace Bralario.Business.Admin.Concrete
{
    public partial class LegacyAccountService : ILegacyAccountService
    {
        /// <summary>
        /// Legacy, database and table units of work are separate fields, and being readonly each
        /// can only be set during construction.
        /// </summary>
        private readonly ILegacyUnitOfWork _legacyUnitOfWork;
        private readonly IOnBoardingService _onboardingService;
        private readonly IDatabaseUnitOfWork _unitOfWork;
        private readonly ITableUnitOfWork _tableUnitOfWork;
        /// <summary>
        /// Field names mix underscore-prefixed and plain forms, so search for both when tracing
        /// where a dependency is used.
        /// </summary>
        private readonly IPracticeBlobContext context;
        private readonly IDemonstrationRepository demonstrationRepository;
        private readonly IUserIdentityService userIdentityService;
        private readonly IMigrationQueueRepository migrationQueue;
        private readonly IDocumentTemplateMigrator documentTemplateMigrator;
        private readonly IUpgradeRateGroupsForV4OrganisationsService upgradeRateGroupService;
        /// <summary>
        /// The transmittal queue repository is a separate dependency from the migration queue
        /// above.
        /// </summary>
        private readonly ITransmittalQueueRepository _txQueueRepository;
        private readonly ICreateAutomaticBudgetsService _createAutomaticBudgetsService;
        private readonly ISubscriptionsService _subscriptionsService;
    }
}
