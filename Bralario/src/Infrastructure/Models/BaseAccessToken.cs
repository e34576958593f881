/*
 * Signed access token that is read from and written to a JWT string through JWTHelper, with claims
 * held as a string-keyed dictionary. Read decodes a token, rejects any token found in the
 * configured block list, and fills the properties from the claims. CreateRefresh and Renew go the
 * other way: they set the properties and re-encode them into Value. The two writers use different
 * expiry keys, and Read accepts either one. The block list and the default user type come from
 * appSettings.
 */
namespace Bralario.Infrastructure.Models
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using Newtonsoft.Json;
    using Utilities;

    public class BaseAccessToken
    {
        public string ValidationMessage { get; set; }
        /// <summary>
        /// Filled on the first call and then reused for the life of the process, so later changes
        /// to BLOCKED_TOKENS are not seen.
        /// </summary>
        private static List<string> _blockedTokens;

        private static List<string> GetBlockedTokens()
        {
            if (_blockedTokens == null)
            {
                _blockedTokens = new List<string>();
                if (ConfigurationManager.AppSettings["BLOCKED_TOKENS"] != null)
                {
                    // BLOCKED_TOKENS is a semicolon-separated list of whole raw token strings.
                    _blockedTokens = ConfigurationManager.AppSettings["BLOCKED_TOKENS"].Split(';').ToList();
                }
            }

            return _blockedTokens;
        }

        /// <summary>
        /// Falls back to 1 when the DefaultUserType setting converts to 0, or when reading or
        /// converting it throws; in the second case the exception is logged first.
        /// </summary>
        private static long GetDefaultUserType()
        {
            try
            {
                var defaultUserType = ConfigurationManager.AppSettings["DefaultUserType"].ToLong();
                if (defaultUserType == 0)
                {
                    return 1;
                }

                return defaultUserType;
            }
            catch (Exception ex)
            {
                TraceLogger.LogException(ex, null);

                return 1;
            }
        }

        /// <summary>
        /// Value is stored before any check, so it holds the raw input even when Read later throws.
        /// A token with no applicationid or tenant claim throws KeyNotFoundException from the
        /// dictionary indexer. The ?. on username and email only guards null values, because an
        /// absent key throws as well.
        /// </summary>
        public void Read(string value)
        {
            this.Value = value;

            // decode
            var jsonString = JWTHelper.Decode(value, "YOUR_JWT_SECRET");

            var blockedTokens = GetBlockedTokens();
            // The whole raw token is compared against each blocked entry, ignoring case.
            if (blockedTokens.Any(blo => string.Equals(blo, value, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Exception("This token is blocked" + value);
            }

            JsonSerializerSettings settings = new JsonSerializerSettings { MaxDepth = 100 };
            var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonString);

            this.ApplicationId = values["applicationid"].ToString().ToLong();
            this.Username = values["username"]?.ToString();
            this.Email = values["email"]?.ToString();
            this.Tenant = values["tenant"].ToString();
            // code_expires holds DateTime ticks, as written by CreateRefresh; a token from Renew
            // holds refresh_expires instead.
            this.Expires = new DateTime((values.ContainsKey("code_expires") ? values["code_expires"] : values["refresh_expires"]).ToString().ToLong());

            // A user_type that is missing or equal to 0 is replaced by the configured default.
            if (values.ContainsKey("user_type"))
            {
                this.UserType = values["user_type"].ToString().ToLong();

                if (UserType == 0)
                {
                    UserType = GetDefaultUserType();
                }
            }
            else
            {
                this.UserType = GetDefaultUserType();
            }

            // Salt is reset first, so a token without a salt claim never keeps a salt from an
            // earlier Read.
            this.Salt = "";
            if (values.ContainsKey("salt"))
            {
                this.Salt = values["salt"].ToString();
            }
        }

        /// <summary>
        /// Keeps the current identity and tenant and writes the new expiry as refresh_expires
        /// ticks. user_type is always written as 3, whatever UserType holds, and the UserType
        /// property is left unchanged. Salt is included only when non-empty, which matches Read's
        /// fallback to an empty salt.
        /// </summary>
        public void Renew(DateTime expires)
        {
            this.Expires = expires;

            var values = new Dictionary<string, object>
                             {
                                 { "email", this.Email },
                                 { "applicationid", this.ApplicationId },
                                 { "username", this.Username },
                                 { "tenant", this.Tenant },
                                 { "refresh_expires", expires.Ticks },
                                 { "user_type", 3 },
                             };

            if (!string.IsNullOrEmpty(this.Salt))
            {
                values.Add("salt", this.Salt);
            }

            this.Value = JWTHelper.Encode(values, "YOUR_JWT_SECRET");
        }

        /// <summary>
        /// Email, Username and Salt are replaced only when username is non-empty, so an empty
        /// username re-signs the token with the identity it already holds. The tenant claim comes
        /// from GetTenant, and the Tenant property itself is not updated.
        /// </summary>
        public void CreateRefresh(long applicationId, string username, string email, string salt, DateTime expires)
        {
            if (!string.IsNullOrEmpty(username))
            {
                this.Email = email;
                this.Username = username;
                this.Salt = salt ?? "";
            }

            this.Expires = expires;
            this.ApplicationId = applicationId;

            var values = new Dictionary<string, object>
                             {
                                 { "email", this.Email },
                                 { "applicationid", applicationId },
                                 { "username", this.Username },
                                 { "tenant", GetTenant() },
                                 { "code_expires", expires.Ticks },
                                 { "user_type", 3 },
                             };

            if (!string.IsNullOrEmpty(this.Salt))
            {
                values.Add("salt", this.Salt);
            }

            this.Value = JWTHelper.Encode(values, "YOUR_JWT_SECRET");
        }

        /// <summary>
        /// Returns UniqueEnvName whenever SynergyEnvironment is anything but "live", including when
        /// it is missing. For "live" it returns an empty string.
        /// </summary>
        public static string GetTenant()
        {
            var tenant = "";
            if (ConfigurationManager.AppSettings["SynergyEnvironment"] != "live")
            {
                tenant = ConfigurationManager.AppSettings["UniqueEnvName"];
            }

            return tenant;
        }

        /// <summary>
        /// Two tokens are equal if they are the same instance or have the same Value. Otherwise six
        /// fields are compared, and Salt is not one of them, so tokens that differ only in salt
        /// count as equal. The runtime types must match exactly.
        /// </summary>
        public bool Equals(BaseAccessToken other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            if (this.GetType() != other.GetType())
            {
                return false;
            }

                return this.Value == other.Value || (this.Tenant == other.Tenant && this.Email == other.Email && this.Username == other.Username && this.Expires == other.Expires && this.ApplicationId == other.ApplicationId && this.UserType == other.UserType);
        }

        public string Value { get; protected set; }

        public string Tenant { get; protected set; }

        public string Email { get; protected set; }

        public string Username { get; protected set; }

        public string Salt { get; protected set; }

        public DateTime Expires { get; protected set; }

        public long ApplicationId { get; set; }

        public long UserType { get; set; }
    }
}
