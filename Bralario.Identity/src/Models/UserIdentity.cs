/*
 * Holds the current user's name, email, profile id, time zone and base URL behind ICurrentUser,
 * without the identity store types. The constructor and Set fill overlapping fields, and the time
 * properties derive from TimezoneId on each read.
 */
using System;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Identity.Models
{
    #region UserIdentity

    public class UserIdentity : ICurrentUser
    {
        public UserIdentity(string userName, string userEmail, long profileId, string timezoneId, string baseUrl)
        {
            UserName = userName;
            UserEmail = userEmail;
            UserProfileId = profileId;
            TimezoneId = timezoneId;
            BaseUrl = baseUrl;
        }

        // Similar to SynergyUser, but without synergy Auth dependencies
        public string Name { get; private set; }
        public string UserName { get; private set; }

        public string UserEmail { get; private set; }

        public long UserProfileId { get; private set; }
        public string TimezoneId { get; private set; }
        public string BaseUrl { get; private set; }

        /// <summary>
        /// Unlike SynergyUser, there is no fallback zone; TimezoneId is passed as stored.
        /// </summary>
        public DateTime UserNow => DateTime.UtcNow.AsLocalTime(TimezoneId);

        public int UserToday => UserNow.DateToInt();

        /// <summary>
        /// Leaves BaseUrl unchanged; Name is assigned only here, because the constructor does not
        /// set it.
        /// </summary>
        public void Set(string username, string name, string timezoneId, long profileId, string email)
        {
            UserName = username;
            Name = name;
            TimezoneId = timezoneId;
            UserProfileId = profileId;
            UserEmail = email;
        }

        /// <summary>
        /// A profile id of 42 gives demo42.
        /// </summary>
        public string GetUniqueDemonstrationSlug()
        {
            return "demo" + UserProfileId;
        }
    }

    #endregion UserIdentity
}
