/*
 * Builds a SecurityMatrix of boolean permission flags for one user in one organisation, plus a few
 * descriptive fields such as the tier name and the access level used. Each find method looks up
 * the organisation membership, sets internal-organisation and environment flags, and then picks a
 * tier from the product type. setTopLevelAccess calls setMidLevelAccess, which calls
 * setBottomLevelAccess, so each higher tier starts from the lower one and overwrites selected
 * flags. On Enterprise, per-security-level overrides stored as a JSON map of name to bool are then
 * written over the tier defaults by reflection. Most results are cached under "security_matrix_"
 * keys, so PreviewLevel, UpdatePermissions and ResetCustomisations clear matching key prefixes
 * after changing the inputs.
 */
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Linq;
using System.Reflection;
using static Bralario.L10n.Strings;
using Bralario.Business.Practice.Models;
using static Bralario.Infrastructure.WellKnownConstants;
using SecurityLevel = Bralario.Models.SecurityLevel;
using Bralario.Models.Common;

namespace Bralario.Business.Practice.Concrete
{
    /// <summary>
    /// Implements ISecurityService over one IDatabaseUnitOfWork, which supplies the data lookups
    /// and the current user name used in cache keys. The five environment booleans are fixed when
    /// the service is constructed. The find methods read the same app setting again each time they
    /// build a matrix.
    /// </summary>
    public class SecurityService : ISecurityService
    {
        /// <summary>
        /// Injected once and never replaced. Every lookup, SaveChanges call and CurrentUser read
        /// goes through it, so an instance is tied to that unit's current user.
        /// </summary>
        private IDatabaseUnitOfWork _unitOfWork;
        /// <summary>
        /// Each cached find method overwrites this just before its ApplicationDataCache lookup. It
        /// is read only at that call.
        /// </summary>
        private string _cacheMatrixKey = "";

        /// <summary>
        /// At most one of these five flags can be true, because each compares the same setting with
        /// a different literal. A missing setting leaves all five false. The tier methods read them
        /// to gate scenarios, previews, recalculation, currency and planning-board to-dos.
        /// </summary>
        private bool sandBox;
        private bool development;
        private bool beta;
        private bool preProd;
        private bool roadshow;

