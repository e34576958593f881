/*
 * Gives background jobs a fixed ICurrentUser identity. The constructor sets the name from
 * WORKER_ROLE_USER_NAME, a fixed email, profile id 1 and the default country's timezone.
 */
using System;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete.Jobs
{
    public class JobCurrentUser : ICurrentUser
    {
        public static string WORKER_ROLE_USER_NAME = "appdeveloper";

        public JobCurrentUser()
        {
            UserName = WORKER_ROLE_USER_NAME;
            UserEmail = "worker@company.example";
            UserProfileId = 1;
            TimezoneId = WellKnownData.DefaultCountry.TimezoneId;
        }

        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public long UserProfileId { get; set; }
        /// <summary>
        /// UserNow and UserToday are computed on each read from DateTime.UtcNow shifted into
        /// TimezoneId, so changing TimezoneId changes both at once.
        /// </summary>
        public int UserToday { get { return UserNow.DateToInt(); } }
        public DateTime UserNow { get { return DateTime.UtcNow.AsLocalTime(TimezoneId); } }

        public string TimezoneId { get; set; }

        public string BaseUrl { get; set; }

        /// <summary>
        /// Always throws, so this identity can change only through the property setters.
        /// </summary>
        public void Set(string username, string name, string timezoneId, long profileId, string email)
        {
            throw new NotSupportedException();
        }
    }
}
