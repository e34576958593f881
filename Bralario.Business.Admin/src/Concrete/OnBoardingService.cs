/*
 * Sets up an organisation's default lists and maintains the subscriptions and organisations that
 * mirror legacy accounts, all through one database unit of work. OnBoardAsync fills an existing
 * organisation's lists, adds a default office and optional templates, then records that it is
 * finished. AddLegacyAccountOrUpdate and UpdateLegacyAccountIfExist create or refresh subscription
 * and organisation rows from a legacy account and its offices, saving once at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Business.Admin.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using Account = Bralario.Models.Legacy.Account;
using Office = Bralario.Models.Admin.Legacy.Office;

namespace Bralario.Business.Admin.Concrete
{
    /// <summary>
    /// Sets up the default lists of an organisation through the repositories' Onboard steps, and
    /// keeps the subscriptions and organisations of imported legacy accounts. The members that
    /// nothing in this build calls refuse with NotSupportedException.
    /// </summary>
    public class OnBoardingService : IOnBoardingService
    {
        private readonly IDatabaseUnitOfWork _db;

        public OnBoardingService(IDatabaseUnitOfWork db)
        {
            _db = db;
        }

        /// <summary>
        /// Runs every Onboard step for an organisation that already exists, using its industry,
        /// country and culture (onBoard's where the organisation has none), and marks it FINISHED.
        /// Returns false when there is no such organisation.
        /// </summary>
        public bool OnBoardAsync(long orgId, OnBoard onBoard)
        {
            // An unknown id returns false before anything is changed.
            var organisation = _db.Organisations.GetById(orgId);
            if (organisation == null)
            {
                return false;
            }

            // Example: an organisation with IndustryId 0 and no address takes both the industry
            // and the country from onBoard, but keeps its own CultureId when one is set.
            long industryId = organisation.IndustryId != 0 ? organisation.IndustryId : onBoard.IndustryId;
            string country = organisation.Address != null && !string.IsNullOrEmpty(organisation.Address.Country) ? organisation.Address.Country : onBoard.Country;
            string cultureId = string.IsNullOrEmpty(organisation.CultureId) ? onBoard.CultureId : organisation.CultureId;

            // Each step writes the organisation's default rows for one list; the country feeds
            // taxes, controls, cost centres, terms and categories, and the industry feeds most of
            // the rest.
            _db.Currency.Onboard(orgId, cultureId);
            _db.TaxRules.Onboard(orgId, country);
            _db.FinancialControls.Onboard(orgId, country);
            // Security levels take the whole organisation rather than its id.
            _db.SecurityLevels.Onboard(organisation);
            _db.Roles.Onboard(orgId, industryId);
            _db.Salutations.Onboard(orgId, industryId);
            _db.ContactStatus.Onboard(orgId);
            _db.Rates.Onboard(orgId, industryId);
            _db.Overtimes.Onboard(orgId);
            _db.ProjectStatus.Onboard(orgId, industryId, false);
            _db.ProjectTypes.Onboard(orgId, industryId);
            _db.Disciplines.Onboard(orgId, industryId);
            _db.CostCentres.Onboard(orgId, industryId, country);
            _db.ExpenseTypes.Onboard(orgId, industryId);
            _db.InvoiceTerms.Onboard(orgId, industryId, country);
            _db.PaymentTypes.Onboard(orgId);
            _db.ReasonCodes.Onboard(orgId);
            _db.ProposalSuccessFactors.Onboard(orgId);
            _db.Numberings.Onboard(orgId);
            _db.TimesheetTasks.Onboard(orgId);
            _db.CommunicationCategory.Onboard(orgId, industryId, country);
            _db.DocumentTypes.Onboard(orgId, industryId);
            _db.DocumentFileTypes.Onboard(orgId);
            _db.DocumentSizes.Onboard(orgId);
            _db.DocumentScales.Onboard(orgId);
            _db.DocumentPrefixes.Onboard(orgId);
            _db.TransmittalMethods.Onboard(orgId);
            _db.TransmittalReasons.Onboard(orgId);
            // The lists are saved in one call before the office and templates are created, so a
            // failure after this point leaves them stored while the status is not yet FINISHED.
            _db.SaveChanges();

            _db.Offices.Create(_db.Offices.OnBoardingDefaultOffice(organisation));
            // Word, work-breakdown and project templates are added only when the caller asks for
            // DefaultTemplates.
            if (onBoard.DefaultTemplates)
            {
                _db.WordTemplates.Onboard(orgId, industryId, country);
                _db.WorkbreakdownTemplates.OnBoard(orgId);
                _db.Projects.OnBoardProjectTemplates(orgId);
            }

            // FINISHED is written only after every step has succeeded, and it is saved together
            // with the office and templates.
            organisation.OnBoardingStatus = WellKnownConstants.OnBoardingStatus.FINISHED.ToString();
            _db.SaveChanges();
            return true;
        }

        /// <summary>
        /// Keeps one subscription per legacy account (matched on LegacyId) and one organisation per
        /// office (matched on the office id). A new organisation gets its security levels; the
        /// rest comes with the migration. Returns false, after logging, when anything fails.
        /// </summary>
        public bool AddLegacyAccountOrUpdate(Account legacyAccount, List<Office> offices)
        {
            try
            {
                // The legacy account id is the match key, so a second call for the same account
                // updates the subscription instead of duplicating it.
                var subscription = _db.Subscriptions.GetByLegacyId(legacyAccount.Id);
                if (subscription == null)
                {
                    subscription = _db.Subscriptions.Create(s =>
                    {
                        s.LegacyId = legacyAccount.Id;
                        s.Name = legacyAccount.Name;
                        // A missing first account manager becomes an empty owner email.
                        s.OwnerEmail = legacyAccount.AccountManager1 ?? "";
                        s.Expiry = legacyAccount.ExpiresDate;
                    });
                }
                else
                {
                    // An existing subscription gets its name, expiry and active flag refreshed;
                    // its owner email keeps its value.
                    subscription.Name = legacyAccount.Name;
                    subscription.Expiry = legacyAccount.ExpiresDate;
                    subscription.IsActive = legacyAccount.IsActive;
                }

                // A null office list is treated as empty, so only the subscription is written.
                foreach (var office in offices ?? new List<Office>())
                {
                    // The office id as text is compared exactly with LegacyMultiOfficeIds: office
                    // 42 matches an organisation holding 42 and nothing else.
                    string officeIds = office.Id.ToString();
                    // When the subscription has no organisation list, no office matches and each
                    // office creates an organisation.
                    var organisation = (subscription.Organisations ?? new List<Organisation>())
                        .FirstOrDefault(o => o.LegacyMultiOfficeIds == officeIds);

                    if (organisation == null)
                    {
                        organisation = _db.Organisations.Create(o =>
                        {
                            o.Subscription = subscription;
                            o.Name = office.Name;
                            o.Slug = office.Slug;
                            o.LegacyOfficeId = office.Id;
                            o.LegacyMultiOfficeIds = officeIds;
                            o.TradingAs = office.TradingAs;
                            o.ABN = office.ABN;
                            o.Email = office.Email;
                            o.Website = office.Website;
                            o.Address.Address1 = office.Address1;
                            o.Address.Address2 = office.Address2;
                            o.Address.Town = office.Town;
                            o.Address.State = office.State;
                            o.Address.ZipCode = office.Postcode;
                        });
                        // Runs on the organisation just created, before the single SaveChanges
                        // below.
                        _db.SecurityLevels.Onboard(organisation);
                    }
                    else
                    {
                        // An existing organisation only gets its name refreshed and is
                        // reactivated; its address and other fields keep their values.
                        organisation.Name = office.Name;
                        organisation.IsActive = true;
                    }
                }

                // One save covers the subscription and every organisation.
                _db.SaveChanges();
                return true;
            }
            catch (Exception e)
            {
                TraceLogger.LogException(e);
                return false;
            }
        }

        /// <summary>
        /// Sets the active flag and expiry of the organisation with this slug and of each office's
        /// organisation. Returns true when at least one of them exists.
        /// </summary>
        public bool UpdateLegacyAccountIfExist(string slug, bool isActive, DateTime? expiryDate, List<Office> offices)
        {
            // The first update targets the given slug; offices with that same slug or an empty
            // slug are not updated again.
            bool updated = _db.Subscriptions.UpdateAccount(slug, isActive, expiryDate);
            foreach (var office in offices ?? new List<Office>())
            {
                if (!string.IsNullOrEmpty(office.Slug) && office.Slug != slug)
                {
                    // The call comes before || updated so that it still runs after an earlier
                    // success; with the operands reversed, short-circuiting would skip it.
                    // Example: when both the main slug and an office slug are found, both are
                    // updated and the result is true.
                    updated = _db.Subscriptions.UpdateAccount(office.Slug, isActive, expiryDate) || updated;
                }
            }

            // Saves even when no slug matched.
            _db.SaveChanges();
            return updated;
        }

        public bool IsAvaliableOrganisationSlug(string slug)
        {
            // Availability is checked only for a slug that passes validation.
            return _db.Organisations.IsSlugValid(slug) && _db.Organisations.IsSlugAvailable(slug);
        }

        public void AdjustSampleDates(long organisationId, double adjustment)
        {
            // Delegates directly to the organisation repository.
            _db.Organisations.AdjustSampleDates(organisationId, adjustment);
        }

        public long OnBoard(OnBoard onboard, string ownerEmail)
        {
            throw new NotSupportedException("OnBoard is not part of this build.");
        }

        public long AddOrganisationToSubscription(long subscriptionId, OnBoard onboard, string ownerEmail)
        {
            throw new NotSupportedException("AddOrganisationToSubscription is not part of this build.");
        }

        public void AddGartaNorSubscription()
        {
            throw new NotSupportedException("AddGartaNorSubscription is not part of this build.");
        }

        public List<EmailOrganisation> FindOrganisationsForEmail(string email)
        {
            throw new NotSupportedException("FindOrganisationsForEmail is not part of this build.");
        }

        public long UseSample(string slug, string country, string timezone, long productId, string email)
        {
            throw new NotSupportedException("UseSample is not part of this build.");
        }

        public void PrepareSamples()
        {
            throw new NotSupportedException("PrepareSamples is not part of this build.");
        }

        public void RecycleSamples()
        {
            throw new NotSupportedException("RecycleSamples is not part of this build.");
        }

        public void ImportSampleDocuments(long organisationId)
        {
            throw new NotSupportedException("ImportSampleDocuments is not part of this build.");
        }

        public long ResetLegacyAccount(long organisationId)
        {
            throw new NotSupportedException("ResetLegacyAccount is not part of this build.");
        }

        public void ReOnboard()
        {
            throw new NotSupportedException("ReOnboard is not part of this build.");
        }

        public void ReOnboardGartaNor()
        {
            throw new NotSupportedException("ReOnboardGartaNor is not part of this build.");
        }

        public void ReOnboardTemplates(string slug)
        {
            throw new NotSupportedException("ReOnboardTemplates is not part of this build.");
        }

        public void OnboardTransmittalReasons(string slug)
        {
            throw new NotSupportedException("OnboardTransmittalReasons is not part of this build.");
        }
    }
}
