/*
 * Test double for ICurrentUser whose properties are all settable. Set fills several of them in one
 * call.
 */
namespace Bralario.Infrastructure.Test.Data
{
    using Bralario.Infrastructure.Abstract;

    public class FakeCurrentUser : ICurrentUser
    {
        public string UserName { get; set; }
        public string UserEmail { get; set; }
        public long UserProfileId { get; set; }
        public int UserToday { get; set; }
        public System.DateTime UserNow { get; set; }
        public string BaseUrl { get; set; }
        public string TimezoneId { get; set; }
        public string AccessToken { get; set; }

        /// <summary>
        /// UserToday, UserNow, BaseUrl and AccessToken are left unchanged; tests assign those
        /// directly.
        /// </summary>
        public void Set(string username, string name, string timezoneId, long profileId, string email)
        {
            UserName = username;
            TimezoneId = timezoneId;
            UserProfileId = profileId;
            UserEmail = email;
        }
    }
}
