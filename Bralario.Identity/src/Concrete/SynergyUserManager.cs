using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.Identity;
using Bralario.Identity.Abstract;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.L10n;

namespace Bralario.Identity.Concrete
{
    /// <summary>
    ///     The SynergyUserManager class.
    /// </summary>
    /// <seealso cref="ISynergyUserManager"/>
    public class SynergyUserManager : ISynergyUserManager
    {
        /// <summary>
        ///     The context.
        /// </summary>
        private SynergyDbContext _context;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SynergyUserManager"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        public SynergyUserManager(SynergyDbContext context)
        {
            this._context = context;
        }

        /// <summary>
        /// Adds the synergy login.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="email">The email.</param>
        /// <param name="loginInfo">The login info.</param>
        /// <param name="valid">If set to <c>true</c> [valid].</param>
        /// <param name="isExternal">If set to <c>true</c> [is external].</param>
        /// <param name="isPrimary">If set to <c>true</c> [is primary].</param>
        public SynergyLogin AddSynergyLogin(string userName, string email, UserLoginInfo loginInfo, bool valid, bool isExternal, bool isPrimary = false)
        {
            // A login is added only when no row has the same user, email, provider and key. A
            // repeated call returns null and writes nothing.
            if (_context.SynergyLogins.Any(x => x.UserName == userName && x.ClaimEmail == email && x.LoginProvider == loginInfo.LoginProvider && x.ProviderKey == loginInfo.ProviderKey) == false)
            {
                var item = new SynergyLogin
                    {
                        UserName = userName,
                        ClaimEmail = email,
                        IsExternal = isExternal,
                        IsPrimary = isPrimary, 
                        LoginProvider = loginInfo.LoginProvider,
                        ProviderKey = loginInfo.ProviderKey,
                        Valid = valid,
                        ValidationToken = valid == false ? Guid.NewGuid().ToString() : null
                    };

                _context.SynergyLogins.Add(item);
                _context.SaveChanges();

                // The "at least one email verified" flag is cached per user, so every change to a
                // user's logins drops that cache entry.
                this.ResetEmailVerifiedCache(userName);

                return item;
            }

            return null;
        }

        /// <summary>
        /// Determines whether the specified email is avaliable.
        /// </summary>
        /// <param name="email">The email.</param>
        public bool AvaliableEmail(string email)
        {
            return _context.SynergyLogins.Any(x => x.ClaimEmail == email) == false;
        }

        /// <summary>
        /// Determines whether the specified email is avaliable.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <param name="UserName">Name of the user.</param>
        public string AvaliableEmailWithMessages(string email, string UserName)
        {
            var retVal = "";
            // The return value is either a localized message or the literal "True". Callers must
            // compare against that string.
            if (_context.SynergyLogins.Any(x => x.ClaimEmail == email && x.UserName == UserName) == true)
            {
                retVal = Strings.ThisEmailAlreadyLinkedToThisProfile;
            }
            else if (_context.SynergyLogins.Any(x => x.ClaimEmail == email && x.UserName != UserName) == true)
            {
                retVal = Strings.ThisEmailAlreadyLinkedToAnotherProfile;
            }
            else
            {
                retVal = "True";
            }

            return retVal;
        }

        /// <summary>
        /// Determines whether the specified email is avaliable.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="email">The email.</param>
        public async Task<bool> AvaliableEmailAsync(string userName, string email)
        {
            // A blank user name always counts as not available. An email counts as available when
            // it is free or linked only to this same user.
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }

            return await _context.SynergyLogins.AnyAsync(x => x.ClaimEmail == email && x.UserName != userName) == false;
        }

