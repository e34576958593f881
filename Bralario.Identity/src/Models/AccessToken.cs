/*
 * Builds, reads and checks signed JWT access tokens that carry a user's email, user name,
 * application id, tenant, expiry ticks and optional salt. Create, CreateRefresh and Renew fill the
 * properties and encode them into Value. Read decodes Value back into the properties. IsValid or
 * IsValidExceptExpiry must run after Read, because they compare those properties against the
 * stored user, the clock, the caller's application id and a tenant. Encode and Decode use the same
 * literal secret, so changing it in one place alone makes every token unreadable.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Web.Script.Serialization;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;

namespace Bralario.Identity.Models
{
    #region Models

    public class AccessToken
    {
        public string Value { get; private set; }
        /// <summary>
        /// Set by the validation methods to the reason for the first failed check, or to empty when
        /// all checks pass.
        /// </summary>
        public string ValidationMessage { get; set; }

        public string Tenant { get; private set; }
        public string Email { get; private set; }
        public string Username { get; private set; }
        public string Salt { get; private set; }
        public DateTime Expires { get; private set; }
        public long ApplicationId { get; set; }

        /// <summary>
        /// Throws from the dictionary indexer when any of applicationid, username, email or tenant
        /// is missing, or when neither expiry claim is present; only salt is optional.
        /// </summary>
        public void Read(string value)
        {
            Value = value;
            string secret = "YOUR_JWT_SECRET";

            // Deserialize.
            string json = JWTHelper.Decode(value, secret);
            Dictionary<string, object> dictionary = new JavaScriptSerializer { RecursionLimit = 100 }.Deserialize<Dictionary<string, object>>(json);
            ApplicationId = dictionary["applicationid"].ToString().ToLong();
            Username = dictionary["username"].ToString();
            Email = dictionary["email"].ToString();
            Tenant = dictionary["tenant"].ToString();
            // code_expires wins over refresh_expires when both exist; Create and CreateRefresh
            // write code_expires and Renew writes refresh_expires. The claim holds raw ticks,
            // which are rebuilt into a DateTime.
            Expires = new DateTime((dictionary.ContainsKey("code_expires") ? dictionary["code_expires"] : dictionary["refresh_expires"]).ToString().ToLong());
            // An absent salt claim reads as empty, matching how IsValid treats a user with no
            // salt.
            Salt = "";
            if (dictionary.ContainsKey("salt"))
            {
                Salt = dictionary["salt"].ToString();
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure: the user exists, the salt is
        /// unchanged, the token has not expired, the application matches, and the tenant matches
        /// GetTenant. The slug argument is not used here.
        /// </summary>
        public bool IsValid(long applicationId, string slug)
        {
            ValidationMessage = "";
            SynergyUserManager um = new SynergyUserManager(new SynergyDbContext());
            SynergyIdentity user = um.GetUserByUserName(Username);
            if (user == null)
            {
                ValidationMessage = $"Unable to find user by name: {Username}";
                TraceLogger.LogError(ValidationMessage);
                return false;
            }

            // Example: a token issued with no salt claim reads Salt as empty, and a user whose
            // Salt is null also yields empty, so the check passes; once the user's Salt is set to
            // a new value, every earlier token fails here.
            string unsalted = user.Salt ?? "";
            if (Salt != unsalted)
            {
                ValidationMessage = $"Salt has changed: {Salt}";
                TraceLogger.LogError(ValidationMessage);
                return false;
            }

            // Compared as raw ticks: with Expires at 1000 ticks, a clock at 1000 still passes and
            // a clock at 1001 fails.
            if (DateTime.UtcNow.Ticks > Expires.Ticks)
            {
                ValidationMessage = $"Expired: {DateTime.UtcNow.Ticks} > {Expires.Ticks}";
                TraceLogger.LogError(ValidationMessage);
                return false;
            }

            // An applicationId of zero skips this check.
            if (applicationId != 0 && applicationId != ApplicationId)
            {
                ValidationMessage = $"Invalid application: {ApplicationId}";
                TraceLogger.LogError(ValidationMessage);
                return false;
            }

            // Tokens with an empty tenant, such as those minted while GetTenant returned empty,
            // pass for any tenant.
            if (!string.IsNullOrEmpty(Tenant) && Tenant.ToLower() != GetTenant().ToLower())
            {
                ValidationMessage = $"Invalid Tenant: {Tenant}";
                TraceLogger.LogError(ValidationMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the same checks as IsValid except expiry, without logging, and compares the tenant
        /// with the given slug instead of GetTenant.
        /// </summary>
        public bool IsValidExceptExpiry(long applicationId, string slug)
        {
            ValidationMessage = "";
            SynergyUserManager um = new SynergyUserManager(new SynergyDbContext());
            SynergyIdentity user = um.GetUserByUserName(Username);
            if (user == null)
            {
                ValidationMessage = $"Unable to find user by name: {Username}";
                return false;
            }

            string unsalted = user.Salt ?? "";
            if (Salt != unsalted)
            {
                ValidationMessage = $"Salt has changed: {Salt}";
                return false;
            }

            if (applicationId != 0 && applicationId != ApplicationId)
            {
                ValidationMessage = $"Invalid application: {ApplicationId}";
                return false;
            }

            if (!string.IsNullOrEmpty(Tenant) && Tenant.ToLower() != slug.ToLower())
            {
                ValidationMessage = $"Invalid Slug: {Tenant}";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Takes the other claims from the current properties, usually filled by Read, and reissues
        /// the token with refresh_expires; salt is written only when it is non-empty.
        /// </summary>
        public void Renew(DateTime expires)
        {
            Expires = expires;
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                { "email", Email },
                { "applicationid", ApplicationId },
                { "username", Username },
                { "tenant", Tenant },
                { "refresh_expires" , expires.Ticks }
            };
            if (!string.IsNullOrEmpty(Salt)) dictionary.Add("salt", Salt);
            Value = JWTHelper.Encode(dictionary, "YOUR_JWT_SECRET");
        }

        /// <summary>
        /// The tenant comes from configuration at creation time and is embedded in the token.
        /// </summary>
        public void Create(long applicationId, string userId, DateTime expires)
        {
            string tenant = GetTenant();
            // This user id short-circuits with fixed claims, application id zero and an empty
            // tenant, and sets only Value; Expires and ApplicationId stay untouched.
            if (userId == "appdeveloper")
            {
                Dictionary<string, object> developerDictionary = new Dictionary<string, object>
                {
                    { "email", "developer@devteam.example" },
                    { "applicationid", 0 },
                    { "username", "appdeveloper" },
                    { "tenant", "" },
                    { "code_expires", expires.Ticks }
                };
                Value = JWTHelper.Encode(developerDictionary, "YOUR_JWT_SECRET");
                return;
            }

            SynergyUserManager um = new SynergyUserManager(new SynergyDbContext());
            SynergyIdentity user = um.GetUserByUserName(userId);
            // When no user is found, Email, Username and Salt keep whatever values the instance
            // already had.
            if (user != null)
            {
                Email = user.Email;
                Username = user.UserName;
                Salt = user.Salt ?? "";
            }

            Expires = expires;
            ApplicationId = applicationId;
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                { "email", Email },
                { "applicationid", applicationId },
                { "username", Username },
                { "tenant", tenant },
                { "code_expires", expires.Ticks }
            };
            if (!string.IsNullOrEmpty(Salt)) dictionary.Add("salt", Salt);
            Value = JWTHelper.Encode(dictionary, "YOUR_JWT_SECRET");
        }

        /// <summary>
        /// Properties are overwritten only for a non-empty username; otherwise the earlier values
        /// are encoded. It writes code_expires, which Read takes first.
        /// </summary>
        public void CreateRefresh(long applicationId, string username, string email, string salt, DateTime expires)
        {
            if (!string.IsNullOrEmpty(username))
            {
                Email = email;
                Username = username;
                Salt = salt ?? "";
            }

            Expires = expires;
            ApplicationId = applicationId;
            string tenant = GetTenant();
            Dictionary<string, object> dictionary = new Dictionary<string, object>
            {
                { "email", Email },
                { "applicationid", applicationId },
                { "username", Username },
                { "tenant", tenant },
                { "code_expires", expires.Ticks }
            };
            if (!string.IsNullOrEmpty(Salt)) dictionary.Add("salt", Salt);
            Value = JWTHelper.Encode(dictionary, "YOUR_JWT_SECRET");
        }

        /// <summary>
        /// Returns empty when SynergyEnvironment is live and the UniqueEnvName setting otherwise,
        /// so a token minted outside live names its environment and fails IsValid's tenant check in
        /// live.
        /// </summary>
        public static string GetTenant()
        {
            // do this to ensure development version cannot access production data if environment config in production is set.
            string name = "";
            string manifest = ConfigurationManager.AppSettings["SynergyEnvironment"];
            if (manifest != "live")
            {
                name = ConfigurationManager.AppSettings["UniqueEnvName"];
            }
            return name;
        }

    }

    #endregion Models
}
