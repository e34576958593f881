/*
 * Handles user account tasks that sit around the identity service. It queues verification and
 * password-reset emails, links login emails to contacts, deletes and merges profiles, saves view
 * preferences, and builds lookup lists for profile forms. The email methods build a dictionary of
 * named parameters and pass it, with a queue job type and the "Staff" value, to the email queue
 * service. A profile merge uses an encrypted "id|username" code: MergeProfileCode makes it for the
 * current user, and MergeProfile consumes it under a different user, moving emails across and then
 * deleting the old user. Within this class, only DeleteUser calls SaveChanges on the database unit
 * of work.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Globalization; 
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text;
using Bralario.Business.Practice.Abstract;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Models;
using System.Data.Entity.Validation;
using Bralario.Business.Common.Abstract;
using Bralario.Identity.Models;
#endregion

namespace Bralario.Business.Practice.Concrete
{
    public class ProfileService : IProfileService
    {
        /// <summary>
        /// Collaborators: the email queue, the database unit of work, the table unit of work
        /// (current user's BaseUrl, notifications, timers, audits) and the identity service.
        /// </summary>
        private IEmailQueueService _emailQueueService;
        private IDatabaseUnitOfWork _db;
        private ITableUnitOfWork _table;
        private IUserIdentityService _identity;

        public ProfileService(IDatabaseUnitOfWork db, ITableUnitOfWork table, IUserIdentityService identity, IEmailQueueService emailQueueService)
        {
            _db = db;
            _table = table;
            _identity = identity;
            _emailQueueService = emailQueueService;
        }

        #region Email and invitations
        /// <summary>
        /// The user is looked up by name and passed to the queue along with the parameters. A null
        /// or empty slug is sent as an empty string.
        /// </summary>
        public void SendEmailVerificationForNewUser(string userName, string email, string token, string slug)
        {
	        var user = _identity.GetUser(userName);

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            parameters.Add("UserName", userName);
            parameters.Add("Email", email);
            parameters.Add("Token", token);
            parameters.Add("Slug", string.IsNullOrEmpty(slug) ? "" : slug);
            // Parameter keys must match the names the queued job reads, so renaming a key changes
            // what the job receives.
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.EmailVerification_NewUser, parameters, user, "Staff");
        }

        /// <summary>
        /// Same as the new-user email but without a slug and under a different job type.
        /// MergeProfile also uses it for each email it moves.
        /// </summary>
        public void SendEmailVerificationForNewLogin(string userName, string email, string token)
        {
            var user = _identity.GetUser(userName);

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("BaseUrl", _table.CurrentUser.BaseUrl);
            parameters.Add("UserName", userName);
            parameters.Add("Email", email);
            parameters.Add("Token", token);
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.EmailVerification_ToFirstProfile, parameters, user, "Staff");
        }

        /// <summary>
        /// The user is found by email including non-valid accounts. Returns true only when a user
        /// was found and the email was queued; otherwise nothing is sent.
        /// </summary>
        public bool SendEmailForForgotPassword(Contact contact)
        {
            bool result = false;
            var token = _db.UserProfiles.GetToken(contact);
            var user = _identity.GetUserByEmailIncludingNonValid(contact.Email);
            if (user != null)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("BaseUrl", _table.CurrentUser.BaseUrl);
                parameters.Add("Email", contact.Email);
                parameters.Add("Token", token);
                parameters.Add("userFromEmail", user.FullName);
                _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.ForgotPassword, parameters, user, "Staff");
                result = true;
            }
            return result;
        }
        #endregion

        #region User profile

        public ServiceResult UpdateRelations(string userName, IList<string> loginEmails, bool forNewUser, string loginProvider = null)
        {
            // remove duplicates
            loginEmails = loginEmails.Distinct().ToList();

            ServiceResult result;
            try
            {
                // Emails are handled one by one inside the try. A DbEntityValidationException
                // stops the loop and becomes a failed result, while other exceptions propagate.
                // The new-user audit and cache clearing still run after a validation failure.
                loginEmails.ToList().ForEach(em => _db.Contacts.UpdateUserNameLinksForEmail(em));

                result = ServiceResult.Succeeded();
            }
            catch (DbEntityValidationException ex)
            {
                result = ex.ToFailedResult();
            }

            if (forNewUser)
            {
                // Records the new user and login provider in the table store's application audits.
                _table.ApplicationAudits.SetNewUser(userName, loginProvider);

                _identity.GetUser(userName);
            }

            // clear cache for organisation
            ApplicationDataCache.ClearStartsWith(string.Format("user_service_active_organisations_{0}", userName));

            // Cached active-organisation entries for this user name are cleared before returning.
            return result;
        }
        
        public Contact GetUser(long organisationId, string userName)
        {
            return _db.Contacts.GetContactByUserName(organisationId, userName);
        }

        public void UpdateEmailLinks(string userName)
        {
            _db.Contacts.UpdateUserNameLinksForUsername(userName);
        }

        /// <summary>
        /// Order of steps: contact links are updated first, then table-stored notifications and
        /// timers are removed, then the identity user. SaveChanges then persists the database
        /// changes.
        /// </summary>
        public void DeleteUser(string userName)
        {
            //delete link for project records
            UpdateEmailLinks(userName);

            _table.Notifications.DeleteAll(userName);
            _table.UserTimers.DeleteUser(userName);

            _identity.DeleteUser(userName);

            _db.SaveChanges();
        }

        /// <summary>
        /// Returns null when the code maps to no email; otherwise the identity, even if it is not
        /// yet valid.
        /// </summary>
        public SynergyIdentity FindProfileByInvitationId(string invitationCode)
        {
            var email = _db.UserProfiles.GetEmailWithCheckToken(invitationCode);
            // important, do not clear token when resetting for new user creation, do that after user creation
            if (string.IsNullOrEmpty(email))
                return null;

            return _identity.GetUserByEmailIncludingNonValid(email);
        }

        /// <summary>
        /// The plain text is "profileId|userName"; for example, profile 12 of user1 gives
        /// "12|user1" before encryption.
        /// </summary>
        public string MergeProfileCode()
        {
            string value = string.Format("{0}|{1}", _db.CurrentUser.UserProfileId, _db.CurrentUser.UserName);
            CryptographerService crypt = new CryptographerService();
            value = crypt.Encrypt(value);
            return value;
        }

        /// <summary>
        /// MergeProfile expects a code from MergeProfileCode created by another user; the decrypted
        /// text must be non-empty.
        /// </summary>
        public bool MergeProfile(string code)
        {
            CryptographerService crypt = new CryptographerService();
            code = crypt.Decrypt(code);

            if (string.IsNullOrEmpty(code))
                throw new ValidationException("Code is not valid");

            // RemoveEmptyEntries drops blank pieces, and exactly two parts are required. A user
            // name that contains "|" splits into more parts and is rejected.
            string[] codeParts = code.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

            if (codeParts.Length != 2)
                throw new ValidationException("Code is not valid");

            long profileId = codeParts[0].ToLong();
            string profileUserName = codeParts[1];

            // A code made by the current user cannot merge into itself; names are compared
            // case-insensitively.
            if (string.Equals(profileUserName, _db.CurrentUser.UserName, StringComparison.OrdinalIgnoreCase))
                throw new ValidationException("Code is not valid");

            var currentProfile = _identity.GetUser(_db.CurrentUser.UserName);
            var currentEmails = _identity.GetEmailsByUserName(_db.CurrentUser.UserName);
            var emailsToMerge = _identity.GetEmailsByUserName(profileUserName);

            emailsToMerge.ForEach(synergylogin =>
            {
                // Emails the current profile already holds are skipped. Each moved email needs
                // re-verification, so a verification mail is sent to it under the current user's
                // user name.
                var matchedEmail = currentEmails.Where(l => l.ClaimEmail == synergylogin.ClaimEmail).FirstOrDefault();
                // Emails are matched by exact ClaimEmail equality.
                if (matchedEmail == null)
                {
                    var userIdentityResult = _identity.MoveEmailToProfile(_db.CurrentUser.UserName, synergylogin.ClaimEmail);
                    // A null result from the move means no verification email is sent for that
                    // address.
                    if (userIdentityResult != null)
                    {
                        SendEmailVerificationForNewLogin(_db.CurrentUser.UserName,synergylogin.ClaimEmail, userIdentityResult.ValidationToken);
                    }
                }
            });

            // Runs only after every email has been handled, removing the old user's links,
            // notifications, timers and identity. It returns true because failures surface as
            // exceptions.
            DeleteUser(profileUserName);
            UpdateEmailLinks(profileUserName);

            return true;
        }

        public string GetEmailWithCheckToken(string token, bool clearToken = false)
        {
            // clearToken defaults to false, so a plain check leaves the token usable.
            return _db.UserProfiles.GetEmailWithCheckToken(token, clearToken);
        }

        public Contact GetContactWithCheckToken(string token, bool clearToken = false)
        {
            return _db.UserProfiles.GetContactWithCheckToken(token, clearToken);
        }

        public IList<ListItem> GetIndustryItems()
        {
            // A blank item with Value -1 is put first, ahead of the industries.
            var items = _db.Industries.GetItems(true);
            items.Insert(0, new ListItem() { Text = "", Value = -1 });

            return items;
        }

        public IList<ListItem> GetCountryItems()
        {
            return WellKnownData.Countries.Select(x => new ListItem() { Value = x.Id, Text = x.Name }).ToList();
        }

        /// <summary>
        /// Fixed size bands in which value and text are the same.
        /// </summary>
        public IList<ListItemString> GetOrgSizeItems()
        {
            return new List<ListItemString>()
            {
                new ListItemString() { Value = "1-5", Text = "1-5" },
                new ListItemString() { Value = "6-30", Text = "6-30" },
                new ListItemString() { Value = "31-100", Text = "31-100" },
                new ListItemString() { Value = "100+", Text = "100+" },
            };
        }

        /// <summary>
        /// The four listed English cultures come first in this order. All other specific cultures
        /// follow, sorted by English name.
        /// </summary>
        public IList<ListItemString> GetCultureItems()
        {
            // English priority list
            List<ListItemString> items = new List<ListItemString>()
            {
                new ListItemString() { Value = "en-US", Text = "English - United States" },
                new ListItemString() { Value = "en-GB", Text = "English - United Kingdom" },
                new ListItemString() { Value = "en-AU", Text = "English - Australia" },
                new ListItemString() { Value = "en-NZ", Text = "English - New Zealand" },
            };

            foreach (CultureInfo cultureInfo in CultureInfo.GetCultures(CultureTypes.SpecificCultures).OrderBy(c => c.EnglishName).ToList())
            {
                // Skips the four cultures already listed so none appears twice.
                if (cultureInfo.Name != "en-AU" && cultureInfo.Name != "en-NZ" && cultureInfo.Name != "en-US" && cultureInfo.Name != "en-GB")
                {
                    items.Add(new ListItemString() { Value = cultureInfo.Name, Text = cultureInfo.EnglishName });
                }
            }

            return items;
        }

        public IList<ListItemString> GetTimezoneItems()
        {
            // Time zone Id is used as the value, which GetTimezoneDisplayName maps back to a
            // display name.
            return TimeZoneInfo.GetSystemTimeZones().Select(t => new ListItemString() { Value = t.Id, Text = t.DisplayName }).ToList();
        }

        public string GetTimezoneDisplayName(string id)
        {
            // An unknown id is returned unchanged, so a null id comes back as null.
            var name = id;
            var zone = TimeZoneInfo.GetSystemTimeZones().Where(t => t.Id == id).FirstOrDefault();
            if (zone != null)
                name = zone.DisplayName;
            return name;
        }

        public void UpdateUseCent(string userName, bool use)
        {
            _identity.UpdatePreferenceCent(userName, use);
        }

        public void UpdateDocumentViewName(string userName, string viewName)
        {
            _identity.UpdateDocumentViewName(userName, viewName);
        }


        public void UpdateDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending)
        {
            _identity.UpdateDocumentSettings(userName, viewName, orderByField, orderByFieldAscending);
        }

        public void UpdateInvoiceDocumentSettings(string userName, string viewName, string orderByField, bool orderByFieldAscending)
        {
            _identity.UpdateInvoiceDocumentSettings(userName, viewName, orderByField, orderByFieldAscending);
        }

        public void UpdateImageGallerySettings(string userName, string imageGalleryViewName, string orderByField, bool orderByFieldAscending)
        {
            _identity.UpdateGallerySettings(userName, imageGalleryViewName, orderByField, orderByFieldAscending);
        }

        public void UpdateImageGalleryViewName(string userName, string viewName)
        {
            _identity.UpdateImageGalleryViewName(userName, viewName);
        }

        public ODataUserPreference GetODataUserPreference(long organisationId, long contactId)
        {
            return _db.ODataUserPreferences.GetbyContactId(organisationId, contactId);
        }

        public bool SetODataUserPreference(ODataUserPreference userPreference)
        {
            // Chooses Update or Create by whether a preference already exists for this
            // organisation and contact. No SaveChanges is called here, and any exception gives
            // false.
            ODataUserPreference dbUserPreference = _db.ODataUserPreferences.GetbyContactId(userPreference.OrganisationId, userPreference.ContactId);
            try
            {
                if (dbUserPreference != null)
                {
                    _db.ODataUserPreferences.Update(userPreference);
                }
                else
                {
                    _db.ODataUserPreferences.Create(userPreference);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //Avatar
        public string GetProfileImageUrl(int? imageOption, int size, string username, string email, string fullName)
        {
            string result = "";
            // Option 0 or null builds an initials image address sized by size. Option 1 uses the
            // MD5 of the email, and 2 builds a blob path for the user name. Any other value
            // returns an empty string.
            switch (imageOption)
            {
                // Initials
                case 0:
                case null:
                    string initials = fullName.ToInitials();
                    result = string.Format("https://profileimages.example/avatar/{0}/{1}.jpg", size, initials);
                    break;
                // Gravatar
                case 1:
                    result = string.Format("https://secure.gravatar.com/avatar/{0}", EncryptMD5(email));
                    break;
                // Uploaded
                case 2:
                    result = string.Format("{0}{1}/{2}/profile/{3}", WellKnownConfig.BlobUri, "userimage", username, "image");
                    break;
            }
            return result;
        }

        public List<SynergyLogin> GetValidEmails(string userName)
        {
            // Builds a new list holding only the login emails whose Valid flag is set.
            return new List<SynergyLogin>().Tee(l => l.AddRange(_identity.GetEmailsByUserName(userName).Where(u => u.Valid)));
        }

        public void UpdateDemoEmailsForUser(string userName, List<string> emails)
        {
            _identity.UpdateDemoEmailLinks(userName, emails);
        }

        /// <summary>
        /// Hashes the ASCII bytes of the value and writes each byte as two lowercase hex digits,
        /// giving 32 characters. For example, byte 0x0A becomes "0a". Case is not normalized, so
        /// differently cased emails hash differently.
        /// </summary>
        private static string EncryptMD5(string Value)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] data = Encoding.ASCII.GetBytes(Value);
            data = x.ComputeHash(data);
            string ret = "";
            for (int i = 0; i < data.Length; i++)
                ret += data[i].ToString("x2").ToLower();
            return ret;
        }
        #endregion
        public void UpdateProfileTermsAccepted(string userName)
        {
            _identity.UpdateProfileTermsAccepted(userName);
        }

        /// <summary>
        /// The failed-login count methods pass straight through to the identity service.
        /// </summary>
        public int GetFailedLoginAttemptCount(string userName)
        {
            return _identity.GetFailedLoginAttemptCount(userName);
        }

        public void IncrementFailedLoginAttemptCount(string userName)
        {
            _identity.IncrementFailedLoginAttemptCount(userName);
        }
        public void ResetFailedLoginAttemptCount(string userName)
        {
            _identity.ResetFailedLoginAttemptCount(userName);
        }

        #region Delete user ownership
        /// <summary>
        /// Get the lists of Active organisations owned by the given username
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public IEnumerable<Organisation> GetOwnedOrganisations(string username)
        {
            IList<Organisation> organisations = _db.Organisations.GetActiveOrganisationsForUser(username);
            // A null or empty organisation list yields an empty sequence rather than null.
            if (organisations == null || organisations.Count == 0)
                return Enumerable.Empty<Organisation>();

            List<string> userEmails = _identity.GetEmailsByUserName(username).Select(eachEmail => eachEmail.ClaimEmail).ToList();

            List<Organisation> subscriptions = new List<Bralario.Models.Organisation>();
            foreach (Organisation organisation in organisations)
            {
                // reload with subscription
                var org = _db.Organisations.GetById(organisation.Id);
                if (org != null)
                {
                    // The user owns an organisation when its subscription owner email exactly
                    // equals one of the user's login emails; List.Contains is case-sensitive here.
                    if (userEmails.Contains(org.Subscription.OwnerEmail))
                        subscriptions.Add(org);
                }
            }

            return subscriptions;
        }

        /// <summary>
        /// Delete user if the user is not an owner of any organisation's subcription
        /// </summary>
        /// <param name="username"></param>
        public void Delete(string username)
        {
            // Deletion is refused while any owned organisation remains, and the message gives how
            // many; otherwise the full DeleteUser sequence runs.
            IEnumerable<Organisation> ownedOrgs = GetOwnedOrganisations(username);
            if (ownedOrgs != null && ownedOrgs.Count() > 0)
                throw new ValidationException($"Cannot delete user as user is owner of {ownedOrgs.Count()} organisation(s).");

            DeleteUser(username);
        }
        #endregion
    }
}
