/*
 * Declares organisation-level operations: lookups by id or slug, settings and account updates,
 * logo paths, number rules, security and status flags. It also lists the organisations a user can
 * reach. Developer access and onboarding go by slug and most other members by organisation id.
 * Several updates take a whole model with no separate id.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// Organisations: settings, logos, number rules, security and the user's organisations.
    /// </summary>
    public interface IOrganisationsService
    {
        /// <summary>
        /// Developer access is keyed by slug and returned as a string-to-string dictionary. The
        /// check, set and revoke members each act on one slug.
        /// </summary>
        Dictionary<string, string> DeveloperAccess();
        bool HasDeveloperAccess(string slug);
        void SetDeveloperAccess(string slug);
        void RevokeDeveloperAccess(string slug);
        /// <summary>
        /// Returns a CommonResult wrapper rather than a bare OrganisationUser.
        /// </summary>
        CommonResult<OrganisationUser> GetOrganisationUserBySlugAndUserName(string slug, string userName);
        Organisation GetById(long id);
        Organisation GetBySlug(string slug);
        OnBoardingStatus GetOnboardingStatus(string slug);
        void UpdateEmployeeStatus();
        OrganisationAccount GetAccount(long id);
        void RemoveLogo(long organisationId);
        string GetLogoUrl(long organisationId);
        string GetReportLogoUrl(long organisationId);
        void UpdateLogo(long organisationId, string logoPath);
        void UpdateReportLogo(long organisationId, string logoPath);
        /// <summary>
        /// Time zone, culture and language identifiers are all passed as strings.
        /// </summary>
        Organisation UpdateAdvanceSetting(long organisationId, string timeZoneId, string cultureId, string langurageId);
        Organisation Update(Organisation organisation);
        Organisation UpdateWithOfficeDetails(long organisationId, Office office);
        /// <summary>
        /// Both runs take their service credentials as arguments, and neither takes an organisation
        /// id.
        /// </summary>
        void RunZendeskUpdate(string zendeskUrl, string username, string apiToken, string locale);
        void RunIntercomUpdate(string intercomAccessToken);
        /// <summary>
        /// All returns a loaded list. AllQueryable returns an IQueryable that callers can still
        /// filter or page before it executes.
        /// </summary>
        IList<Organisation> All();
        IQueryable<Organisation> AllQueryable();
        /// <summary>
        /// One overload narrows active organisations to a user name, and the other takes no
        /// arguments.
        /// </summary>
        List<OrganisationUser> GetActiveOrganizationsForUser(string userName);
        List<OrganisationUser> GetActiveOrganizations();
        IList<ContactStaffView> GetOrganisationAdmins(long organisationId);
        DashboardSummary GetSummary(long organisationId);
        void UpdateSecurity(OrganisationSecurity security);
        void SetCurrentUserLastAccessedOrganisation(UserLastAccess userLastAccess);
        void UpdateOrganisationAccount(OrganisationAccount account);
        void UpdatePaymentGatewayDetails(OrganisationAccount account);
        /// <summary>
        /// Number rules are filtered by a string type. DeleteNumberRule also needs the type, and
        /// UpdateNumberRule takes the Numbering with no organisation id.
        /// </summary>
        Numbering GetNumberRule(long organisationId, long id);
        IList<ListItem> GetNumberRuleItems(long organisationId, string type);
        IList<Numbering> GetNumberRules(long organisationId, string type);
        IPagingList<Numbering> GetPagedNumberRules(long organisationId, string type, FilterCriteria criteria);
        void DeleteNumberRule(long organisationId, long id, string type);
        Numbering CreateNumberRule(long organisationId, Numbering numbering);
        Numbering UpdateNumberRule(Numbering numbering);
        /// <summary>
        /// Onboarding, recalculation and opening-balance statuses are passed as strings. Only
        /// UpdateOnBoardingStatus returns a bool.
        /// </summary>
        bool UpdateOnBoardingStatus(string slug, string status);
        void UpdateVAT(long id, string VAT, bool chargeVAT);
        void VerifyReader(long organisationID, long officeID, string readerHostName);
        void UpdateRescourcingRecalculationStatus(long organisationId, string status);
        void UpdateUnearnedIncomeOpeningBalanceStatus(long organisationId, string status);
        /// <summary>
        /// Filters a user's active organisations by an add-on name.
        /// </summary>
        IList<Organisation> GetUserActiveOrganisationsByAddonType(string userName, string addonName);
    }
}
