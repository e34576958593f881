using System;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// The user a request or job runs as: name, e-mail, profile, timezone and the site address.
    /// </summary>
    public interface ICurrentUser
    {
        string UserName { get; }
        string UserEmail { get; }
        long UserProfileId { get; }
        /// <summary>
        /// Today and now in the user's timezone; UserToday is the date as DateToInt gives it.
        /// </summary>
        int UserToday { get; }
        DateTime UserNow { get; }
        string TimezoneId { get; }
        string BaseUrl { get; }

        void Set(string username, string name, string timezoneId, long profileId, string email);
    }
}