        /// <summary>
        /// Reads the environment setting from appSettings once per literal. The == comparison is
        /// ordinal and case-sensitive, so "Dev" matches none of the five values.
        /// </summary>
        public SecurityService(IDatabaseUnitOfWork unitOfWork)
        {
            _unitOfWork = unitOfWork;
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
                sandBox = true;
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "dev")
                development = true;
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "beta")
                beta = true;
            if(ConfigurationManager.AppSettings["SynergyEnvironment"] == "preprod")
                preProd = true;
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "roadshow")
                roadshow = true;
        }

        /// <summary>
        /// Returns the stored BaseAccessLevel of the current user's membership in the organisation
        /// with this slug. It bypasses the cache and ignores any preview level that
        /// FindForOrganisationForCurrentUser would apply.
        /// </summary>
        public long FindAccessLevel(string slug)
        {
            var organisationUser = _unitOfWork.Organisations.GetOrganisationUserBySlugAndUserName(slug, _unitOfWork.CurrentUser.UserName);
            return organisationUser.BaseAccessLevel;
        }

        /// <summary>
        /// Results are cached per slug and current user name: slug "abc" and user "user1" give the
        /// key "security_matrix_abc_user1", which PreviewLevel and UpdatePermissions clear by
        /// prefix. The factory runs only on a cache miss, so any change to permissions must clear
        /// this key or the old matrix keeps being returned. This is the only find method that
        /// applies a preview level.
        /// </summary>
        public SecurityMatrix FindForOrganisationForCurrentUser(string slug)
        {
            _cacheMatrixKey = string.Format("security_matrix_{0}_{1}", slug, _unitOfWork.CurrentUser.UserName);
            // GetOrAdd runs this lambda only when the key is absent. Whatever it returns is what
            // gets cached, including the early return for a missing or expired membership.
            return ApplicationDataCache.GetOrAdd(_cacheMatrixKey, () =>
            {
                SecurityMatrix matrix = new SecurityMatrix();
                // The membership is null when the user does not belong to the organisation. Every
                // later use is guarded by a null test until the missing/expired branch returns.
                var organisationUser = _unitOfWork.Organisations.GetOrganisationUserBySlugAndUserName(slug, _unitOfWork.CurrentUser.UserName);

                // Reads the level stored by PreviewLevel under the per-slug, per-user preview key.
                // The fallback factory supplies null, which leaves the real level in place.
                var previewLevel = ApplicationDataCache.GetOrDefault<CacheInt>(string.Format("security_matrix_preview_{0}_{1}", slug, _unitOfWork.CurrentUser.UserName), () => null);
                // The preview overwrites BaseAccessLevel on the membership object itself, so
                // everything below sees the previewed level, including the arguments passed to the
                // tier methods. IsOwner is not changed, so an owner previewing level 1 still keeps
                // owner-only flags such as SubscriptionsDelete.
                if (previewLevel != null && organisationUser != null)
                    organisationUser.BaseAccessLevel = (long)previewLevel.Value;

                // These internal-organisation flags compare the slug argument, while Migrations
                // and AnnouncementManagement below compare organisationUser.Slug.
                // ContactSubscriptionsRead is set even when the user has no membership.
                matrix.ContactSubscriptionsRead = slug == "gartanor";
                if (organisationUser != null)
                {
                    // Convert.ToInt32 on the long level throws OverflowException for values
                    // outside the int range. Example at level 7: DataFixing and ReportMaintenance
                    // are true, ContactSubscriptionsEdit is false because it needs 9, and both
                    // Restrict flags are false because 7 > 5.
                    matrix.ContactSubscriptionsEdit = matrix.ContactSubscriptionsRead && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 9;
                    matrix.DataFixing = slug == "gartanor" && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7;
                    matrix.ReportMaintenance = slug == "gartanor" && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5;
                    // The Restrict flags are true for levels 5 and below. setBottomLevelAccess
                    // reads RestrictReportResults to withhold Reports, so it has to be set before
                    // the tier call further down.
                    matrix.RestrictContactResults = slug == "gartanor" && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                    matrix.RestrictReportResults = slug == "gartanor" && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                }

                // True for the hard-coded internal slug regardless of membership or level.
                matrix.Internal = slug == "gartanor";
                matrix.MarketingDetailsRead = slug == "gartanor";
                matrix.SubscriptionComponentRead = slug == "gartanor";
                matrix.UsageStatisticsRead = slug == "gartanor";

                // Migrations, for a member of the internal organisation: level 7 and above always
                // get it, and levels 5 and 6 get it only for six hard-coded usernames compared
                // after ToLower. Below 5 never gets it.
                matrix.Migrations = false;
                if (organisationUser != null && organisationUser.Slug == "gartanor")
                {
                    if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7)
                    {
                        matrix.Migrations = true;
                    }
                    else if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5)
                    {
                        // Each name test repeats the null check, so a null Username fails the
                        // match instead of throwing.
                        if ((organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember1")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember2"))
                            || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember3")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember4"))
                            || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("migrationsaccount")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember5")))
                            matrix.Migrations = true;
                    }
                }

                // True for the internal organisation at exactly level 9, or at level 6 and above
                // for two hard-coded account names. Example: level 8 with an unlisted name gives
                // false, and so does level 10 with an unlisted name, since 10 is not 9.
                matrix.AnnouncementManagement = organisationUser != null && organisationUser.Slug == "gartanor" && (Convert.ToInt32(organisationUser.BaseAccessLevel) == 9 || (organisationUser.Username != null && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 6 && (organisationUser.Username.ToLower().Equals("announcer1") || organisationUser.Username.ToLower().Equals("announcer2"))));

                // These four environment flags are evaluated at build time and cached with the
                // matrix. A change of environment shows only once the cached entry is gone.
                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
                    matrix.Demo = true;

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "beta")
                    matrix.Beta = true;

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "preprod")
                    matrix.PreProd = true;

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "roadshow")
                    matrix.Roadshow = true;

                // A missing or expired membership stops here, before any tier is applied. Only the
                // internal, environment and subscription flags can be true in that result. Owners,
                // and members at level 9 and above, of an expired organisation still get the
                // subscription flags and Accounts.
                if (organisationUser == null || organisationUser.Expired)
                {
                    if (organisationUser != null
                        && (organisationUser.IsOwner || Convert.ToInt32(organisationUser.BaseAccessLevel) >= 9))
                    {
                        matrix.SubscriptionsRead = true;
                        matrix.SubscriptionsUpdate = true;
                        matrix.SubscriptionsAddOrganisation = true;
                        matrix.Accounts = true;

                        // Changing the owner stays with the owner alone. A level 9 non-owner gets
                        // the other four flags but not this one.
                        if (organisationUser.IsOwner)
                            matrix.SubscriptionsChangeOwner = true;
                    }
                    return matrix;
                }

                // IsTrial is set only in this find method; the other variants leave it at its
                // default.
                matrix.IsTrial = organisationUser.ProductTypeId == (long)ProductType.BusinessTrial
                    || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial
                    || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial;

                // ProductTypeId picks the tier. Professional and its trial use the bottom tier,
                // Business and its trial the mid tier, and Enterprise and its trial the top tier.
                // A product type outside these six leaves every tier flag unset.
                matrix.ProductTypeId = organisationUser.ProductTypeId;
                if (organisationUser.ProductTypeId == (long)ProductType.Professional || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial)
                {
                    setBottomLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Business || organisationUser.ProductTypeId == (long)ProductType.BusinessTrial)
                {
                    setMidLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Enterprise || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial)
                {
                    // Overrides are applied only on the Enterprise tier and only after
                    // setTopLevelAccess, so a stored override replaces the tier default rather
                    // than being replaced by it.
                    setTopLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                    List<string> overriddenPermissions = new List<string>();
                    ApplyOverridesToUser(organisationUser, matrix, ref overriddenPermissions);
                }
                return matrix;
            });
        }

        /// <summary>
        /// Builds the same kind of matrix for a named user, cached as
        /// "security_matrix__username_{slug}_{user}". The double underscore keeps these keys out of
        /// the "security_matrix_{slug}" prefix clears; UpdatePermissions and ResetCustomisations
        /// clear them separately. No preview level is read, IsTrial is not set, and the expired
        /// branch can grant only Accounts.
        /// </summary>
        public SecurityMatrix FindForOrganisationForUser(string slug, string userName)
        {
            _cacheMatrixKey = string.Format("security_matrix__username_{0}_{1}", slug, userName);
            return ApplicationDataCache.GetOrAdd(_cacheMatrixKey, () =>
            {
                SecurityMatrix matrix = new SecurityMatrix();
                var organisationUser = _unitOfWork.Organisations.GetOrganisationUserBySlugAndUserName(slug, userName);

                // Each level-based internal flag carries its own null check. With no membership
                // those flags are false, while the slug-only flags such as Internal stay true for
                // the internal slug.
                matrix.ContactSubscriptionsRead = slug == "gartanor";
                // The long level is compared directly here without Convert.ToInt32. The lines
                // below convert it before comparing.
                matrix.ContactSubscriptionsEdit = matrix.ContactSubscriptionsRead && organisationUser != null && organisationUser.BaseAccessLevel >= 9;
                matrix.DataFixing = slug == "gartanor" && organisationUser != null && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7;
                matrix.Internal = slug == "gartanor";
                matrix.ReportMaintenance = slug == "gartanor" && organisationUser != null && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5;
                matrix.MarketingDetailsRead = slug == "gartanor";
                matrix.RestrictContactResults = slug == "gartanor" && organisationUser != null && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                matrix.RestrictReportResults = slug == "gartanor" && organisationUser != null && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                matrix.SubscriptionComponentRead = slug == "gartanor";
                matrix.UsageStatisticsRead = slug == "gartanor";
                matrix.Migrations = false;
                // Same Migrations rule as the current-user variant. The six names are checked in a
                // different order, which does not change the result.
                if (organisationUser != null && organisationUser.Slug == "gartanor")
                {
                    if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7)
                    {
                        matrix.Migrations = true;
                    }
                    else if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5)
                    {
                        if ((organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember3")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember1"))
                                || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember2")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember5"))
                                || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("migrationsaccount")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember4")))
                        {
                            matrix.Migrations = true;
                        }
                    }
                }

                // Same rule as the current-user variant: exactly level 9, or level 6 and above for
                // the two hard-coded names.
                matrix.AnnouncementManagement = organisationUser != null && organisationUser.Slug == "gartanor" && (Convert.ToInt32(organisationUser.BaseAccessLevel) == 9 || (organisationUser.Username != null && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 6 && (organisationUser.Username.ToLower().Equals("announcer1") || organisationUser.Username.ToLower().Equals("announcer2"))));

                // Read from the setting at build time, not from the constructor fields; both come
                // from the same app setting.
                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
                {
                    matrix.Demo = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "beta")
                {
                    matrix.Beta = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "preprod")
                {
                    matrix.PreProd = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "roadshow")
                {
                    matrix.Roadshow = true;
                }

                // For a missing or expired membership only Accounts can be granted, to owners or
                // to level 9 and above. Unlike the current-user variant, the subscription flags
                // stay unset.
                if (organisationUser == null || organisationUser.Expired)
                {
                    matrix.Accounts = organisationUser != null && (organisationUser.IsOwner || Convert.ToInt32(organisationUser.BaseAccessLevel) >= 9);
                    return matrix;
                }

                // Tier selection matches the current-user variant. Overrides come from the
                // security level named on the user's contact record.
                matrix.ProductTypeId = organisationUser.ProductTypeId;
                if (organisationUser.ProductTypeId == (long)ProductType.Professional || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial)
                {
                    setBottomLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Business || organisationUser.ProductTypeId == (long)ProductType.BusinessTrial)
                {
                    setMidLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Enterprise || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial)
                {
                    setTopLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                    List<string> overriddenPermissions = new List<string>();
                    ApplyOverridesToUser(organisationUser, matrix, ref overriddenPermissions);
                }
                return matrix;
            });
        }

        /// <summary>
        /// Looks the organisation up by id instead of slug and caches the result as
        /// "security_matrix__id_{id}_{user}". With no slug argument, every internal-organisation
        /// flag tests organisationUser.Slug and is false when there is no membership. PreviewLevel
        /// clears all id-keyed entries, but this variant does not read the preview level itself.
        /// </summary>
        public SecurityMatrix FindForOrganisationByIdForCurrentUser(long organistaionId)
        {
            _cacheMatrixKey = string.Format("security_matrix__id_{0}_{1}", organistaionId.ToString(), _unitOfWork.CurrentUser.UserName);
            return ApplicationDataCache.GetOrAdd(_cacheMatrixKey, () =>
            {
                SecurityMatrix matrix = new SecurityMatrix();
                var organisationUser = _unitOfWork.Organisations.GetOrganisationUserByIdAndUserName(organistaionId, _unitOfWork.CurrentUser.UserName);

                matrix.ContactSubscriptionsRead = organisationUser != null && organisationUser.Slug == "gartanor";
                // When organisationUser is null, ContactSubscriptionsRead is false and && stops
                // before BaseAccessLevel is read. That is why this line needs no null check of its
                // own.
                matrix.ContactSubscriptionsEdit = matrix.ContactSubscriptionsRead && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 9;
                matrix.DataFixing = organisationUser != null && organisationUser.Slug == "gartanor" && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7;
                matrix.Internal = organisationUser != null && organisationUser.Slug == "gartanor";
                matrix.ReportMaintenance = organisationUser != null && organisationUser.Slug == "gartanor" && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5;
                matrix.MarketingDetailsRead = organisationUser != null && organisationUser.Slug == "gartanor";
                matrix.RestrictContactResults = organisationUser != null && organisationUser.Slug == "gartanor" && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                matrix.RestrictReportResults = organisationUser != null && organisationUser.Slug == "gartanor" && !(Convert.ToInt32(organisationUser.BaseAccessLevel) > 5);
                matrix.SubscriptionComponentRead = organisationUser != null && organisationUser.Slug == "gartanor";
                matrix.UsageStatisticsRead = organisationUser != null && organisationUser.Slug == "gartanor";
                matrix.Migrations = false;
                // Same Migrations rule as the slug-based variants, applied through
                // organisationUser.Slug.
                if (organisationUser != null && organisationUser.Slug == "gartanor")
                {
                    if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 7)
                    {
                        matrix.Migrations = true;
                    }
                    else if (Convert.ToInt32(organisationUser.BaseAccessLevel) >= 5)
                    {
                        if ((organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember3")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember1"))
                                || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember2")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember5"))
                                || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("migrationsaccount")) || (organisationUser.Username != null && organisationUser.Username.ToLower().Equals("staffmember4")))
                        {
                            matrix.Migrations = true;
                        }
                    }
                }

                // Same AnnouncementManagement rule: exactly level 9, or level 6 and above for the
                // two hard-coded names.
                matrix.AnnouncementManagement = organisationUser != null && organisationUser.Slug == "gartanor" && (Convert.ToInt32(organisationUser.BaseAccessLevel) == 9 || (organisationUser.Username != null && Convert.ToInt32(organisationUser.BaseAccessLevel) >= 6 && (organisationUser.Username.ToLower().Equals("announcer1") || organisationUser.Username.ToLower().Equals("announcer2"))));

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
                {
                    matrix.Demo = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "beta")
                {
                    matrix.Beta = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "preprod")
                {
                    matrix.PreProd = true;
                }

                if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "roadshow")
                {
                    matrix.Roadshow = true;
                }

                // Missing or expired membership: only Accounts, as in the username variant.
                if (organisationUser == null || organisationUser.Expired)
                {
                    matrix.Accounts = organisationUser != null && (organisationUser.IsOwner || Convert.ToInt32(organisationUser.BaseAccessLevel) >= 9);
                    return matrix;
                }

                matrix.ProductTypeId = organisationUser.ProductTypeId;
                if (organisationUser.ProductTypeId == (long)ProductType.Professional || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial)
                {
                    setBottomLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Business || organisationUser.ProductTypeId == (long)ProductType.BusinessTrial)
                {
                    setMidLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                }
                if (organisationUser.ProductTypeId == (long)ProductType.Enterprise || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial)
                {
                    setTopLevelAccess(matrix, Convert.ToInt32(organisationUser.BaseAccessLevel), organisationUser.IsOwner);
                    List<string> overriddenPermissions = new List<string>();
                    ApplyOverridesToUser(organisationUser, matrix, ref overriddenPermissions);
                }
                return matrix;
            });
        }

        /// <summary>
        /// Builds an uncached matrix for a given level and owner flag. The current user's
        /// membership is used only to choose the tier and to stop early for a missing or expired
        /// organisation. No internal-organisation flags, Demo/Beta/PreProd/Roadshow flags or
        /// overrides are applied, so RestrictReportResults stays false and Reports depends on the
        /// level alone. UpdatePermissions compares edited matrices against this baseline.
        /// </summary>
        public SecurityMatrix FindForOrganisationForAccessLevel(string slug, int accessLevel, bool isOwner)
        {
            var matrix = new SecurityMatrix();
            // Uses the current user's name, not the level being described, so the tier follows the
            // caller's own membership of the organisation.
            var organisationUser = _unitOfWork.Organisations.GetOrganisationUserBySlugAndUserName(slug, _unitOfWork.CurrentUser.UserName);
            // Set before the early return so a missing or expired membership still reports
            // Accounts. setBottomLevelAccess later recomputes it with the same expression.
            matrix.Accounts = isOwner || accessLevel >= 9;

            if (organisationUser == null || organisationUser.Expired)
            {
                return matrix;
            }

            matrix.ProductTypeId = organisationUser.ProductTypeId;
            if (organisationUser.ProductTypeId == (long)ProductType.Professional || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial)
            {
                setBottomLevelAccess(matrix, accessLevel, isOwner);
            }
            if (organisationUser.ProductTypeId == (long)ProductType.Business || organisationUser.ProductTypeId == (long)ProductType.BusinessTrial)
            {
                setMidLevelAccess(matrix, accessLevel, isOwner);
            }
            if (organisationUser.ProductTypeId == (long)ProductType.Enterprise || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial)
            {
                setTopLevelAccess(matrix, accessLevel, isOwner);
            }

            return matrix;
        }

        /// <summary>
        /// Works like FindForOrganisationForAccessLevel but takes a SecurityLevel record. On
        /// Enterprise it also applies that level's stored overrides and reports their names through
        /// overriddenPermissions. The out list is created first, so callers get an empty list
        /// rather than null on the early return and on the lower tiers.
        /// </summary>
        public SecurityMatrix FindForForAccessLevel(string slug, SecurityLevel securityLevel, bool isOwner, out List<string> overriddenPermissions)
        {
            overriddenPermissions = new List<string>();

            var matrix = new SecurityMatrix();
            var organisationUser = _unitOfWork.Organisations.GetOrganisationUserBySlugAndUserName(slug, _unitOfWork.CurrentUser.UserName);
            // Accounts again comes before the early return. Its level is taken from the
            // SecurityLevel record, not from the membership.
            matrix.Accounts = isOwner || securityLevel.BaseAccessLevel >= 9;

            if (organisationUser == null || organisationUser.Expired)
            {
                return matrix;
            }

            matrix.ProductTypeId = organisationUser.ProductTypeId;
            if (organisationUser.ProductTypeId == (long)ProductType.Professional || organisationUser.ProductTypeId == (long)ProductType.ProfessionalTrial)
            {
                // Uses an explicit (int) cast rather than the Convert.ToInt32 used by the find
                // methods. In an unchecked context the cast truncates an out-of-range long instead
                // of throwing.
                setBottomLevelAccess(matrix, (int)securityLevel.BaseAccessLevel, isOwner);
            }
            if (organisationUser.ProductTypeId == (long)ProductType.Business || organisationUser.ProductTypeId == (long)ProductType.BusinessTrial)
            {
                setMidLevelAccess(matrix, (int)securityLevel.BaseAccessLevel, isOwner);
            }
            if (organisationUser.ProductTypeId == (long)ProductType.Enterprise || organisationUser.ProductTypeId == (long)ProductType.EnterpriseTrial)
            {
                setTopLevelAccess(matrix, (int)securityLevel.BaseAccessLevel, isOwner);
                // Passes the membership's Id as the organisation id, together with this security
                // level's Id. The stored overrides are then written over the top-tier defaults,
                // and each key applied is added to the out list.
                ApplyOverridesToAccessLevel(organisationUser.Id, securityLevel.Id, matrix, ref overriddenPermissions);
            }

            return matrix;
        }

        /// <summary>
        /// Lets the current user view the organisation as if at another level. The level is cached
        /// with a lifetime of 5 passed to SetMinutes, under the per-slug, per-user key that
        /// FindForOrganisationForCurrentUser reads on its next rebuild.
        /// </summary>
        public void PreviewLevel(string slug, int accessLevel)
        {
            ApplicationDataCache.SetMinutes(
                string.Format("security_matrix_preview_{0}_{1}", slug, _unitOfWork.CurrentUser.UserName),
                new CacheInt()
                {
                    Value = accessLevel
                },
                5);

            // Cached matrices must be dropped here, or the preview would not show until they left
            // the cache. The prefix ends in an underscore, so it matches the
            // "security_matrix_{slug}_{user}" entries of every user of that slug. It does not
            // match the preview entry just stored, whose key continues with "preview_".
            ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", slug));
            // Id-keyed entries carry no slug, so the id-keyed matrices of every organisation and
            // user are cleared. Username-keyed entries are left alone; that variant does not read
            // previews.
            ApplicationDataCache.ClearStartsWith("security_matrix__id_");
        }

        /// <summary>
        /// Stores, for one security level, only those bool permissions that differ from the level's
        /// tier defaults, as a JSON map of name to bool that replaces any earlier override.
        /// Example: a level 6 Business default has ProjectDelete true. If updatedMatrix has it
        /// false and every other flag equal, the stored map holds just ProjectDelete: false. A flag
        /// set back to its default drops out of the map on the next save.
        /// </summary>
        public void UpdatePermissions(long organisationId, long securityLevelId, SecurityMatrix updatedMatrix)
        {
            // Throws ValidationException with the localised RecordNotFound text when no level is
            // found for this organisation id and level id.
            SecurityLevel securityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, securityLevelId);
            if (null == securityLevel)
                throw new ValidationException(RecordNotFound);
            var organisation = _unitOfWork.Organisations.GetById(organisationId);

            // The baseline uses the level's BaseAccessLevel with isOwner false. Its tier follows
            // the current user's membership of this organisation. It carries no
            // internal-organisation flags, environment flags or existing overrides.
            var existingMatrix = FindForOrganisationForAccessLevel(organisation.Slug, (int)securityLevel.BaseAccessLevel, false);
            if (null == existingMatrix)
                throw new ValidationException("Invalid access level");

            // Reflection compares every public property whose type is exactly bool between the two
            // matrices; bool? and other types are skipped. For each property that differs it keeps
            // the name and the updated value.
            List<KeyValuePair<string, bool>> overriddenPermissions = updatedMatrix.GetType().GetProperties()
                .Where(eachProp => eachProp.PropertyType == typeof(bool) && (bool)eachProp.GetValue(updatedMatrix) != (bool)eachProp.GetValue(existingMatrix))
                .Select(eachProp => new KeyValuePair<string, bool>(eachProp.Name, (bool)eachProp.GetValue(updatedMatrix))).ToList();

            // Copied into a dictionary so ToJson produces an object keyed by property name.
            // ApplyOverridesToAccessLevel reads that form back with FromJson<Dictionary<string,
            // bool>>.
            var permissionOverride = new Dictionary<string, bool>();
            foreach (var eachPair in overriddenPermissions)
            {
                permissionOverride.Add(eachPair.Key, eachPair.Value);
            }

            // The saved map affects find results only on the Enterprise tier, since that is the
            // only tier whose find paths apply overrides.
            securityLevel.PermissionsOverride = permissionOverride.ToJson();
            // Saved before the cache clears, so any matrix rebuilt after them reads the new
            // override.
            _unitOfWork.SaveChanges();

            // Clears every cached form of this organisation's matrices. The allowed-permissions
            // and username prefixes each need their own call, because "security_matrix_" plus the
            // slug does not match keys that continue with "allowed_" or a second underscore.
            ApplicationDataCache.ClearStartsWith("security_matrix_" + organisation.Slug);
            ApplicationDataCache.ClearStartsWith("security_matrix_allowed_permissions_" + organisation.Slug);
            ApplicationDataCache.ClearStartsWith("security_matrix__username_" + organisation.Slug + "_");
            ApplicationDataCache.ClearStartsWith("security_matrix__id_" + organisationId + "_");
        }

        /// <summary>
        /// Username-keyed cached matrices are cleared here, together with the current-user and
        /// id-keyed matrices of this organisation.
        /// </summary>
        public void ResetCustomisations(long organisationId)
        {
            // Every security level of the organisation loses its override, so all find methods
            // fall back to tier defaults. ApplyOverridesToAccessLevel skips a null or blank
            // PermissionsOverride.
            foreach (var level in _unitOfWork.SecurityLevels.All(organisationId))
            {
                level.PermissionsOverride = null;
            }
            // Saved before the cache is cleared, so matrices rebuilt afterwards see no overrides.
            _unitOfWork.SaveChanges();
            // This prefix has no slug, so username-keyed matrices of every organisation are
            // cleared.
            ApplicationDataCache.ClearStartsWith("security_matrix__username");
            // The organisation is loaded only to get its slug for the next prefix.
            var organisation = _unitOfWork.Organisations.GetById(organisationId);
            ApplicationDataCache.ClearStartsWith(string.Format("security_matrix_{0}_", organisation.Slug));
            ApplicationDataCache.ClearStartsWith("security_matrix__id_" + organisationId + "_");
        }

        /// <summary>
        /// Sets the Professional-tier defaults, which are also the starting point of the other two
        /// tiers because setMidLevelAccess calls this first. The level-derived flags show the scale
        /// the code uses: IsManagerLevel from 5, IsProjectManagerOrHigher from 6, Director at
        /// exactly 7, Administrator at exactly 9. Several flags test "== 7 || == 9", which leaves
        /// level 8 out. Example: level 8 gets Settings (&gt;= 7) but not OrganisationConfiguration,
        /// RatesRead or StaffCreate.
        /// </summary>
        private void setBottomLevelAccess(SecurityMatrix matrix, int accessLevel, bool isOwner)
        {
            // The higher tiers add BusOrAbove or EntOrAbove and replace ProductLevel, while
            // ProOrAbove stays true for all three tiers.
            matrix.ProOrAbove = true;
            matrix.ProductLevel = "Pro";

            // Owners get Accounts and the subscription flags at any level. A level 9 non-owner
            // gets all of them except SubscriptionsDelete and SubscriptionsChangeOwner.
            matrix.Accounts = isOwner || accessLevel >= 9;
            matrix.Settings = accessLevel >= 7;
            // OrganisationConfiguration needs exactly 7 or 9, while Settings opens at 7, so level
            // 8 has Settings without configuration.
            matrix.OrganisationConfiguration = accessLevel == 7 || accessLevel == 9;

            // Folder-template and document security levels are off at this tier; setMidLevelAccess
            // opens them from level 7.
            matrix.FolderTemplateSecurityLevel = false;
            matrix.DocumentSecurityLevel = false;

            matrix.SubscriptionsRead = isOwner || accessLevel == 9;
            matrix.SubscriptionsUpdate = isOwner || accessLevel == 9;
            matrix.SubscriptionsAddOrganisation = isOwner || accessLevel == 9;
            matrix.SubscriptionsDelete = isOwner;
            matrix.SubscriptionsChangeOwner = isOwner;

            // These come from the constructor's environment fields, so they depend on where the
            // service runs rather than on the user. Scenarios is on in dev, beta or preprod;
            // Mockups only in dev.
            matrix.Scenarios = development || beta || preProd;
            matrix.Mockups = development;
            matrix.Administrator = accessLevel == 9;

            matrix.Director = accessLevel == 7;
            // Copies the level the flags were computed from, which is the previewed level when a
            // preview is active.
            matrix.BaseAccessLevel = accessLevel;
            matrix.IsManagerLevel = accessLevel >= 5;
            // IsManagerLevel and IsUserLevel split at 5, so exactly one of them is true.
            matrix.IsUserLevel = accessLevel < 5;
            matrix.IsProjectManagerOrHigher = accessLevel >= 6;

            // ReadSettings needs 8 although Settings opens at 7. At this tier SharePoint settings
            // stay off; setMidLevelAccess opens them from 7.
            matrix.ReadSettings = accessLevel >= 8;
            matrix.ReadSharepointSettings = false;
            // TransmittalReasonRead copies Everyone further down, so Everyone has to be set before
            // that line.
            matrix.Everyone = accessLevel >= 1;

            // Integrations is for exactly level 9, not above it.
            matrix.Integrations = accessLevel == 9;

            // Document actions are granted unconditionally at this tier, even at level 0.
            matrix.DocumentCreate = true;
            matrix.DocumentRead = true;
            matrix.DocumentEdit = true;
            matrix.DocumentDelete = true;
            matrix.DocumentCheckout = true;
            matrix.DocumentShare = true;

            // OfficeRead is set from level 8 here, but it is reassigned to true near the end of
            // this method, and that later value is the one kept.
            matrix.OfficeRead = accessLevel >= 8;
            matrix.OfficeCreate = accessLevel >= 8;

            // The "> 0" tests exclude level 0. A member at level 0 keeps only unconditional flags
            // such as Timesheets and the Document* actions.
            matrix.Reminders = accessLevel > 0;

            matrix.ChangeOrganisationLoginOptions = false;

            // Timesheets and the leaderboard are open to every level. The all-staff summary needs
            // 9.
            matrix.Timesheets = true;
            matrix.TimesheetLeaderboard = true;
            matrix.TimesheetSummaryAllStaff = accessLevel >= 9;

            // Rates flags need exactly 7 or 9. RatesVariations copies RatesCreate, so it has to
            // come after it.
            matrix.RatesCreate = accessLevel == 7 || accessLevel == 9;
            matrix.RatesRead = accessLevel == 7 || accessLevel == 9;
            matrix.RatesDelete = accessLevel == 7 || accessLevel == 9;
            matrix.RatesEdit = accessLevel == 7 || accessLevel == 9;
            matrix.RatesVariations = matrix.RatesCreate;
            matrix.RatesInspection = false;
            matrix.RatesSubProjectVariations = false;
            // RatesProjectVariations starts at 5, but ProjectCanChangeRates needs more than 5, so
            // level 5 gets only the first.
            matrix.RatesProjectVariations = accessLevel >= 5;
            matrix.ProjectCanChangeRates = accessLevel > 5;

            matrix.RateGroupsCreate = false;

            // StaffNotes uses >= 7 and so includes level 8, while the staff create, edit, delete,
            // cost, rate and audit flags need exactly 7 or 9.
            matrix.StaffRead = accessLevel > 0;
            matrix.StaffCreate = accessLevel == 7 || accessLevel == 9;
            matrix.StaffEdit = accessLevel == 7 || accessLevel == 9;
            matrix.StaffDelete = accessLevel == 7 || accessLevel == 9;
            matrix.StaffCanEditCosts = accessLevel == 7 || accessLevel == 9;
            matrix.StaffCanEditRates = accessLevel == 7 || accessLevel == 9;
            matrix.StaffExportToExcel = false;
            matrix.StaffAudit = accessLevel == 7 || accessLevel == 9;
            matrix.StaffTypeView = false;
            matrix.StaffNotes = accessLevel >= 7;
            matrix.StaffAttributes = false;
            matrix.StaffCalculatedCosts = false;

            // Only in dev, beta, sandbox or preprod, and only at level 9 and above, can a user
            // preview another level. The Preview* flags below choose which levels are offered,
            // each requiring at least that level.
            matrix.StaffPreviewAccessLevel = (development || beta || sandBox || preProd) && accessLevel >= 9;
            matrix.PreviewUser = accessLevel >= 1;
            matrix.PreviewAssistantManager = accessLevel >= 5;
            matrix.PreviewProjectManager = accessLevel >= 6;
            matrix.PreviewDirector = accessLevel >= 7;
            // Importing staff needs 9, while importing contacts and projects opens at 8.
            matrix.ImportStaffs = accessLevel >= 9;

            // Leave is off at this tier and in the mid tier; setTopLevelAccess opens it from level
            // 1.
            matrix.LeaveAdmin = false;
            matrix.LeaveRead = false;
            matrix.LeaveCreate = false;
            matrix.LeaveEdit = false;

            // Contact create, edit and delete need level 1, the same as read (> 0). Audit needs 6,
            // import 8 and merge 9.
            matrix.ContactRead = accessLevel > 0;
            matrix.ContactCreate = accessLevel >= 1;
            matrix.ContactEdit = accessLevel >= 1;
            matrix.ContactDelete = accessLevel >= 1;
            matrix.ContactSubOffices = false;
            matrix.ContactDocuments = true;
            matrix.ContactNotes = true;
            matrix.ContactAudit = accessLevel >= 6;
            matrix.ImportContacts = accessLevel >= 8;
            matrix.ExportContactsToExcel = false;
            matrix.MergeContacts = accessLevel >= 9;

            // Project creation and editing start at 5, deletion at 6.
            matrix.ProjectCreate = accessLevel >= 5;
            matrix.ProjectRead = accessLevel > 0;
            matrix.ProjectBreadcrumbLink = accessLevel == 7 || accessLevel == 9;
            matrix.ProjectForecasting = false;
            matrix.ProjectPerformance = false;
            matrix.ProjectSchedule = false;

            matrix.UnearnedIncomeTracking = false;

            matrix.PlanningBoardProjectPlanning = false;
            matrix.PlanningBoardResourcePlanning = false;
            matrix.PlanningBoardRevenueForecasting = false;

            matrix.ShowToDosOnPlanningBoard = false;

            matrix.ProjectEdit = accessLevel >= 5;
            matrix.ProjectDelete = accessLevel >= 6;
            matrix.ProjectCanChangeOffice = accessLevel >= 8;
            matrix.ProjectCanChangeStatus = accessLevel > 5;
            matrix.ProjectCanNonProjectManagerSeeCosts = false;
            matrix.ProjectCanProjectManagerSeeCosts = false;
            matrix.ProjectPhaseManage = false;
            matrix.ProjectPhases = false;
            matrix.ProjectBudgets = false;
            matrix.ProjectMilestones = false;
            matrix.ProjectTaskResources = false;
            matrix.ProjectBudgetRead = false;
            matrix.ProjectBudgetEdit = false;
            matrix.ProjectPlanRead = false;
            matrix.ProjectPlanEdit = false;
            // Financial visibility widens with level: actuals need exactly 7 or 9, profit more
            // than 5, and summary figures and WIP more than 1. Example: level 2 sees
            // ProjectSummaryFinancials but not ProjectProfit.
            matrix.ProjectActuals = accessLevel == 7 || accessLevel == 9;
            matrix.ProjectProfit = accessLevel > 5;
            matrix.ProjectSummaryFinancials = accessLevel > 1;
            matrix.ProjectWIP = accessLevel > 1;
            matrix.ProjectBulkUpdateFavorites = false;
            matrix.ProjectRestrictedToContacts = false;
            matrix.ProjectCreateStatus = false;
            matrix.ProjectCreateTypes = accessLevel >= 8;
            matrix.ProjectLocation = false;
            matrix.ProjectArchive = false;
            matrix.ProjectTeamSecurity = false;
            matrix.ProjectConstructionValues = false;
            matrix.ProjectCheckLists = false;
            matrix.ProjectContractorRates = false;
            // Writing off WIP needs 6, while transferring WIP needs only more than 1.
            matrix.ProjectWIPWriteOff = accessLevel >= 6;
            matrix.ProjectWIPWriteOffReasons = false;
            matrix.ProjectWIPTransfer = accessLevel > 1;
            matrix.ProjectCustomFields = false;
            matrix.ProjectUnallocatedCosts = false;
            matrix.ProjectDocuments = accessLevel > 1;
            // Transactions can be seen at 5. Approve, write-off, query and lock need more than 5,
            // and delete and force-approve need 9 and above.
            matrix.ProjectTransactions = accessLevel >= 5;
            matrix.ProjectTransactionApprove = accessLevel > 5;
            matrix.ProjectTransactionWriteOff = accessLevel > 5;
            matrix.ProjectTransactionQuery = accessLevel > 5;
            matrix.ProjectTransactionLock = accessLevel > 5;
            matrix.ProjectTransactionsDelete = accessLevel >= 9;
            matrix.ProjectTransactionForceApprove = accessLevel >= 9;//as per Solutions Team request, default to false for Level 6
            matrix.ProjectStatusChange = accessLevel >= 6;
            matrix.ProjectInvoice = accessLevel >= 5;
            // Not level-based: recalculation is offered to every level in dev, beta, sandbox and
            // preprod.
            matrix.ProjectRecalculateFinancials = development || beta || sandBox || preProd;

            matrix.ProjectSubmittals = accessLevel > 5;
            matrix.ProjectDetailsWorkBreakdownLinks = false;

            matrix.ImportProjects = accessLevel >= 8;
            matrix.ProjectPrebill = false;
            // Editing the work breakdown needs 5, while ProjectWorkbreakdownRead below needs only
            // 1.
            matrix.ProjectCanEditWorkBreakdown = accessLevel >= 5;
            matrix.WorkBreakdownViews = accessLevel >= 5;
            matrix.WorkBreakdownAddOrEditStage = accessLevel >= 5;
            matrix.WorkBreakdownAddPhases = false;

            matrix.ProjectWorkbreakdownRead = accessLevel >= 1;

            // Stages and tasks are on for every level here; setMidLevelAccess changes both to
            // level 2 and above. Creating, editing and deleting them needs 5, and reading needs 1.
            matrix.ProjectStages = true;
            matrix.ProjectStagesCreate = accessLevel >= 5;
            matrix.ProjectStagesEdit = accessLevel >= 5;
            matrix.ProjectStagesRead = accessLevel >= 1;
            matrix.ProjectStagesDelete = accessLevel >= 5;

            matrix.ProjectTasks = true;
            matrix.ProjectTasksCreate = accessLevel >= 5;
            matrix.ProjectTasksEdit = accessLevel >= 5;
            matrix.ProjectTasksRead = accessLevel >= 1;
            matrix.ProjectSetStaffProgress = accessLevel >= 1;
            matrix.ProjectTasksDelete = accessLevel >= 5;
            matrix.ProjectAudit = accessLevel >= 6;
            matrix.ProjectCommunications = false;
            matrix.ProjectStatistics = accessLevel >= 1;
            // AssignToTasks needs 9 even though task creation starts at 5.
            matrix.AssignToTasks = accessLevel >= 9;

            matrix.ProjectContactExportToExcel = false;
            matrix.ProjectMap = false;

            matrix.TransactionActualCost = accessLevel == 7 || accessLevel == 9;

            matrix.ProjectTemplatesRead = false;
            matrix.ProjectTemplatesCreate = false;
            matrix.ProjectTemplatesEdit = false;
            matrix.ProjectTemplatesDelete = false;
            matrix.ProjectTemplatesApply = false;

            // ProjectFinancials and most of its parts need 6. Actual costs need exactly 7 or 9,
            // and break-even cost needs 9 and above.
            matrix.ProjectFinancials = accessLevel >= 6;
            matrix.ProjectFinancialsActualCosts = accessLevel == 7 || accessLevel == 9;
            matrix.ProjectFinancialsGrossProfit = accessLevel >= 6;
            matrix.ProjectFinancialsMarkUpProfit = accessLevel >= 6;
            matrix.ProjectFinancialsBreakEvenCost = accessLevel >= 9;
            matrix.ProjectFinancialsBudgetCost = accessLevel >= 6;
            matrix.ProjectFinancialsWIP = accessLevel >= 6;
            matrix.ProjectFinancialsInvoice = accessLevel >= 6;
            matrix.ProjectFinacialsCappedRate = accessLevel >= 6;

            // Office expenses can be read from 1 and changed from 5.
            matrix.OfficeExpensesRead = accessLevel >= 1;
            matrix.OfficeExpensesCreate = accessLevel >= 5;
            matrix.OfficeExpensesEdit = accessLevel >= 5;
            matrix.OfficeExpensesDelete = accessLevel >= 5;

            // Invoice work begins at 5: create, delete drafts, share, edit and read. Finalising,
            // cancelling, credits, discounts and audit need 6. Modifying and deleting cancelled
            // invoices need 7.
            matrix.InvoicesCreate = accessLevel >= 5;
            matrix.InvoicesDeleteDraft = accessLevel >= 5;
            matrix.InvoicesDeleteCancelled = accessLevel >= 7;

            matrix.InvoicesShare = accessLevel >= 5;
            matrix.InvoicesEdit = accessLevel >= 5;
            matrix.InvoicesRead = accessLevel >= 5;
            matrix.InvoicesFinalise = accessLevel >= 6;
            matrix.InvoiceModify = accessLevel >= 7;
            matrix.InvoiceCancel = accessLevel >= 6;
            matrix.InvoicesPrebill = false;
            matrix.InvoicesCredit = accessLevel >= 6;
            matrix.InvoicesDiscount = accessLevel >= 6;
            matrix.InvoicesCustomLines = false;
            matrix.InvoiceDocumentChangeLayout = false;
            matrix.InvoiceAudit = accessLevel >= 6;

            // Payments can be read at 5 but changed only from 6.
            matrix.PaymentRead = accessLevel >= 5;
            matrix.PaymentCreate = accessLevel >= 6;
            matrix.PaymentEdit = accessLevel >= 6;
            matrix.PaymentDelete = accessLevel >= 6;

            // Bills are open from level 1; only unlocking needs 9.
            matrix.BillRead = accessLevel >= 1;
            matrix.BillCreate = accessLevel >= 1;
            matrix.BillEdit = accessLevel >= 1;
            matrix.BillDelete = accessLevel >= 1;
            matrix.BillUnlock = accessLevel >= 9;

            matrix.PurchaseOrderRead = false;
            matrix.PurchaseOrderCreate = false;
            matrix.PurchaseOrderDelete = false;
            matrix.PurchaseOrderEdit = false;

            // Salutations, invoice-term changes and payment types all open at 8, while reading
            // invoice terms needs only 1.
            matrix.SalutationsRead = accessLevel >= 8;
            matrix.SalutationsCreate = accessLevel >= 8;
            matrix.SalutationsEdit = accessLevel >= 8;
            matrix.SalutationsDelete = accessLevel >= 8;

            matrix.InvoiceTerms = true;
            matrix.InvoiceTermRead = accessLevel >= 1;
            matrix.InvoiceTermCreate = accessLevel >= 8;
            matrix.InvoiceTermEdit = accessLevel >= 8;
            matrix.InvoiceTermDelete = accessLevel >= 8;

            // Tax rules need exactly 7 or 9, so level 8 cannot even read them.
            matrix.TaxRulesRead = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesCreate = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesEdit = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesDelete = accessLevel == 7 || accessLevel == 9;

            // Document reference-data flags are off at this tier. setMidLevelAccess turns them on
            // for level 7 and above, but only in the dev environment.
            matrix.DocumentFileTypeRead = false;
            matrix.DocumentFileTypeCreate = false;
            matrix.DocumentFileTypeEdit = false;
            matrix.DocumentFileTypeDelete = false;

            matrix.FileSync = false;

            matrix.DocumentPrefixRead = false;
            matrix.DocumentPrefixCreate = false;
            matrix.DocumentPrefixEdit = false;
            matrix.DocumentPrefixDelete = false;

            matrix.DocumentScaleRead = false;
            matrix.DocumentScaleCreate = false;
            matrix.DocumentScaleEdit = false;
            matrix.DocumentScaleDelete = false;

            matrix.DocumentSizeRead = false;
            matrix.DocumentSizeCreate = false;
            matrix.DocumentSizeEdit = false;
            matrix.DocumentSizeDelete = false;
            matrix.DocumentSizeExportToExcel = false;

            matrix.DocumentTypeRead = false;
            matrix.DocumentTypeCreate = false;
            matrix.DocumentTypeEdit = false;
            matrix.DocumentTypeDelete = false;

            matrix.PaymentTypeRead = accessLevel >= 8;
            matrix.PaymentTypeCreate = accessLevel >= 8;
            matrix.PaymentTypeEdit = accessLevel >= 8;
            matrix.PaymentTypeDelete = accessLevel >= 8;

            matrix.ReasonCodeRead = false;
            matrix.ReasonCodeCreate = false;
            matrix.ReasonCodeEdit = false;
            matrix.ReasonCodeDelete = false;

            matrix.TransmittalMethodRead = false;
            matrix.TransmittalMethodCreate = false;
            matrix.TransmittalMethodEdit = false;
            matrix.TransmittalMethodDelete = false;

            // Copies Everyone, which was set earlier from the same level, so it is true at level 1
            // and above.
            matrix.TransmittalReasonRead = matrix.Everyone;
            matrix.TransmittalReasonCreate = false;
            matrix.TransmittalReasonEdit = false;
            matrix.TransmittalReasonDelete = false;

            matrix.ProposalSuccessFactorRead = false;
            matrix.ProposalSuccessFactorCreate = false;
            matrix.ProposalSuccessFactorEdit = false;
            matrix.ProposalSuccessFactorDelete = false;

            // Generating, listing and previewing templates is open to every level. Reading and
            // editing templates and layouts needs 8. Creating or deleting them is off at this
            // tier.
            matrix.DocumentTemplatesGenerate = true;
            matrix.DocumentTemplatesList = true;
            matrix.DocumentTemplatesRead = accessLevel >= 8;
            matrix.DocumentTemplatesCreate = false;
            matrix.DocumentTemplatesEdit = accessLevel >= 8;
            matrix.DocumentTemplatesEditLayout = accessLevel >= 8;
            matrix.DocumentTemplateCreateLayout = false;
            matrix.DocumentTemplateReadLayout = accessLevel >= 8;
            matrix.DocumentTemplatesDelete = false;
            matrix.DocumentTemplatesPreview = true;

            matrix.ProjectFolderTemplatesGenerate = true;
            // Project and contact folder templates need 8 for every action except generate. Staff
            // folder templates can be read from 1.
            matrix.ProjectFolderTemplatesRead = accessLevel >= 8;
            matrix.ProjectFolderTemplatesCreate = accessLevel >= 8;
            matrix.ProjectFolderTemplatesEdit = accessLevel >= 8;
            matrix.ProjectFolderTemplatesDelete = accessLevel >= 8;

            matrix.ContactFolderTemplatesGenerate = true;
            matrix.ContactFolderTemplatesRead = accessLevel >= 8;
            matrix.ContactFolderTemplatesCreate = accessLevel >= 8;
            matrix.ContactFolderTemplatesEdit = accessLevel >= 8;
            matrix.ContactFolderTemplatesDelete = accessLevel >= 8;

            matrix.StaffFolderTemplatesGenerate = true;
            matrix.StaffFolderTemplatesRead = accessLevel >= 1;
            matrix.StaffFolderTemplatesCreate = accessLevel >= 8;
            matrix.StaffFolderTemplatesEdit = accessLevel >= 8;
            matrix.StaffFolderTemplatesDelete = accessLevel >= 8;

            matrix.TimesheetTaskCreate = accessLevel >= 7; //as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskRead = accessLevel >= 7;//as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskDelete = accessLevel >= 7;//as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskEdit = accessLevel >= 7;//as per Marketing request, default to false for Level 6

            // Submitting timesheets for others needs 9, above the level 7 that timesheet task
            // management needs.
            matrix.TimesheetTaskSubmitTimesheetForOthers = accessLevel >= 9;

            matrix.OvertimeCreate = false;
            matrix.OvertimeRead = false;
            matrix.OvertimeDelete = false;
            matrix.OvertimeEdit = false;
            matrix.OvertimeExportToExcel = false;

            // Roles need 8, office groups and communication categories need 7.
            matrix.RoleCreate = accessLevel >= 8;
            matrix.RoleRead = accessLevel >= 8;
            matrix.RoleDelete = accessLevel >= 8;
            matrix.RoleEdit = accessLevel >= 8;

            matrix.ContactStatusCreate = false;
            matrix.ContactStatusRead = false;
            matrix.ContactStatusDelete = false;
            matrix.ContactStatusEdit = false;

            matrix.OfficeGroupRead = accessLevel >= 7;
            matrix.OfficeGroupCreate = accessLevel >= 7;
            matrix.OfficeGroupDelete = accessLevel >= 7;
            matrix.OfficeGroupEdit = accessLevel >= 7;

            matrix.CommunicationCategoryRead = accessLevel >= 7;
            matrix.CommunicationCategoryCreate = accessLevel >= 7;
            matrix.CommunicationCategoryDelete = accessLevel >= 7;
            matrix.CommunicationCategoryEdit = accessLevel >= 7;

            // Audit viewing needs exactly 7 or 9, so level 8 cannot view audit even though it can
            // manage roles and office groups.
            matrix.AuditCanView = accessLevel == 7 || accessLevel == 9;

            // Cost centres and disciplines need 9 in this tier; setMidLevelAccess lowers both to
            // 7.
            matrix.CostCentreRead = accessLevel >= 9;
            matrix.CostCentreCreate = accessLevel >= 9;
            matrix.CostCentreDelete = accessLevel >= 9;
            matrix.CostCentreEdit = accessLevel >= 9;

            matrix.DisciplineRead = accessLevel >= 9;
            matrix.DisciplineCreate = accessLevel >= 9;
            matrix.DisciplineDelete = accessLevel >= 9;
            matrix.DisciplineEdit = accessLevel >= 9;

            // Expense types can be read from 1 and changed from 9; setMidLevelAccess lowers
            // changing to 7.
            matrix.ExpenseTypeRead = accessLevel >= 1;
            matrix.ExpenseTypeCreate = accessLevel >= 9;
            matrix.ExpenseTypeDelete = accessLevel >= 9;
            matrix.ExpenseTypeEdit = accessLevel >= 9;

            // Project types open at 7 here; setMidLevelAccess raises them to 8.
            matrix.ProjectTypeRead = accessLevel >= 7;
            matrix.ProjectTypeCreate = accessLevel >= 7;
            matrix.ProjectTypeDelete = accessLevel >= 7;
            matrix.ProjectTypeEdit = accessLevel >= 7;

            matrix.FinancialControlsCosts = false;

            // Financial controls need exactly 7 or 9; the cost part of them stays off at this
            // tier.
            matrix.FinancialControls = accessLevel == 7 || accessLevel == 9;

            matrix.ProjectContactCreate = accessLevel >= 1;
            matrix.ProjectContactRead = accessLevel > 0;
            matrix.ProjectContactEdit = accessLevel >= 1;
            matrix.ProjectContactDelete = accessLevel >= 1;
            matrix.ProjectCanChangeStatus = accessLevel > 5;

            // Setting the primary, invoice or care-of contact needs more than 1. Portal access and
            // viewing the portal as the contact need only 1.
            matrix.ProjectContactCanSetPrimaryContact = accessLevel > 1;
            matrix.ProjectContactCanSetInvoiceContact = accessLevel > 1;
            matrix.ProjectContactCanSetCareOfContact = accessLevel > 1;
            matrix.ProjectContactCanSetPortalAccess = accessLevel >= 1;
            matrix.ProjectContactViewPortalAsUser = accessLevel >= 1;
            matrix.ProjectContactViewPortalFeedAsUser = accessLevel >= 1;

            // Portal features are on for every level, and no tier changes them.
            matrix.PortalChat = true;
            matrix.PortalComments = true;
            matrix.PortalContacts = true;
            matrix.PortalDocuments = true;
            matrix.PortalInvoices = true;
            matrix.PortalNotes = true;

            // Organisation documents are off at every tier: setMidLevelAccess sets them false
            // again and setTopLevelAccess does not touch them.
            matrix.OrganisationDocumentCreate = false;
            matrix.OrganisationDocumentRead = false;
            matrix.OrganisationDocumentEdit = false;
            matrix.OrganisationDocumentDelete = false;
            matrix.OrganisationDocumentDownload = false;
            matrix.OrganisationDocumentShare = false;
            matrix.OrganisationDocumentLock = false;
            matrix.OrganisationDocumentAddOnCarousel = false;
            matrix.OrganisationDocumentAllowCheckInChekOut = false;
            matrix.OrganisationDocumentRegenerateAllImages = false;
            matrix.OrganisationDocumentSend = false;
            matrix.OrganisationDocumentRollBack = false;
            matrix.OrganisationDocuments = false;
            matrix.OrganisationImages = false;
            matrix.OrganisationImageRead = false;

            // Contact, project and staff documents open from level 1 (> 0). In the check-in tests
            // the ">= 9" half adds no case, since any level of 9 already passes ">= 1".
            matrix.ContactDocumentCreate = accessLevel > 0;
            matrix.ContactDocumentRead = accessLevel > 0;
            matrix.ContactDocumentEdit = accessLevel > 0;
            matrix.ContactDocumentDelete = accessLevel > 0;
            matrix.ContactDocumentDownload = accessLevel > 0;
            matrix.ContactDocumentShare = false;
            matrix.ContactDocumentLock = accessLevel > 0;
            matrix.ContactDocumentAddOnCarousel = false;
            matrix.ContactDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.ContactDocumentRegenerateAllImages = false;
            matrix.ContactDocumentSend = accessLevel > 0;
            matrix.ContactDocumentRollBack = accessLevel > 0;
            matrix.ContactDocuments = accessLevel > 0;
            matrix.ContactImages = false;
            matrix.ContactImageRead = false;

            // Project documents allow sharing and carousel use at this tier, which contact and
            // staff documents do not.
            matrix.ProjectDocumentCreate = accessLevel > 0;
            matrix.ProjectDocumentRead = accessLevel > 0;
            matrix.ProjectDocumentEdit = accessLevel > 0;
            matrix.ProjectDocumentDelete = accessLevel > 0;
            matrix.ProjectDocumentDownload = accessLevel > 0;
            matrix.ProjectDocumentShare = accessLevel > 0;
            matrix.ProjectDocumentLock = accessLevel > 0;
            matrix.ProjectDocumentAddOnCarousel = accessLevel > 0;
            matrix.ProjectDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.ProjectDocumentRegenerateAllImages = accessLevel >= 1 || accessLevel >= 9;
            matrix.ProjectDocumentSend = accessLevel > 0;
            matrix.ProjectDocumentRollBack = accessLevel > 0;
            matrix.ProjectDocuments = accessLevel > 0;
            matrix.ProjectImages = accessLevel > 0;
            matrix.ProjectImageRead = accessLevel > 0;
            matrix.ProjectDocumentAddComment = accessLevel >= 1;
            matrix.ProjectDocumentDeleteComment = accessLevel >= 1;

            matrix.StaffDocumentCreate = accessLevel > 0;
            matrix.StaffDocumentRead = accessLevel > 0;
            // The staff document breadcrumb link is the only staff document flag that needs 7.
            matrix.StaffDocumentBreadcrumbLink = accessLevel >= 7;
            matrix.StaffDocumentEdit = accessLevel > 0;
            matrix.StaffDocumentDelete = accessLevel > 0;
            matrix.StaffDocumentDownload = accessLevel > 0;
            matrix.StaffDocumentShare = false;
            matrix.StaffDocumentLock = accessLevel > 0;
            matrix.StaffDocumentAddOnCarousel = false;
            matrix.StaffDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.StaffDocumentRegenerateAllImages = false;
            matrix.StaffDocumentSend = accessLevel > 0;
            matrix.StaffDocumentRollBack = accessLevel > 0;
            matrix.StaffDocuments = accessLevel > 0;
            matrix.StaffImages = false;
            matrix.StaffImageRead = false;

            // Create, edit and delete use "> 9", so no level up to 9 gets them at this tier.
            // setMidLevelAccess changes the test to "> 1".
            matrix.OfficeProjectCreate = accessLevel > 9;
            matrix.OfficeProjectRead = accessLevel > 0;
            matrix.OfficeProjectEdit = accessLevel > 9;
            matrix.OfficeProjectDelete = accessLevel > 9;

            // Changing office documents and office contacts needs more than 1, while reading needs
            // more than 0.
            matrix.OfficeDocumentCreate = accessLevel > 1;
            matrix.OfficeDocumentRead = accessLevel > 0;
            matrix.OfficeDocumentEdit = accessLevel > 1;
            matrix.OfficeDocumentDelete = accessLevel > 1;
            matrix.OfficeDocumentDownload = accessLevel > 1;
            matrix.OfficeDocumentShare = accessLevel > 1;
            matrix.OfficeDocumentLock = accessLevel > 1;
            matrix.OfficeDocumentAddOnCarousel = accessLevel > 1;
            matrix.OfficeDocumentAllowCheckInChekOut = accessLevel > 1 || accessLevel >= 9;
            matrix.OfficeDocumentRegenerateAllImages = accessLevel > 1 || accessLevel >= 9;
            matrix.OfficeDocumentSend = accessLevel > 1;
            matrix.OfficeDocumentRollBack = accessLevel > 1;
            matrix.OfficeDocuments = accessLevel > 1;
            matrix.OfficeImages = accessLevel > 1;
            matrix.OfficeImageRead = accessLevel > 1;

            matrix.OfficeContactCreate = accessLevel > 1;
            matrix.OfficeContactRead = accessLevel > 0;
            matrix.OfficeContactEdit = accessLevel > 1;
            matrix.OfficeContactDelete = accessLevel > 1;
            matrix.OfficeContactCanSetPrimaryContact = accessLevel > 1;

            // Office transactions use the same thresholds as project transactions: 5 to see, above
            // 5 to act, and 9 to delete or force-approve.
            matrix.OfficeTransactions = accessLevel >= 5;
            matrix.OfficeTransactionApprove = accessLevel > 5;
            matrix.OfficeTransactionWriteOff = accessLevel > 5;
            matrix.OfficeTransactionQuery = accessLevel > 5;
            matrix.OfficeTransactionLock = accessLevel > 5;
            matrix.OfficeTransactionsDelete = accessLevel >= 9;
            matrix.OfficeTransactionForceApprove = accessLevel >= 9;//as per Solutions Team request, default to false for Level 6, changed on 29 Oct 2021

            // Currency management follows the environment alone and is on in dev for every level;
            // setTopLevelAccess turns it off again.
            matrix.CurrencyCreate = development;
            matrix.CurrencyRead = development;
            matrix.CurrencyDelete = development;
            matrix.CurrencyEdit = development;

            matrix.ForeignCurrencyRead = false;
            matrix.ForeignCurrencyCreate = false;
            matrix.ForeignCurrencyEdit = false;
            matrix.ForeignCurrencyAssignToProject = false;

            // Submittals can be read from 1 and changed from 2.
            matrix.SubmittalsCreate = accessLevel > 1;
            matrix.SubmittalsRead = accessLevel > 0;
            matrix.SubmittalsEdit = accessLevel > 1;
            matrix.SubmittalsDelete = accessLevel > 1;

            // Work-breakdown templates need 9 at every tier, since neither higher tier reassigns
            // them.
            matrix.WorkbreakdownTemplateRead = accessLevel >= 9;
            matrix.WorkbreakdownTemplateCreate = accessLevel >= 9;
            matrix.WorkbreakdownTemplateDelete = accessLevel >= 9;
            matrix.WorkbreakdownTemplateEdit = accessLevel >= 9;

            matrix.NoteCreate = accessLevel >= 1;
            matrix.NoteDelete = accessLevel >= 1;
            matrix.NoteEdit = accessLevel >= 1;
            matrix.NoteRead = accessLevel >= 1;

            // Both copy flags set earlier in this method, and the higher tiers do not recompute
            // them. ActualCosts follows StaffCanEditCosts (exactly 7 or 9). StandardCosts is false
            // because ProjectCanNonProjectManagerSeeCosts was set false above.
            matrix.ActualCosts = matrix.StaffCanEditCosts;
            matrix.StandardCosts = matrix.ProjectCanNonProjectManagerSeeCosts;

            matrix.AddressCreate = true;
            matrix.AddressDelete = true;
            matrix.AddressEdit = true;
            matrix.AddressRead = true;

            matrix.CustomFieldRead = false;
            matrix.CustomFieldSummary = true;
            matrix.CustomFieldStaffRead = false;

            // RestrictReportResults is set by the find methods before the tier call, and only for
            // the "gartanor" slug. Elsewhere Reports is simply level 1 and above. Example:
            // "gartanor" level 5 gets no Reports, level 6 does.
            matrix.Reports = accessLevel >= 1 && !matrix.RestrictReportResults;
            // OData reporting needs exactly 7 or 9 and above, which leaves level 8 out.
            matrix.ReportsOData = accessLevel == 7 || accessLevel >= 9;
            matrix.ReportsCustomise = accessLevel >= 1;
            matrix.ReportsCreate = false;
            matrix.ReportsCustomColumns = false; //default to false on this release for Level 6 and above
            matrix.ReportsCustomGrouping = false; //default to false on this release for Level 6 and above

            // EmailTemplate stays off while the separate template read and change flags open at 8.
            matrix.EmailTemplate = false;
            matrix.EmailTemplatesRead = accessLevel >= 8;
            matrix.EmailTemplatesCreate = accessLevel >= 8;
            matrix.EmailTemplatesEdit = accessLevel >= 8;
            matrix.EmailTemplatesDelete = accessLevel >= 8;

            // Accounting connections need 8; ConnectSupport below opens at 5.
            matrix.MyobConnect = accessLevel >= 8;
            matrix.XeroConnect = accessLevel >= 8;
            matrix.QBOConnect = accessLevel >= 8;

            matrix.ConnectSupport = accessLevel >= 5;
            matrix.RemindersRead = false;

            // Removing portal comments and setting the timesheet lock date need 9.
            matrix.CanRemovePortalComment = accessLevel >= 9;

            matrix.SetTimesheetLockDate = accessLevel >= 9;

            // Most dashboard panels open from 1 and the invoice-totals panel from 5. The panels
            // left off here are opened by setMidLevelAccess, and the win/loss panel only by
            // setTopLevelAccess.
            matrix.DashboardPanelTasksDue = accessLevel >= 1;
            matrix.DashboardPanelRecentProjects = accessLevel >= 1;
            matrix.DashboardPanelRecentContacts = accessLevel >= 1;
            matrix.DashboardPanelMonthlyInvoiceTotals = accessLevel >= 5;
            matrix.DashboardPanelRecentChats = accessLevel >= 1;
            matrix.DashboardPanelMissingTimesheets = accessLevel >= 1;
            matrix.DashboardPanelDocuments = false;
            matrix.DashboardPanelNotes = accessLevel >= 1;
            matrix.DashboardPanelAgedWip = false;
            matrix.DashboardPanelAgedDebtors = false;
            matrix.DashboardPanelProfit = false;
            matrix.DashboardPanelInvoicedVsChargeable = false;
            matrix.DashboardPanelWinVsLoss = false;
            matrix.DashboardPanelUtilisation = false;
            matrix.DashboardPanelHoursByProject = false;
            matrix.DashboardPanelStaffMembers = false;
            matrix.DashboardPanelToDos = accessLevel >= 1;

            matrix.ToDoCreate = accessLevel >= 1;
            matrix.ToDoDelete = accessLevel >= 1;
            matrix.ToDoEdit = accessLevel >= 1;
            matrix.ToDoRead = accessLevel >= 1;
            matrix.ToDoManager = accessLevel >= 1;

            // Unconditional, and no tier changes these.
            matrix.Bullclip = true;

            matrix.ProjectsBullclipFolder = true;

            matrix.TransmittalCreate = false;
            matrix.TransmittalRead = false;

            // Excel import opens at 8; staff Excel import stays off until the mid tier opens it at
            // 9.
            matrix.ExcelImport = accessLevel >= 8;
            matrix.StaffExcelImport = false;

            // CustomiseSecurityMatrix stays off below the Enterprise tier. ReadSecurityMatrix
            // copies Settings, so it needs level 7.
            matrix.CustomiseSecurityMatrix = false;
            matrix.ReadSecurityMatrix = matrix.Settings;

            // Office creation is off here and in the mid tier; only setTopLevelAccess grants it,
            // at 8. OfficeRead becomes true for every level, replacing the level-8 value set
            // earlier.
            matrix.OfficeCreate = false;
            matrix.OfficeRead = true;
            matrix.OfficeEdit = accessLevel >= 8;
            matrix.ShowOfficeExpenseInTimesheets = false;
        } 

        /// <summary>
        /// Business tier: it runs the full Professional defaults first, then reassigns the flags
        /// that differ, so any flag not mentioned here keeps its Professional value.
        /// setTopLevelAccess follows the same pattern, so moving a line between these methods
        /// changes which tiers see it.
        /// </summary>
        private void setMidLevelAccess(SecurityMatrix matrix, int accessLevel, bool isOwner)
        {
            setBottomLevelAccess(matrix, accessLevel, isOwner);

            matrix.BusOrAbove = true;
            matrix.ProductLevel = "Bus";

            // Folder-template and document security levels open at 7 from this tier up.
            matrix.FolderTemplateSecurityLevel = accessLevel >= 7;
            matrix.DocumentSecurityLevel = accessLevel >= 7;

            // The rates flags repeat the bottom-tier values. New here are inspection, which copies
            // RatesCreate, and sub-project variations from 5. Contact-level rate variations stay
            // off.
            matrix.RatesCreate = accessLevel == 7 || accessLevel == 9;
            matrix.RatesRead = accessLevel == 7 || accessLevel == 9;
            matrix.RatesDelete = accessLevel == 7 || accessLevel == 9;
            matrix.RatesEdit = accessLevel == 7 || accessLevel == 9;
            matrix.RatesVariations = matrix.RatesCreate;
            matrix.RatesInspection = matrix.RatesCreate;
            matrix.RatesContactVariations = false;
            matrix.RatesContactVariationsCreate = false;
            matrix.RateContactVariationsDelete = false;
            matrix.RatesProjectVariations = accessLevel >= 5;
            matrix.RatesSubProjectVariations = accessLevel >= 5;

            // Rate groups become available from 5.
            matrix.RateGroupsCreate = accessLevel >= 5;

            // Foreign currencies stay off on Business; setTopLevelAccess opens them.
            matrix.ForeignCurrencyRead = false;
            matrix.ForeignCurrencyCreate = false;
            matrix.ForeignCurrencyEdit = false;
            matrix.ForeignCurrencyAssignToProject = false;

            // Staff cost, rate and overtime editing and staff attributes copy StaffCreate, which
            // setBottomLevelAccess set to exactly 7 or 9, so that call has to run first.
            matrix.StaffCanEditCosts = matrix.StaffCreate;
            matrix.StaffCanEditRates = matrix.StaffCreate;
            matrix.StaffCanEditOvertimes = matrix.StaffCreate;

            matrix.StaffAttributes = matrix.StaffCreate;
            // Staff types are visible from 5, and calculated costs to every level.
            matrix.StaffTypeView = accessLevel >= 5;
            matrix.StaffCalculatedCosts = true;

            matrix.ContactRead = accessLevel > 0;
            matrix.ContactCreate = accessLevel >= 1;
            matrix.ContactEdit = accessLevel >= 1;
            matrix.ContactDelete = accessLevel >= 1;
            matrix.ContactSubOffices = false;

            // ProjectCreate is set to "> 1" here and reassigned to ">= 5" a few lines below. The
            // later value holds, so creation still needs level 5.
            matrix.ProjectCreate = accessLevel > 1;
            matrix.ProjectRead = accessLevel > 0;
            matrix.ProjectPhaseManage = accessLevel > 1;
            matrix.ProjectPhases = true;
            // ProjectForecasting from 6 drives PlanningBoardProjectPlanning here and, in
            // setTopLevelAccess, the resource and revenue planning boards, so it has to be
            // assigned before them.
            matrix.ProjectForecasting = accessLevel >= 6;

            matrix.PlanningBoardProjectPlanning = matrix.ProjectForecasting;

            // Reassigned to true further down, so bulk favourite updates end up open to every
            // level, including 0.
            matrix.ProjectBulkUpdateFavorites = accessLevel > 0;

            matrix.ProjectCreate = accessLevel >= 5;
            matrix.ProjectEdit = accessLevel >= 5;
            matrix.ProjectDelete = accessLevel >= 6;
            matrix.ProjectCanChangeOffice = accessLevel >= 8;
            matrix.ProjectCanChangeStatus = accessLevel > 5;
            matrix.ProjectCanNonProjectManagerSeeCosts = false;
            matrix.ProjectCanProjectManagerSeeCosts = false;

            // Budgets, stages and tasks become level 2 and above, replacing the bottom tier's
            // unconditional ProjectStages and ProjectTasks. Task resources are on for every level.
            matrix.ProjectBudgets = accessLevel > 1;

            matrix.ProjectStages = accessLevel > 1;
            matrix.ProjectMilestones = false;

            matrix.ProjectTasks = accessLevel > 1;
            matrix.ProjectTaskResources = true;
            matrix.ProjectBudgetRead = accessLevel > 1;
            matrix.ProjectBudgetEdit = accessLevel > 1;
            matrix.ProjectPlanRead = false;
            matrix.ProjectPlanEdit = false;
            matrix.ProjectActuals = accessLevel == 7 || accessLevel == 9;
            matrix.ProjectProfit = accessLevel > 5;
            matrix.ProjectSummaryFinancials = accessLevel > 1;
            matrix.ProjectWIP = accessLevel > 1;

            matrix.ProjectBulkUpdateFavorites = true;
            matrix.ProjectRestrictedToContacts = false;
            // Creating project statuses opens at 8, the same as project types. Location is on for
            // every level.
            matrix.ProjectCreateStatus = accessLevel >= 8;
            matrix.ProjectCreateTypes = accessLevel >= 8;
            matrix.ProjectLocation = true;
            matrix.ProjectArchive = false;
            matrix.ProjectTeamSecurity = false;
            matrix.ProjectConstructionValues = false;
            matrix.ProjectCheckLists = false;
            matrix.ProjectContractorRates = false;
            matrix.ProjectWIPWriteOff = accessLevel >= 6;
            // WIP write-off reasons open above level 1, although the write-off itself needs 6.
            matrix.ProjectWIPWriteOffReasons = accessLevel > 1;
            matrix.ProjectWIPTransfer = accessLevel > 1;

            matrix.ProjectCustomFields = false;

            matrix.ProjectUnallocatedCosts = false;

            // Work-breakdown links are on for every level, adding phases needs 5 and prebilling
            // needs 6.
            matrix.ProjectDetailsWorkBreakdownLinks = true;
            matrix.WorkBreakdownViews = accessLevel >= 5;
            matrix.WorkBreakdownAddPhases = accessLevel >= 5;
            matrix.ProjectPrebill = accessLevel >= 6;

            // Project templates can be managed from 8 and applied to a project from 5.
            matrix.ProjectTemplatesRead = accessLevel >= 8;
            matrix.ProjectTemplatesCreate = accessLevel >= 8;
            matrix.ProjectTemplatesEdit = accessLevel >= 8;
            matrix.ProjectTemplatesDelete = accessLevel >= 8;
            matrix.ProjectTemplatesApply = accessLevel >= 5;

            matrix.ProjectFinancials = accessLevel >= 6;
            matrix.ProjectFinancialsActualCosts = accessLevel == 7 || accessLevel == 9;
            matrix.ProjectFinancialsGrossProfit = accessLevel >= 6;
            matrix.ProjectFinancialsMarkUpProfit = accessLevel >= 6;
            matrix.ProjectFinancialsBreakEvenCost = accessLevel >= 9;
            matrix.ProjectFinancialsBudgetCost = accessLevel >= 6;
            matrix.ProjectFinancialsWIP = accessLevel >= 6;
            matrix.ProjectFinancialsInvoice = accessLevel >= 6;
            matrix.ProjectFinacialsCappedRate = accessLevel >= 6;

            // The budget summary is open from 1 while the other financial parts need 6 or more;
            // export stays off.
            matrix.ProjectFinancialsBudgetSummary = accessLevel >= 1;
            matrix.ProjectFinancialsExportToExcel = false;

            matrix.InvoicesCreate = accessLevel >= 5;
            matrix.InvoicesDeleteDraft = accessLevel >= 5;
            matrix.InvoicesDeleteCancelled = accessLevel >= 7;

            matrix.InvoicesEdit = accessLevel >= 5;
            matrix.InvoicesRead = accessLevel >= 5;
            matrix.InvoicesFinalise = accessLevel >= 6;
            // Prebilling invoices and custom lines open at 5, layout changes at 6.
            matrix.InvoicesPrebill = accessLevel >= 5;
            matrix.InvoicesCredit = accessLevel >= 6;
            matrix.InvoicesDiscount = accessLevel >= 6;
            matrix.InvoicesCustomLines = accessLevel >= 5;
            matrix.InvoiceDocumentChangeLayout = accessLevel >= 6;

            // Custom field values can be read from 1 and changed from 5. Defining, modifying and
            // deleting the fields themselves needs 8.
            matrix.CustomFieldRead = accessLevel >= 1;
            matrix.CustomFieldCreate = accessLevel >= 8;
            matrix.CustomFieldValueRead = accessLevel >= 1;
            matrix.CustomFieldStaffRead = accessLevel >= 1;
            matrix.CustomFieldValueCreate = accessLevel >= 5;
            matrix.CustomFieldValueEdit = accessLevel >= 5;
            matrix.CustomFieldValueDelete = accessLevel >= 5;
            matrix.CustomFieldEdit = accessLevel >= 8;
            matrix.CustomFieldModify = accessLevel >= 8;
            matrix.CustomFieldDelete = accessLevel >= 8;

            matrix.PurchaseOrderRead = false;
            matrix.PurchaseOrderCreate = false;
            matrix.PurchaseOrderDelete = false;
            matrix.PurchaseOrderEdit = false;

            matrix.SalutationsRead = accessLevel >= 8;
            matrix.SalutationsCreate = accessLevel >= 8;
            matrix.SalutationsEdit = accessLevel >= 8;
            matrix.SalutationsDelete = accessLevel >= 8;

            matrix.InvoiceTerms = true;
            matrix.InvoiceTermRead = accessLevel >= 1;
            matrix.InvoiceTermCreate = accessLevel >= 8;
            matrix.InvoiceTermEdit = accessLevel >= 8;
            matrix.InvoiceTermDelete = accessLevel >= 8;

            matrix.TaxRulesRead = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesCreate = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesEdit = accessLevel == 7 || accessLevel == 9;
            matrix.TaxRulesDelete = accessLevel == 7 || accessLevel == 9;

            // File types, prefixes, scales, sizes, document types and transmittal settings need
            // level 7 and the dev environment together. Elsewhere they stay off whatever the
            // level.
            matrix.DocumentFileTypeRead = development && accessLevel >= 7;
            matrix.DocumentFileTypeCreate = development && accessLevel >= 7;
            matrix.DocumentFileTypeEdit = development && accessLevel >= 7;
            matrix.DocumentFileTypeDelete = development && accessLevel >= 7;

            // File sync opens at 7 in every environment.
            matrix.FileSync = accessLevel >= 7;

            matrix.DocumentPrefixRead = development && accessLevel >= 7;
            matrix.DocumentPrefixCreate = development && accessLevel >= 7;
            matrix.DocumentPrefixEdit = development && accessLevel >= 7;
            matrix.DocumentPrefixDelete = development && accessLevel >= 7;

            matrix.DocumentScaleRead = development && accessLevel >= 7;
            matrix.DocumentScaleCreate = development && accessLevel >= 7;
            matrix.DocumentScaleEdit = development && accessLevel >= 7;
            matrix.DocumentScaleDelete = development && accessLevel >= 7;

            matrix.DocumentSizeRead = development && accessLevel >= 7;
            matrix.DocumentSizeCreate = development && accessLevel >= 7;
            matrix.DocumentSizeEdit = development && accessLevel >= 7;
            matrix.DocumentSizeDelete = development && accessLevel >= 7;

            matrix.DocumentTypeRead = development && accessLevel >= 7;
            matrix.DocumentTypeCreate = development && accessLevel >= 7;
            matrix.DocumentTypeEdit = development && accessLevel >= 7;
            matrix.DocumentTypeDelete = development && accessLevel >= 7;

            matrix.PaymentTypeRead = accessLevel >= 8;
            matrix.PaymentTypeCreate = accessLevel >= 8;
            matrix.PaymentTypeEdit = accessLevel >= 8;
            matrix.PaymentTypeDelete = accessLevel >= 8;

            // Reason codes open at 8 from this tier up.
            matrix.ReasonCodeRead = accessLevel >= 8;
            matrix.ReasonCodeCreate = accessLevel >= 8;
            matrix.ReasonCodeEdit = accessLevel >= 8;
            matrix.ReasonCodeDelete = accessLevel >= 8;

            matrix.TransmittalMethodRead = development && accessLevel >= 7;
            matrix.TransmittalMethodCreate = development && accessLevel >= 7;
            matrix.TransmittalMethodEdit = development && accessLevel >= 7;
            matrix.TransmittalMethodDelete = development && accessLevel >= 7;

            // Transmittal reasons can be read by everyone from level 1; changing them follows the
            // dev-only rule above.
            matrix.TransmittalReasonRead = matrix.Everyone;
            matrix.TransmittalReasonCreate = development && accessLevel >= 7;
            matrix.TransmittalReasonEdit = development && accessLevel >= 7;
            matrix.TransmittalReasonDelete = development && accessLevel >= 7;

            // Proposal success factors open at 7.
            matrix.ProposalSuccessFactorRead = accessLevel >= 7;
            matrix.ProposalSuccessFactorCreate = accessLevel >= 7;
            matrix.ProposalSuccessFactorEdit = accessLevel >= 7;
            matrix.ProposalSuccessFactorDelete = accessLevel >= 7;

            matrix.DocumentTemplatesGenerate = true;
            // Creating and deleting document templates, off in the bottom tier, now open at 8
            // alongside reading and editing.
            matrix.DocumentTemplatesRead = accessLevel >= 8;
            matrix.DocumentTemplatesCreate = accessLevel >= 8;
            matrix.DocumentTemplatesEdit = accessLevel >= 8;
            matrix.DocumentTemplatesEditLayout = accessLevel >= 8;
            matrix.DocumentTemplatesDelete = accessLevel >= 8;
            matrix.DocumentTemplateCreateLayout = accessLevel >= 8;
            matrix.DocumentTemplateReadLayout = accessLevel >= 8;

            matrix.TimesheetTaskCreate = accessLevel >= 7; //as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskRead = accessLevel >= 7;//as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskDelete = accessLevel >= 7;//as per Marketing request, default to false for Level 6
            matrix.TimesheetTaskEdit = accessLevel >= 7;//as per Marketing request, default to false for Level 6

            // Overtime is on in timesheets for everyone. StaffCanEditOvertimes is reassigned from
            // its StaffCreate copy to the same "7 or 9" test. Deleting overtime stays off.
            matrix.TimesheetsOvertime = true;
            matrix.StaffCanEditOvertimes = accessLevel == 7 || accessLevel == 9;
            matrix.OvertimeCreate = accessLevel == 7 || accessLevel == 9;
            matrix.OvertimeRead = accessLevel == 7 || accessLevel == 9;
            matrix.OvertimeDelete = false;
            matrix.OvertimeEdit = accessLevel == 7 || accessLevel == 9;

            matrix.RoleCreate = accessLevel >= 8;
            matrix.RoleRead = accessLevel >= 8;
            matrix.RoleDelete = accessLevel >= 8;
            matrix.RoleEdit = accessLevel >= 8;

            // Contact statuses open at 7.
            matrix.ContactStatusCreate = accessLevel >= 7;
            matrix.ContactStatusRead = accessLevel >= 7;
            matrix.ContactStatusDelete = accessLevel >= 7;
            matrix.ContactStatusEdit = accessLevel >= 7;

            matrix.OfficeGroupRead = accessLevel >= 7;
            matrix.OfficeGroupCreate = accessLevel >= 7;
            matrix.OfficeGroupDelete = accessLevel >= 7;
            matrix.OfficeGroupEdit = accessLevel >= 7;

            matrix.CommunicationCategoryRead = accessLevel >= 7;
            matrix.CommunicationCategoryCreate = accessLevel >= 7;
            matrix.CommunicationCategoryDelete = accessLevel >= 7;
            matrix.CommunicationCategoryEdit = accessLevel >= 7;

            // Cost centres, disciplines and expense-type changes are lowered from the bottom
            // tier's 9 to 7.
            matrix.CostCentreRead = accessLevel >= 7;
            matrix.CostCentreCreate = accessLevel >= 7;
            matrix.CostCentreDelete = accessLevel >= 7;
            matrix.CostCentreEdit = accessLevel >= 7;

            matrix.DisciplineRead = accessLevel >= 7;
            matrix.DisciplineCreate = accessLevel >= 7;
            matrix.DisciplineDelete = accessLevel >= 7;
            matrix.DisciplineEdit = accessLevel >= 7;

            matrix.ExpenseTypeRead = accessLevel >= 1;
            matrix.ExpenseTypeCreate = accessLevel >= 7;
            matrix.ExpenseTypeDelete = accessLevel >= 7;
            matrix.ExpenseTypeEdit = accessLevel >= 7;

            // Project types are raised from the bottom tier's 7 to 8.
            matrix.ProjectTypeRead = accessLevel >= 8;
            matrix.ProjectTypeCreate = accessLevel >= 8;
            matrix.ProjectTypeDelete = accessLevel >= 8;
            matrix.ProjectTypeEdit = accessLevel >= 8;

            // Financial control costs open at 7, while FinancialControls still needs exactly 7 or
            // 9.
            matrix.FinancialControlsCosts = accessLevel >= 7;

            matrix.FinancialControls = accessLevel == 7 || accessLevel == 9;

            // Project contact flags repeat the bottom-tier values, except that viewing the portal
            // as the contact is not reassigned and keeps its earlier value.
            matrix.ProjectContactCreate = accessLevel >= 1;
            matrix.ProjectContactRead = accessLevel > 0;
            matrix.ProjectContactEdit = accessLevel >= 1;
            matrix.ProjectContactDelete = accessLevel >= 1;

            matrix.ProjectCanChangeStatus = accessLevel > 5;

            matrix.ProjectContactCanSetPrimaryContact = accessLevel > 1;
            matrix.ProjectContactCanSetInvoiceContact = accessLevel > 1;
            matrix.ProjectContactCanSetCareOfContact = accessLevel > 1;
            matrix.ProjectContactCanSetPortalAccess = accessLevel >= 1;

            matrix.OrganisationDocumentCreate = false;
            matrix.OrganisationDocumentRead = false;
            matrix.OrganisationDocumentEdit = false;
            matrix.OrganisationDocumentDelete = false;
            matrix.OrganisationDocumentDownload = false;
            matrix.OrganisationDocumentShare = false;
            matrix.OrganisationDocumentLock = false;
            matrix.OrganisationDocumentAddOnCarousel = false;
            matrix.OrganisationDocumentAllowCheckInChekOut = false;
            matrix.OrganisationDocumentRegenerateAllImages = false;
            matrix.OrganisationDocumentSend = false;
            matrix.OrganisationDocumentRollBack = false;
            matrix.OrganisationDocuments = false;
            matrix.OrganisationImages = false;
            matrix.OrganisationImageRead = false;

            // The contact, project and staff document blocks repeat the bottom-tier values.
            // Image-read flags and a few others are not reassigned and keep the values set there.
            matrix.ContactDocumentCreate = accessLevel > 0;
            matrix.ContactDocumentRead = accessLevel > 0;
            matrix.ContactDocumentEdit = accessLevel > 0;
            matrix.ContactDocumentDelete = accessLevel > 0;
            matrix.ContactDocumentDownload = accessLevel > 0;
            matrix.ContactDocumentShare = false;
            matrix.ContactDocumentLock = accessLevel > 0;
            matrix.ContactDocumentAddOnCarousel = false;
            matrix.ContactDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.ContactDocumentRegenerateAllImages = false;
            matrix.ContactDocumentSend = accessLevel > 0;
            matrix.ContactDocumentRollBack = accessLevel > 0;
            matrix.ContactDocuments = accessLevel > 0;
            matrix.ContactImages = false;

            matrix.ProjectDocumentCreate = accessLevel > 0;
            matrix.ProjectDocumentRead = accessLevel > 0;
            matrix.ProjectDocumentEdit = accessLevel > 0;
            matrix.ProjectDocumentDelete = accessLevel > 0;
            matrix.ProjectDocumentDownload = accessLevel > 0;
            matrix.ProjectDocumentShare = accessLevel > 0;
            matrix.ProjectDocumentLock = accessLevel > 0;
            matrix.ProjectDocumentAddOnCarousel = accessLevel > 0;
            matrix.ProjectDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.ProjectDocumentRegenerateAllImages = accessLevel >= 1 || accessLevel >= 9;
            matrix.ProjectDocumentSend = accessLevel > 0;
            matrix.ProjectDocumentRollBack = accessLevel > 0;
            matrix.ProjectDocuments = accessLevel > 0;
            matrix.ProjectImages = accessLevel > 0;
            matrix.ProjectImageRead = accessLevel > 0;

            matrix.StaffDocumentCreate = accessLevel > 0;
            matrix.StaffDocumentRead = accessLevel > 0;
            matrix.StaffDocumentEdit = accessLevel > 0;
            matrix.StaffDocumentDelete = accessLevel > 0;
            matrix.StaffDocumentDownload = accessLevel > 0;
            matrix.StaffDocumentShare = false;
            matrix.StaffDocumentLock = accessLevel > 0;
            matrix.StaffDocumentAddOnCarousel = false;
            matrix.StaffDocumentAllowCheckInChekOut = accessLevel >= 1 || accessLevel >= 9;
            matrix.StaffDocumentRegenerateAllImages = false;
            matrix.StaffDocumentSend = accessLevel > 0;
            matrix.StaffDocumentRollBack = accessLevel > 0;
            matrix.StaffDocuments = accessLevel > 0;
            matrix.StaffImages = false;

            // Office projects change to "> 1", so level 2 and above may create, edit and delete
            // them.
            matrix.OfficeProjectCreate = accessLevel > 1;
            matrix.OfficeProjectRead = accessLevel > 0;
            matrix.OfficeProjectEdit = accessLevel > 1;
            matrix.OfficeProjectDelete = accessLevel > 1;

            matrix.OfficeDocumentCreate = accessLevel > 1;
            matrix.OfficeDocumentRead = accessLevel > 0;
            matrix.OfficeDocumentEdit = accessLevel > 1;
            matrix.OfficeDocumentDelete = accessLevel > 1;
            matrix.OfficeDocumentDownload = accessLevel > 1;
            matrix.OfficeDocumentShare = accessLevel > 1;
            matrix.OfficeDocumentLock = accessLevel > 1;
            matrix.OfficeDocumentAddOnCarousel = accessLevel > 1;
            matrix.OfficeDocumentAllowCheckInChekOut = accessLevel > 1 || accessLevel >= 9;
            matrix.OfficeDocumentRegenerateAllImages = accessLevel > 1 || accessLevel >= 9;
            matrix.OfficeDocumentSend = accessLevel > 1;
            matrix.OfficeDocumentRollBack = accessLevel > 1;
            matrix.OfficeDocuments = accessLevel > 1;
            matrix.OfficeImages = accessLevel > 1;
            matrix.OfficeImageRead = accessLevel > 1;

            matrix.OfficeContactCreate = accessLevel > 1;
            matrix.OfficeContactRead = accessLevel > 0;
            matrix.OfficeContactEdit = accessLevel > 1;
            matrix.OfficeContactDelete = accessLevel > 1;
            matrix.OfficeContactCanSetPrimaryContact = accessLevel > 1;

            // Office transactions keep the bottom-tier thresholds.
            matrix.OfficeTransactions = accessLevel >= 5;
            matrix.OfficeTransactionApprove = accessLevel > 5;
            matrix.OfficeTransactionWriteOff = accessLevel > 5;
            matrix.OfficeTransactionQuery = accessLevel > 5;
            matrix.OfficeTransactionLock = accessLevel > 5;
            matrix.OfficeTransactionsDelete = accessLevel >= 9;
            matrix.OfficeTransactionForceApprove = accessLevel >= 9; //as per Solutions Team request, default to false for Level 6, changed on 29 Oct 2021

            matrix.AuditCanView = accessLevel == 7 || accessLevel == 9;

            //default to false for Bus level
            matrix.CurrencyCreate = development;
            matrix.CurrencyRead = development;
            matrix.CurrencyDelete = development;
            matrix.CurrencyEdit = development;

            matrix.SubmittalsCreate = accessLevel > 1;
            matrix.SubmittalsRead = accessLevel > 0;
            matrix.SubmittalsEdit = accessLevel > 1;
            matrix.SubmittalsDelete = accessLevel > 1;

            // Reporting widens: expression columns and sharing are on for everyone, and creating
            // reports, custom columns and grouping open from 1 instead of being off.
            matrix.ReportsExpressionColumns = true;
            matrix.ReportSharing = true;
            matrix.ReportsCustomise = accessLevel >= 1;
            matrix.ReportsCreate = accessLevel >= 1;
            matrix.ReportsCustomColumns = accessLevel >= 1;
            matrix.ReportsCustomGrouping = accessLevel >= 1;

            matrix.MyobConnect = accessLevel >= 8;
            matrix.XeroConnect = accessLevel >= 8;
            matrix.QBOConnect = accessLevel >= 8;

            matrix.ConnectSupport = accessLevel >= 5;

            matrix.SetTimesheetLockDate = accessLevel >= 9;

            // The aged WIP, aged debtors and invoiced-vs-chargeable panels open from 5. Profit
            // needs exactly 7 or 9. Utilisation, hours and staff panels open from 1.
            matrix.DashboardPanelAgedWip = accessLevel >= 5;
            matrix.DashboardPanelAgedDebtors = accessLevel >= 5;
            matrix.DashboardPanelProfit = accessLevel == 7 || accessLevel == 9;
            matrix.DashboardPanelInvoicedVsChargeable = accessLevel >= 5;
            matrix.DashboardPanelUtilisation = accessLevel >= 1;
            matrix.DashboardPanelHoursByProject = accessLevel >= 1;
            matrix.DashboardPanelStaffMembers = accessLevel >= 1;

            // Transmittals open from level 1.
            matrix.TransmittalCreate = accessLevel >= 1;
            matrix.TransmittalRead = accessLevel >= 1;

            // Staff Excel import needs 9.
            matrix.StaffExcelImport = accessLevel >= 9;

            matrix.OfficeCreate = false;
            matrix.OfficeRead = true;
            matrix.OfficeEdit = accessLevel >= 8;

            // SharePoint settings can be read from 7, below the level 8 that ReadSettings needs.
            matrix.ReadSharepointSettings = accessLevel >= 7;
        }

        /// <summary>
        /// Enterprise tier: it applies the Business defaults, which apply the Professional defaults
        /// first, and then the Enterprise differences. The find methods apply stored overrides only
        /// after this returns.
        /// </summary>
        private void setTopLevelAccess(SecurityMatrix matrix, int accessLevel, bool isOwner)
        {
            setMidLevelAccess(matrix, accessLevel, isOwner);

            matrix.EntOrAbove = true;
            matrix.ProductLevel = "Ent";

            // Only level 9 can change how members log in to the organisation.
            matrix.ChangeOrganisationLoginOptions = accessLevel >= 9;

            // Currency management, which is on in dev for the lower tiers, is off here in every
            // environment. Foreign currencies take over: read from 7, create and edit from 8,
            // assign to a project from 5.
            matrix.CurrencyCreate = false;
            matrix.CurrencyRead = false;
            matrix.CurrencyDelete = false;
            matrix.CurrencyEdit = false;

            matrix.ForeignCurrencyRead = accessLevel >= 7;
            matrix.ForeignCurrencyCreate = accessLevel >= 8;
            matrix.ForeignCurrencyEdit = accessLevel >= 8;
            matrix.ForeignCurrencyAssignToProject = accessLevel >= 5;

            // Leave opens from level 1 for reading, editing and creating; administering leave
            // needs 8.
            matrix.LeaveAdmin = accessLevel >= 8;
            matrix.LeaveRead = accessLevel >= 1;
            matrix.LeaveEdit = accessLevel >= 1;
            matrix.LeaveCreate = accessLevel >= 1;

            // RFI access and contact sub-offices stay off on this tier too.
            matrix.RFIAccess = false;

            matrix.ContactSubOffices = false;
            // Only Enterprise level 9 can customise the matrix, which fits overrides being applied
            // only on this tier.
            matrix.CustomiseSecurityMatrix = accessLevel >= 9;
            // Both copy ProjectForecasting, which setMidLevelAccess set from level 6.
            matrix.PlanningBoardResourcePlanning = matrix.ProjectForecasting;
            matrix.PlanningBoardRevenueForecasting = matrix.ProjectForecasting;
            // Performance and schedule views open at 5.
            matrix.ProjectPerformance = accessLevel >= 5;
            matrix.ProjectSchedule = accessLevel >= 5;

            // Unearned income tracking is on for every level, on this tier only.
            matrix.UnearnedIncomeTracking = true;



            // Environment-only: shown in dev or roadshow for every level.
            matrix.ShowToDosOnPlanningBoard = development || roadshow;

            // Office creation opens at 8 only on this tier. Showing office expenses in timesheets
            // stays off on every tier.
            matrix.OfficeCreate = accessLevel >= 8;
            matrix.OfficeRead = true;
            matrix.OfficeEdit = accessLevel >= 8;
            matrix.ShowOfficeExpenseInTimesheets = false;

            //this dashboard panel will only be displayed on the Enterprise plan
            matrix.DashboardPanelWinVsLoss = accessLevel >= 6;
        }

        /// <summary>
        /// Lists the permissions an editor may customise, grouped for display, by reading
        /// SecurityMatrixDisplayConfigAttribute from each SecurityMatrix property. A property is
        /// listed only if the attribute has a non-blank GroupName and AllowsCustomisation true.
        /// Each group name appears once, and permissions are added in the order GetProperties
        /// returns them.
        /// </summary>
        public List<SecurityMatrixGroupDisplayConfig> GetDisplayConfig()
        {
            // The instance is used only for its type; no property values are read.
            SecurityMatrix matrix = new SecurityMatrix();
            PropertyInfo[] properties = matrix.GetType().GetProperties();

            List<SecurityMatrixGroupDisplayConfig> groupConfigs = new List<SecurityMatrixGroupDisplayConfig>();
            foreach (var property in properties)
            {
                // inherit false means only attributes declared on the property itself count; the
                // first one found is used.
                var attrObjs = property.GetCustomAttributes(typeof(SecurityMatrixDisplayConfigAttribute), false);
                if (null == attrObjs || attrObjs.Count() == 0)
                    continue;
                SecurityMatrixDisplayConfigAttribute displayConfigAttr = attrObjs[0] as SecurityMatrixDisplayConfigAttribute;
                if (string.IsNullOrWhiteSpace(displayConfigAttr.GroupName) || !displayConfigAttr.AllowsCustomisation)
                    continue;

                // Linear search by GroupName. A new group is created and appended the first time a
                // name is seen.
                SecurityMatrixGroupDisplayConfig group = groupConfigs.Where(eachConfig => eachConfig.GroupName == displayConfigAttr.GroupName).FirstOrDefault();
                if (null == group)
                {
                    group = new SecurityMatrixGroupDisplayConfig();
                    group.GroupName = displayConfigAttr.GroupName;
                    group.Permissions = new List<PermissionDisplayConfig>();
                    groupConfigs.Add(group);
                }

                PermissionDisplayConfig perm = new PermissionDisplayConfig();
                perm.Id = property.Name;
                // Always true at this point, because properties without AllowsCustomisation were
                // skipped above. Every entry gets DisplaySequence 1.
                perm.AllowsCustomisation = displayConfigAttr.AllowsCustomisation;
                perm.DisplayNameResxKey = displayConfigAttr.DisplayResxName;
                perm.DisplaySequence = 1;
                group.Permissions.Add(perm);
            }
            // List.Sort with the default comparer, so the order is whatever
            // SecurityMatrixGroupDisplayConfig's comparison defines. It throws
            // InvalidOperationException if that type defines no comparison.
            groupConfigs.Sort();
            return groupConfigs;
        }

        /// <summary>
        /// Finds the user's contact record and, if it names a security level, applies that level's
        /// overrides. The membership's Id is passed as the organisation id to both the contact
        /// lookup and the level lookup. A missing contact, or a contact with no SecurityLevelId,
        /// leaves the matrix unchanged.
        /// </summary>
        private void ApplyOverridesToUser(OrganisationUser user, SecurityMatrix matrix, ref List<string> overriddenPermissions)
        {
            var contact = _unitOfWork.Contacts.GetById(user.Id, user.ContactId);
            if (null != contact)
            {
                if (contact.SecurityLevelId.HasValue)
                    ApplyOverridesToAccessLevel(user.Id, contact.SecurityLevelId.Value, matrix, ref overriddenPermissions);
            }
        }

        /// <summary>
        /// Reads the level's PermissionsOverride, a JSON map of property name to bool, and writes
        /// each value onto the matching SecurityMatrix property by reflection, after the tier
        /// defaults. A null or blank value does nothing. Example: a map holding ProjectDelete false
        /// turns ProjectDelete off for that level, even at level 9.
        /// </summary>
        private void ApplyOverridesToAccessLevel(long organisationId, long securityLevelId, SecurityMatrix matrix, ref List<string> overriddenPermissions)
        {
            SecurityLevel securityLevel = _unitOfWork.SecurityLevels.GetById(organisationId, securityLevelId);
            if (!string.IsNullOrWhiteSpace(securityLevel.PermissionsOverride))
            {
                var permissionOverride = securityLevel.PermissionsOverride.FromJson<Dictionary<string, bool>>();
                foreach (var eachPermission in permissionOverride)
                {
                    // Each key is added before the setter check, so a property without a setter
                    // still appears in the list though its value is unchanged.
                    overriddenPermissions.Add(eachPermission.Key);
                    PropertyInfo propInfo = matrix.GetType().GetProperty(eachPermission.Key);
                    if (propInfo.GetSetMethod() != null)
                        propInfo.SetValue(matrix, eachPermission.Value);
                }
            }
        }
    }
}