        /// <summary>
        /// Determines whether the specified email is avaliable.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="email">The email.</param>
        public bool AvaliableEmail(string userName, string email)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }

            return _context.SynergyLogins.Any(x => x.ClaimEmail == email && x.UserName != userName) == false;
        }

        /// <summary>
        /// Gets an available user name based on the requested one.
        /// </summary>
        /// <param name="newUserName">The requested user name.</param>
        /// <returns>
        /// The available user name.
        /// </returns>
        public async Task<string> GetAvailableUserNameAsync(string newUserName)
        {
            // A blank requested name returns an empty string instead of a suggestion.
            if (string.IsNullOrWhiteSpace(newUserName))
            {
                return string.Empty;
            }

            // All users with this name in their name, different cases
            newUserName = newUserName.ToLower();
            // Contains matches substrings, so "anna" also brings back "joanna" and "anna3". The
            // regex below keeps only the numbered forms of the exact name.
            var existingUsers = await this._context.Users.Where(u => u.UserName.Contains(newUserName)).Select(u => u.UserName).ToListAsync();

            // If no users found in a database
            if (existingUsers.Count == 0)
            {
                return newUserName;
            }

            // If the only user found is the same as the newUserName
            if (existingUsers.Count == 1 && existingUsers[0].ToLower() == newUserName)
            {
                // The only hit is the exact name in some casing, so the first numbered form,
                // suffix 1, is handed back.
                return newUserName + "1";
            }

            // Build Regex
            var pattern = "^" + Regex.Escape(newUserName) + @"\d+$";
            var regex = new Regex(pattern);

            // Filter out Users with the wrong name pattern
            var nameTaken = existingUsers.Any(x => x.ToLower() == newUserName);
            existingUsers = existingUsers.Select(x => x.ToLower()).Where(x => regex.IsMatch(x)).ToList();

            // No users with the Regex pattern found
            if (existingUsers.Count == 0)
            {
                // Besides names that merely contain the requested one, only the name itself may
                // have been found; then its first numbered form is handed back.
                return nameTaken ? newUserName + "1" : newUserName;
            }

            // Find Max index
            var maxId = existingUsers.Select(x => int.Parse(x.Substring(newUserName.Length))).Max() + 1;

            return newUserName + maxId;
        }

        /// <summary>
        /// Gets all logins for the particularuser.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public IList<SynergyLogin> GetValidLoginsByUserName(string userName)
        {
            return _context.SynergyLogins.Where(x => x.UserName == userName && x.Valid).ToList();
        }

        /// <summary>
        /// Gets the login with new token by id.
        /// </summary>
        /// <param name="id">Identifier of record with expired email.</param>
        public SynergyLogin GetLoginWithNewTokenById(long id)
        {
            // Find returns null for an unknown id, and the next line would then fail. On success
            // the login returns to unverified with a new token.
            var item = _context.SynergyLogins.Find(id);
            item.Valid = false;
            item.ValidationToken = Guid.NewGuid().ToString();
            _context.SaveChanges();

            this.ResetEmailVerifiedCache(item.UserName);

            return item;
        }

        /// <summary>
        /// Gets the primary email for user.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public string GetPrimaryEmail(string userName)
        {
            var result = _context.SynergyLogins.FirstOrDefault(x => x.UserName == userName && x.IsPrimary);
            if (result != null)
            {
                return result.ClaimEmail;
            }

            return null;
        }

        /// <summary>
        /// Gets the primary email for user asynchronous.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public async Task<string> GetPrimaryEmailAsync(string userName)
        {
            var result = await _context.SynergyLogins.FirstOrDefaultAsync(x => x.UserName == userName && x.IsPrimary);
            if (result != null)
            {
                return result.ClaimEmail;
            }

            return null;
        }

        /// <summary>
        /// Gets the user by userName.
        /// </summary>
        /// <param name="userId">Id of the user.</param>
        /// <returns>The user.</returns>
        public SynergyIdentity GetUser(string userId)
        {
            return this.SelectSynergyIdentity(null, userId);
        }

        /// <summary>
        /// Gets the user by userName.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <returns>The user.</returns>
        public SynergyIdentity GetUserByUserName(string userName)
        {
            // This user name maps to a fixed identity built in code, and no database lookup is
            // done for it.
            if (userName == @"appdeveloper")
            {
                return SynergyIdentity.WorkerRoleUser();
            }

            return this.SelectSynergyIdentity(userName, null);
        }

        /// <summary>
        /// Returns a SynergyIdentity either by userId or userName.
        /// </summary>
        /// <param name="userName">The user name.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns>A new SynergyIdentity</returns>
        private SynergyIdentity SelectSynergyIdentity(string userName, string userId)
        {
            // A user name that is null or whitespace switches the lookup to the id.
            bool useConditionAsName = !string.IsNullOrWhiteSpace(userName);

              // When a user name is given, any login of the user may match and FirstOrDefault
              // picks one, so Email is not guaranteed to be the primary one. Lookup by id requires
              // the primary login, so a user with no primary login yields null.
              return (from u in _context.Users
                      join l in _context.SynergyLogins
                          on u.UserName equals l.UserName
                      where (useConditionAsName == true && u.UserName == userName) ||
                (useConditionAsName == false && u.Id == userId && l.IsPrimary)
                      select new SynergyIdentity
                      {
                          ProfileId = u.ProfileId,
                          UserName = u.UserName,
                          UserId = u.Id,
                          FirstName = u.FirstName,
                          LastName = u.LastName,
                          Email = l.ClaimEmail,
                          Description = u.Description,
                          Phones = u.Phones,
                          Address = u.Address,
                          TimezoneId = u.TimeZoneId,
                          Website = u.Website,
                          CultureId = u.CultureId,
                          ImageOption = u.ImageOption,
                          LastAccessDate = u.LastAccessDate,
                          LastAccessSlug = u.LastAccessSlug,
                          UseCent = u.UseCent,
                          UseFloatTime = u.UseFloatTime,
                          PageSize = u.PageSize,
                          Salt = u.Salt,
                          LoginProvider = l.LoginProvider
                      }).FirstOrDefault();
        }

        /// <summary>
        /// Gets the user by email incluing non comfirmed.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>The user.</returns>
        public SynergyIdentity GetUserByEmailIncludingNonConfirmed(string email)
        {
            return (from u in this._context.Users
                    join l in this._context.SynergyLogins on u.UserName equals l.UserName
                    where l.ClaimEmail == email
                    select new SynergyIdentity
                        {
                        ProfileId = u.ProfileId,
                        UserName = u.UserName,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        Description = u.Description,
                        Phones = u.Phones,
                        Address = u.Address,
                        TimezoneId = u.TimeZoneId,
                        Website = u.Website,
                        CultureId = u.CultureId,
                        ImageOption = u.ImageOption,
                        Email = l.ClaimEmail,
                        LoginProvider = l.LoginProvider,
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Gets the name of the user by email incluing non comfirmed.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>
        /// Returns ID or empty string.
        /// </returns>
        public string GetUserNameByEmailIncludingNonConfirmed(string email)
        {
            // Unlike GetUserNameByEmail, a missing email gives an empty string here instead of
            // null.
            var synergyLogin = this._context.SynergyLogins.Where(u => u.ClaimEmail == email).FirstOrDefault();

            if (synergyLogin != null)
            {
                return synergyLogin.UserName;
            }

            return "";
        }

        /// <summary>
        /// Gets the user by email.
        /// </summary>
        /// <param name="email">The email.</param>
        /// <returns>The user.</returns>
        public SynergyIdentity GetUserByEmail(string email)
        {
            // Only a verified login matches, so an email still awaiting verification yields null.
            return (from u in this._context.Users
                    join l in this._context.SynergyLogins on u.UserName equals l.UserName
                    where l.ClaimEmail == email && l.Valid
                    select new SynergyIdentity
                    {
                        ProfileId = u.ProfileId,
                        UserName = u.UserName,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        Description = u.Description,
                        Phones = u.Phones,
                        Address = u.Address,
                        TimezoneId = u.TimeZoneId,
                        Website = u.Website,
                        CultureId = u.CultureId,
                        ImageOption = u.ImageOption,
                        LoginProvider = l.LoginProvider,
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Gets the user by profile identifier.
        /// </summary>
        /// <param name="profileId">Identifier of the profile.</param>
        /// <returns>The user.</returns>
        public SynergyIdentity GetUserByProfileId(long profileId)
        {
            return (from u in this._context.Users
                    join l in this._context.SynergyLogins on u.UserName equals l.UserName
                    where u.ProfileId == profileId && l.Valid
                    select new SynergyIdentity
                    {
                        ProfileId = u.ProfileId,
                        UserName = u.UserName,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        Description = u.Description,
                        Phones = u.Phones,
                        Address = u.Address,
                        TimezoneId = u.TimeZoneId,
                        Website = u.Website,
                        CultureId = u.CultureId,
                        ImageOption = u.ImageOption,
                        LoginProvider = l.LoginProvider
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Moves the email to the particular profile.
        /// </summary>
        /// <param name="username">The username.</param>
        /// <param name="email">The email.</param>
        public SynergyLogin MoveEmailToProfile(string username, string email)
        {
            var retVal = (SynergyLogin)null;

            // Move SynergyLogin
            _context.SynergyLogins.Where(e => e.ClaimEmail == email).ToList().ForEach(
                e =>
                    {
                        e.UserName = username;
                        e.IsPrimary = false;
                        e.Valid = false;
                        e.ValidationToken = Guid.NewGuid().ToString();
                        retVal = e;
                    });
            this._context.SaveChanges();
            this.ResetEmailVerifiedCache(username);

            // Then clear cache image that might be on user's link
            this.ClearImageCacheForUserName(username);

            return retVal;
        }

        /// <summary>
        /// Gets the name of the user by email.
        /// </summary>
        /// <param name="email">User's email.</param>
        /// <returns>
        /// The user.
        /// </returns>
        public string GetUserNameByEmail(string email)
        {
            var item = _context.SynergyLogins.Where(x => x.ClaimEmail == email).FirstOrDefault();

            return item?.UserName;
        }

        /// <summary>
        /// Gets the name of the user names by email asynchronous.
        /// </summary>
        /// <param name="email">The email.</param>
        public async Task<IList<string>> GetUserNamesByEmailAsync(string email)
        {
            return await _context.SynergyLogins.Where(x => x.ClaimEmail == email).Select(x => x.UserName).ToListAsync();
        }

        /// <summary>
        /// Gets the user names by emails.
        /// </summary>
        /// <param name="emails">The emails.</param>
        public IList<ListItemString> GetUserNamesByEmails(List<string> emails)
        {
            return _context.SynergyLogins.Where(x => emails.Contains(x.ClaimEmail) && x.Valid).OrderBy(x => x.UserName).Select(x =>
                new ListItemString
                {
                    Text = x.ClaimEmail,
                    Value = x.UserName
                }).ToList();
        }

        /// <summary>
        /// Gets the user name with verification token asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        public async Task<string> GetUserNameWithVerificationTokenAsync(string token)
        {
            var cancel = new CancellationToken();
            // SingleOrDefaultAsync throws when more than one unverified login carries the same
            // token.
            var synergyLogin = await _context.SynergyLogins.Where(x => x.Valid == false && x.ValidationToken == token).SingleOrDefaultAsync(cancel);

            if (synergyLogin != null)
            {
                // Marking the login verified also clears its token, so the same token cannot
                // verify the login a second time.
                synergyLogin.Valid = true;
                synergyLogin.ValidationToken = null;
                await _context.SaveChangesAsync(cancel);
                this.ResetEmailVerifiedCache(synergyLogin.UserName);

                return synergyLogin.UserName;
            }

            return null;
        }

        /// <summary>
        /// Updates the user login as valid asynchronous.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="email">The email.</param>
        public async Task UpdateUserLoginAsValidAsync(string userName, string email)
        {
            var cancel = new CancellationToken();
            // Only an unverified login is touched. If it is already verified, the method does
            // nothing.
            var synergyLogin = await _context.SynergyLogins.Where(x => x.UserName == userName && x.ClaimEmail == email && x.Valid == false).SingleOrDefaultAsync(cancel);

            if (synergyLogin != null)
            {
                synergyLogin.Valid = true;
                synergyLogin.ValidationToken = null;
                await _context.SaveChangesAsync(cancel);
                this.ResetEmailVerifiedCache(synergyLogin.UserName);
            }
        }

        /// <summary>
        /// Removes the synergy login.
        /// </summary>
        /// <param name="id">Identifier of SynergyLogin.</param>
        public async Task<SynergyLogin> RemoveSynergyLoginAsync(long id)
        {
            var cancel = new CancellationToken();
            var login = await _context.SynergyLogins.Where(x => x.Id == id).FirstOrDefaultAsync(cancel);
            if (login != null)
            {
                // Only the provider and key are copied into a new object and returned, since the
                // tracked entity is deleted by the save below.
                var removedLogin = new SynergyLogin { LoginProvider = login.LoginProvider, ProviderKey = login.ProviderKey };
                _context.SynergyLogins.Remove(login);
                await _context.SaveChangesAsync(cancel);
                this.ResetEmailVerifiedCache(login.UserName);
                return removedLogin;
            }

            return null;
        }

        /// <summary>
        /// Sets the primary login.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="id">Identifier of SynergyLogin.</param>
        public async Task<IdentityResult> SetPrimaryLoginAsync(string userName, long id)
        {
            var cancel = new CancellationToken();
            var logins = await _context.SynergyLogins.Where(x => x.UserName == userName).ToListAsync(cancel);
            var login = logins.FirstOrDefault(x => x.Id == id);

            // Only a verified login that belongs to this user can become primary.
            if (login == null || !login.Valid)
            {
                return IdentityResult.Failed("Can't set primary email for invalid login");
            }

            // Exactly one of the user's logins is left primary, and all the others are cleared in
            // the same save.
            foreach (var l in logins)
            {
                if (l.Id == id)
                {
                    l.IsPrimary = true;
                }
                else
                {
                    l.IsPrimary = false;
                }
            }

            try
            {
                await _context.SaveChangesAsync(cancel);
                return IdentityResult.Success;
            }
            catch (DbEntityValidationException dbe)
            {
                // Retrieve the error messages as a list of strings.
                var msgs = new List<string>();

                // Entity validation messages are flattened into the failed result instead of being
                // thrown.
                foreach (var eve in dbe.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        msgs.Add(ve.ErrorMessage);
                    }
                }

                return IdentityResult.Failed(msgs.ToArray());
            }
        }

        /// <summary>
        /// Updates the particular profile image option.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        /// <param name="optionValue">The option value.</param>
        /// <returns>The Task.</returns>
        public async Task<IdentityResult> UpdateProfileImageOptionAsync(string userName, int optionValue)
        {
            var cancel = new CancellationToken();
            var user = await _context.Users.FirstOrDefaultAsync(x => x.UserName == userName, cancel);

            if (user == null)
            {
                return IdentityResult.Failed(string.Format("Can't find the user - {0}", userName));
            }

            user.ImageOption = optionValue;
            await _context.SaveChangesAsync(cancel);

            this.ClearImageCacheForUserName(user.UserName);

            return IdentityResult.Success;
        }

        /// <summary>
        /// Updates the user profile asynchronous.
        /// </summary>
        /// <param name="userId">Identifier of the user.</param>
        /// <param name="identity">The synergy identity.</param>
        public async Task<IdentityResult> UpdateUserProfileAsync(string userId, SynergyIdentity identity)
        {
            var cancel = new CancellationToken();
            var user = await _context.Users.FirstOrDefaultAsync(x => x.Id == userId, cancel);

            if (user == null)
            {
                return IdentityResult.Failed(string.Format("Can't find the user - {0}", userId));
            }

            user.FirstName = identity.FirstName;
            user.LastName = identity.LastName;
            user.Description = identity.Description;
            user.Website = identity.Website;
            user.Address = identity.Address;
            user.Phones = identity.Phones;
            user.Salt = identity.Salt;

            // A blank time zone or culture keeps the stored value. The other fields are
            // overwritten even when they are null.
            if (string.IsNullOrWhiteSpace(identity.TimezoneId) == false)
            {
                user.TimeZoneId = identity.TimezoneId;
            }

            if (string.IsNullOrWhiteSpace(identity.CultureId) == false)
            {
                user.CultureId = identity.CultureId;
            }

            await _context.SaveChangesAsync(cancel);

            // Profile image settings are cached by email, so any profile change drops every image
            // key for this user.
            this.ClearImageCacheForUserName(user.UserName);

            return IdentityResult.Success;
        }

        /// <summary>
        /// Clear image cache for any particular profile image settings link.
        /// </summary>
        /// <param name="userName">The username.</param>
        public void ClearImageCacheForUserName(string userName)
        {
            // Image is generated based from any email address 
            foreach (var login in _context.SynergyLogins.Where(login => login.UserName == userName))
            {
                // This clears by prefix, so every cached entry that begins with this email's image
                // key is removed.
                ApplicationDataCache.ClearStartsWith(GetImageCacheKey(login.ClaimEmail));
            }
        }

        /// <summary>
        /// Gets the cache key of the particular email.
        /// </summary>
        /// <param name="email">The email.</param>
        public static string GetImageCacheKey(string email)
        {
            return string.Format("profile_service_image_settings_{0}", email);
        }

        /// <summary>
        /// Updates the user profile asynchronous.
        /// </summary>
        /// <param name="userId">Identifier of the user.</param>
        /// <param name="firstName">First Name of the user.</param>
        /// <param name="LastName">Last Name of the user.</param>
        /// <param name="cultureId">The culture identifier.</param>
        /// <param name="timezoneId">The timezone identifier.</param>
        public async Task<SynergyUser> UpdateUserProfileAsync(string userId, string firstName, string LastName, string cultureId, string timezoneId)
        {
            var cancel = new CancellationToken();
            var user = await _context.Users.FirstOrDefaultAsync(x => x.Id == userId, cancel);

            if (user == null)
            {
                return null;
            }

            user.FirstName = firstName;
            user.LastName = LastName;
            // Unlike the overload above, the time zone and culture are always written, even when
            // they are null or blank.
            user.TimeZoneId = timezoneId;
            user.CultureId = cultureId;
            
            await _context.SaveChangesAsync(cancel);

            this.ClearImageCacheForUserName(user.UserName);
            
            return user;
        }

        /// <summary>
        /// Gets all logins for the particular userName.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public IList<SynergyLogin> GetAllLogins(string userName)
        {
            return _context.SynergyLogins.Where(x => x.UserName == userName).ToList();
        }

        /// <summary>
        /// Gets the secondary emails incluing non confirmed.
        /// </summary>
        /// <param name="userName">Name of the user.</param>
        public IList<SynergyLogin> GetSecondaryEmailsIncludingNonConfirmed(string userName)
        {
            // This includes unverified secondary logins.
            return this._context.SynergyLogins.Where(x => x.UserName == userName && x.IsPrimary == false).ToList();
        }

        /// <summary>
        /// Gets the cache key of the particular email.
        /// </summary>
        /// <param name="userName">The username.</param>
        private string GetEmailVerifiedCacheKey(string userName)
        {
            return string.Format("at_least_one_email_verified_{0}", userName);
        }

        /// <summary>
        /// Resets the email verification cache.
        /// </summary>
        /// <param name="userName">The username.</param>
        private void ResetEmailVerifiedCache(string userName)
        {
            ApplicationDataCache.Clear(this.GetEmailVerifiedCacheKey(userName));
        }

        /// <summary>
        /// Determines whether the specified user has at least one email verified.
        /// </summary>
        /// <param name="userName">The username.</param>
        public bool HasAnyEmailVerified(string userName)
        {
            // In the sandbox environment and in unit tests every user counts as verified, and the
            // cache is not touched.
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] == "sandbox")
            {
                return true;
            }

            if (UnitTestDetector.IsInUnitTest)
            {
                return true;
            }

            // The result is cached for one minute per user. Login changes made through this class
            // clear it early.
            var oVal = ApplicationDataCache.GetOrAddMinutes<object>(this.GetEmailVerifiedCacheKey(userName), 1, () =>
            {
                return this.GetAllLogins(userName).Any(x => x.Valid);
            });

            // A missing cached value is treated as not verified.
            if (oVal == null)
            {
                return false;
            }

            return (bool)oVal;
        }

        /// <summary>
        /// Updates the demo email links.
        /// </summary>
        /// <param name="userName">The userName.</param>
        /// <param name="emails">The emails.</param>
        public void UpdateDemoEmailLinks(string userName, List<string> emails)
        {
            // This syncs the user's links to exactly the given list. Logins with other emails are
            // deleted, and missing emails are added as verified external "Email" logins.
            var allLogins = this._context.SynergyLogins.Where(s => s.UserName == userName).ToList();

            // Delete logins for this user not found in the list of emails
            allLogins.Where(email => !emails.Contains(email.ClaimEmail)).ToList().ForEach(email => this._context.SynergyLogins.Remove(email));
            this._context.SaveChanges();

            // Find if this demo user has already any primary email link
            var hasPrimary = allLogins.Where(s => s.IsPrimary && emails.Contains(s.ClaimEmail)).FirstOrDefault() != null;

            // Add new demo user's email links that are not yet found in the database.
            var existingEmails = allLogins.Select(s => s.ClaimEmail).ToList();

            emails.Where(p => !existingEmails.Contains(p)).ToList().ForEach(email =>
            {
                this._context.SynergyLogins.Add(new SynergyLogin()
                {
                    ClaimEmail = email,
                    UserName = userName,
                    IsExternal = true,
                    IsPrimary = !hasPrimary,
                    LoginProvider = "Email",
                    ProviderKey = Guid.NewGuid().ToString(),
                    Valid = true,
                    ValidationToken = Guid.NewGuid().ToString()
                });
                // Only the first newly added email can become primary when the user had none.
                // Every later one in the same pass is added as secondary.
                hasPrimary = true;
            });

            this._context.SaveChanges();
        }

        /// <summary>
        /// Get synergy users who are external - they don't have a record in Contact table connected to their UserName and
        /// have accessed the system through any Portal.
        /// </summary>
        /// <returns>List of SynergyIdentities</returns>
        public IList<SynergyIdentity> GetActivePortalUsers()
        {
            SqlCommand cmd;
            DataSet ds;
            List<SynergyIdentity> retVal = new List<SynergyIdentity>();

            // The query picks users who have a contact row linked to a project contact with a
            // portal access date, and who have no active staff contact. It returns one row per
            // distinct email and login provider.
            const string SQL = "\r\n\r\n"
+
"                SELECT DISTINCT\r\n"
+
"                       SynergyLogins.ClaimEmail, AspNetUsers.UserName, AspNetUsers.FirstName, AspNetUsers.LastName, AspNetUsers.TimeZoneId, AspNetUsers.LinkedIn, AspNetUsers.Mobile, AspNetUsers.Phone, AspNetUsers.Phone2, AspNetUsers.Phone3, AspNetUsers.Phone4, AspNetUsers.Phone5, AspNetUsers.Phone6, AspNetUsers.\r\n"
+
"                       SkypeName, AspNetUsers.Twitter, AspNetUsers.Address1, AspNetUsers.Address2, AspNetUsers.State, AspNetUsers.Town, AspNetUsers.ZipCode, AspNetUsers.Country, SynergyLogins.LoginProvider\r\n"
+
"                FROM AspNetUsers\r\n"
+
"                     INNER JOIN SynergyLogins ON(SynergyLogins.UserName = AspNetUsers.UserName)\r\n"
+
"                     INNER JOIN Contacts ON(Contacts.UserName = AspNetUsers.UserName)\r\n"
+
"                     INNER JOIN ProjectContacts ON(ProjectContacts.PersonnelContactId = Contacts.Id)\r\n"
+
"                     LEFT JOIN\r\n"
+
"                (\r\n"
+
"                    SELECT COUNT(Contacts.UserName) AS OrgCount, Contacts.UserName\r\n"
+
"                    FROM Contacts\r\n"
+
"                    WHERE IsStaff = 1\r\n"
+
"                          AND IsActive = 1\r\n"
+
"                    GROUP BY Contacts.UserName\r\n"
+
"                ) AS OrgCounts ON(OrgCounts.UserName = AspNetUsers.UserName)\r\n"
+
"                WHERE OrgCounts.OrgCount IS NULL\r\n"
+
"                      AND ProjectContacts.LastPortalAccessDate IS NOT NULL\r\n"
+
"                ORDER BY UserName\r\n"
+
"\r\n"
+
"            ";
            using (cmd = new SqlCommand(SQL))
            {
                cmd.CommandType = CommandType.Text;
                // Each call opens its own connection from the "DefaultConnection" string and does
                // not go through the EF context.
                string cs = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
                using (var conn = new SqlConnection(cs))
                {
                    cmd.Connection = conn;

                    try
                    {
                        ds = new DataSet();
                        SqlDataAdapter sda = new SqlDataAdapter(cmd);
                        // Fill opens and closes the connection itself, so it is never opened
                        // explicitly.
                        sda.Fill(ds, "DATA");

                        if (ds.Tables.Count > 0)
                        {
                            foreach(DataRow row in ds.Tables[0].Rows)
                            {
                                // Address and phones are filled from the flat SQL columns and
                                // replace the empty objects set here.
                                SynergyIdentity localUser = new SynergyIdentity()
                                {
                                    Address = new Address(),
                                    Phones = new Phones()
                                };
                                localUser.UserName = row.StringValue("UserName");
                                localUser.Email = row.StringValue("ClaimEmail");
                                localUser.FirstName = row.StringValue("FirstName");
                                localUser.LastName = row.StringValue("LastName");
                                localUser.TimezoneId = row.StringValue("TimeZoneId");
                                localUser.LoginProvider = row.StringValue("LoginProvider");
                                localUser.Address = new Address()
                                {
                                    Address1 = row.StringValue("Address1"),
                                    Address2 = row.StringValue("Address2"),
                                    Country = row.StringValue("Country"),
                                    State = row.StringValue("State"),
                                    Town = row.StringValue("Town"),
                                    ZipCode = row.StringValue("ZipCode")
                                };
                                localUser.Phones = new Phones()
                                {
                                    Phone = row.StringValue("Phone"),
                                    Phone2 = row.StringValue("Phone2"),
                                    Phone3 = row.StringValue("Phone3"),
                                    Phone4 = row.StringValue("Phone4"),
                                    Phone5 = row.StringValue("Phone5"),
                                    Phone6 = row.StringValue("Phone6"),
                                    LinkedIn = row.StringValue("LinkedIn"),
                                    Mobile = row.StringValue("Mobile"),
                                    SkypeName = row.StringValue("SkypeName"),
                                    Twitter = row.StringValue("Twitter")
                                };

                                retVal.Add(localUser);
                            }
                        }

                    }
                    catch (Exception)
                    {
                        throw;
                    }
               }
            }

            return retVal;
        }

        /// <summary>
        /// Gets all Synergy Users (with their single email addresses if they have many) filtered by their UpdatedDate field.
        /// </summary>
        /// <param name="updatedFrom">The date interval from</param>
        /// <param name="updatedTo">The date interval to</param>
        /// <returns>List of SynergyIdentity</returns>
        public IList<SynergyIdentity> GetUsersByUpdatedDate(DateTime updatedFrom, DateTime updatedTo)
        {
            return (from u in this._context.Users
                    join l in this._context.SynergyLogins on u.UserName equals l.UserName
                    where u.UpdatedDate > updatedFrom && u.UpdatedDate <= updatedTo
                    select new SynergyIdentity
                        {
                        ProfileId = u.ProfileId,
                        UserName = u.UserName,
                        UserId = u.Id,
                        FirstName = u.FirstName,
                        LastName = u.LastName,
                        Email = l.ClaimEmail,
                        Description = u.Description,
                        Phones = u.Phones,
                        Address = u.Address,
                        TimezoneId = u.TimeZoneId,
                        Website = u.Website,
                        CultureId = u.CultureId,
                        ImageOption = u.ImageOption,
                        LastAccessDate = u.LastAccessDate,
                        LastAccessSlug = u.LastAccessSlug,
                        UseCent = u.UseCent,
                        UseFloatTime = u.UseFloatTime,
                        PageSize = u.PageSize,
                        Salt = u.Salt,
                        LoginProvider = l.LoginProvider
                    }).ToList();
        }
    }
}
