/*
 * Declares user-profile operations keyed mostly by user name rather than organisation. These cover
 * verification and password e-mails, login e-mails and relations, check tokens, profile merging,
 * and view and gallery preferences. They also cover failed-login counting, lookup lists and
 * deletion.
 */
using System.Collections.Generic;
using Bralario.Identity.Models;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
    /// <summary>
    /// A user's profile: logins, e-mail checks, preferences and owned organisations.
    /// </summary>
    public interface IProfileService
    {
        void SendEmailVerificationForNewUser(string userName, string email, string token, string slug);
        void SendEmailVerificationForNewLogin(string userName, string email, string token);
        bool SendEmailForForgotPassword(Contact contact);
        /// <summary>
        /// Returns a ServiceResult for a user's list of login e-mails. The login provider defaults
        /// to null.
        /// </summary>
        ServiceResult UpdateRelations(string userName, IList<string> loginEmails, bool forNewUser, string loginProvider = null);
        Contact GetUser(long organisationId, string userName);
        void UpdateEmailLinks(string userName);
        void DeleteUser(string userName);
        SynergyIdentity FindProfileByInvitationId(string invitationCode);
        /// <summary>
        /// MergeProfileCode returns a string code; MergeProfile takes a code and returns a bool.
        /// </summary>
        string MergeProfileCode();
        bool MergeProfile(string code);
        /// <summary>
        /// Both token checks take a clearToken flag that defaults to false.
        /// </summary>
        string GetEmailWithCheckToken(string token, bool clearToken = false);
        Contact GetContactWithCheckToken(string token, bool clearToken = false);
        /// <summary>
        /// Industry and country items come as ListItem, while size, culture and time zone items
        /// come as ListItemString.
        /// </summary>
        IList<ListItem> GetIndustryItems();
        IList<ListItem> GetCountryItems();
        IList<ListItemString> GetOrgSizeItems();
        IList<ListItemString> GetCultureItems();
        IList<ListItemString> GetTimezoneItems();
        string GetTimezoneDisplayName(string id);
        void UpdateUseCent(string userName, bool use);
        void UpdateDocumentViewName(string userName, string viewName);
        void UpdateDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending);
        void UpdateInvoiceDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending);
        void UpdateImageGallerySettings(string userName, string imageGalleryViewName, string orderByField, bool orderByFieldAscending);
        void UpdateImageGalleryViewName(string userName, string viewName);
        ODataUserPreference GetODataUserPreference(long organisationId, long contactId);
        bool SetODataUserPreference(ODataUserPreference userPreference);
        /// <summary>
        /// Returns a URL string from an optional image option, a size, and the user's name, e-mail
        /// and full name.
        /// </summary>
        string GetProfileImageUrl(int? imageOption, int size, string username, string email, string fullName);
        List<SynergyLogin> GetValidEmails(string userName);
        void UpdateDemoEmailsForUser(string userName, List<string> emails);
        void UpdateProfileTermsAccepted(string userName);
        /// <summary>
        /// Failed login attempts are counted per user name. Increment and reset return nothing, so
        /// the count is read back through GetFailedLoginAttemptCount.
        /// </summary>
        int GetFailedLoginAttemptCount(string userName);
        void IncrementFailedLoginAttemptCount(string userName);
        void ResetFailedLoginAttemptCount(string userName);
        IEnumerable<Organisation> GetOwnedOrganisations(string username);
        void Delete(string username);
    }
}
