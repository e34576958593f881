/*
 * Contract for onboarding organisations. It creates them from an OnBoard model with an owner
 * email, or adds them to an existing subscription, and checks slug availability. It finds
 * organisations by email and adds or updates legacy accounts with their offices. It also prepares,
 * recycles, re-dates and uses sample organisations.
 */
using Bralario.Models;
using System.Collections.Generic;


namespace Bralario.Business.Admin.Abstract
{
    public interface IOnBoardingService
    {
        /// <summary>
        /// Returns a plain bool rather than a Task, so callers get the result directly.
        /// </summary>
        bool OnBoardAsync(long orgId, OnBoard onBoard);
        long OnBoard(OnBoard onboard, string ownerEmail);
        long AddOrganisationToSubscription(long subscriptionId, OnBoard onboard, string ownerEmail);
        void AddGartaNorSubscription();

        bool IsAvaliableOrganisationSlug(string slug);

        List<EmailOrganisation> FindOrganisationsForEmail(string email);
        
        bool AddLegacyAccountOrUpdate(Bralario.Models.Legacy.Account legacyAccount, List<Bralario.Models.Admin.Legacy.Office> offices);

        bool UpdateLegacyAccountIfExist(string slug, bool isActive, System.DateTime? expiryDate, List<Bralario.Models.Admin.Legacy.Office> offices);

        long UseSample(string slug, string country, string timezone, long productId, string email);

        void PrepareSamples();

        void RecycleSamples();

        /// <summary>
        /// The adjustment is passed as a double for one organisation's sample dates.
        /// </summary>
        void AdjustSampleDates(long organisationId, double adjustment);

        void ImportSampleDocuments(long organisationId);

        long ResetLegacyAccount(long organisationId);

        void ReOnboard();

        void ReOnboardGartaNor();

        void ReOnboardTemplates(string slug);

        void OnboardTransmittalReasons(string slug);
    }
}
