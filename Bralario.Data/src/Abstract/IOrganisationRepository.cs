/*
 * Declares the data-access contract for organisations, covering lookup by id, slug or name,
 * creation and update, statistics and financial recalculation, configuration, logos, developer
 * access, prepared sample organisations and subscription data. Every member is abstract, so
 * storage, caching and validation belong to the implementing class. Most members are keyed either
 * by a numeric organisation id or by a string slug. Create and UpdateById take an
 * Action<Organisation> rather than a built entity, so callers pass their field changes as a
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IOrganisationRepository
    {
        OnBoardingStatus GetOnboardingStatus(string slug);
        /// <summary>
        /// Returns nothing, so callers see the recalculated values only through later reads.
        /// </summary>
        void RecalculateAllFinancialsAndStatistics(long organisationId);
        Organisation GetById(long id);
        Organisation GetPreviousMigrationBySlug(string slug);
        Organisation GetBySlug(string slug);
        List<Organisation> GetByName(string name);
        /// <summary>
        /// Takes no id: callers set the new organisation's fields inside the delegate and get the
        /// resulting entity back.
        /// </summary>
        Organisation Create(Action<Organisation> onCreated);
        Organisation UpdateById(long id, Action<Organisation> onUpdate);
        void ResetStatistics(long id);
        void UpdateStatistics(long organisationId);
        void SetZendeskUpdateById(long id);
        void SetIntercomUpdateById(long id);
        bool IsSlugAvailable(string slug);
        /// <summary>
        /// Separate from IsSlugAvailable, so a slug can be checked for form and for availability
        /// independently.
        /// </summary>
        bool IsSlugValid(string slug);
        Configuration GetConfigurationById(long id);
        Configuration UpdateConfiguration(Configuration configuration);
        /// <summary>
        /// Returns a DateTime rather than void, in the same shape as UpdateEEVTransactionDate.
        /// </summary>
        DateTime UpdateLockDate(long id, DateTime date);
        OrganisationUser GetOrganisationUserBySlugAndUserName(string slug, string userName);
        /// <summary>
        /// Keyed by the same user name as GetUserActiveOrganisations declared next to it.
        /// </summary>
        void ResetUserActiveOrganisationsCache(string userName);
        IList<OrganisationUser> GetUserActiveOrganisations(string userName);
        IList<Organisation> All();
        /// <summary>
        /// Unlike All, which returns an IList, the IQueryable result can still be filtered or
        /// projected before it is run.
        /// </summary>
        IQueryable<Organisation> AllQueryable();
        OrganisationUser GetOrganisationUserByIdAndUserName(long organisationId, string userName);
        Dictionary<string, string> DeveloperAccess();
        bool GetDeveloperAccess(string slug);
        void SetDeveloperAccess(string slug);
        void RevokeDeveloperAccess(string slug);
        /// <summary>
        /// The office ids are passed as a single string, not as a collection.
        /// </summary>
        Organisation FindLegacyOffice(long subscriptionId, string officeIds, string slug);
        long UsePreparedSampleOrganisation(string slug, string newSlug, string userName, string firstName, string lastName, string email, DateTime expiry);
        List<PreparedSample> FindPopularSampleCombinations();
        List<PreparedSample> FindPreparedSampleOrganisations();
        void AdjustSampleDates(long organisationId, double adjustment);
        /// <summary>
        /// Table and column are plain strings naming what to adjust, with the same double
        /// adjustment as AdjustSampleDates.
        /// </summary>
        void AdjustIntDates(long organisationId, double adjustment, string table, string column);
        long GetTotalStaff(long organisationId);
        SubscriptionSummary GetSubscriptionSummaryByID(long organisationId);
        void UpdateSecurity(OrganisationSecurity security);
        void UpdateExportStatus(long organisationId, string status);
        IList<ContactStaffView> GetAdmins(long organisationId);
        void UpdateLogo(long organisationId, string logoPath);
        void UpdateReportLogo(long organisationId, string logoPath);
        void RemoveLogo(long organisationId);
        string GetLogoUrl(long organisationId);
        string GetReportLogoUrl(long organisationId);
        string GetExportStatus(long organisationId);
        IList<Organisation> GetOrganisationsByUpdateDate(long subscriptionId, DateTime updateFromDate, DateTime updateToDate);
        IList<OrganisationUser> GetUserAllOrganisations(string userName);
        /// <summary>
        /// Pairs with GetOrganisationsForProjectFinancialRecalculation, which returns organisations
        /// without taking any ids.
        /// </summary>
        void RequestProjectFinancialsRecalculation(List<long> organisationIds);
        IList<Organisation> GetOrganisationsForProjectFinancialRecalculation();
        IList<Organisation> GetMultipleById(List<long> organisationIds);
        IList<Organisation> GetActiveOrganisationsForUser(string userName);
        List<Organisation> GetPreviousMigrationsBySlug(string slug);
        /// <summary>
        /// Has the same signature as GetById, so the two are interchangeable at the call site.
        /// </summary>
        Organisation GetByIdOptimised(long id);
        IList<Organisation> GetPendingIntercomSync();
        int GetEVMProgressReportingDays(long organisationId);
        IList<long> GetSampleOrganisationsList();
        IList<long> GetOrganisationPaidIncorretly();
        IList<Organisation> GetNonExpiredOrganisations();
        DateTime UpdateEEVTransactionDate(long organisationId, DateTime date);
        IList<Organisation> GetUserActiveOrganisationsByAddonType(string userName, string addonName);
    }
}
