using System;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure;
using Bralario.Models;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 019's sign-in cookie as later requests read it (SynergyCookieAuthenticationProvider), and the
    /// profile pictures of UserImageService. Writing the cookie looks the user up in SQL Server, so
    /// the identities here carry the claims as ResponseSignIn writes them.
    /// </summary>
    public class SignInTests
    {
        private const string Claims = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/";
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);

        private static ClaimsIdentity Cookie(string version)
        {
            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "id-ann"), new Claim(ClaimTypes.Name, "ann") }, "ApplicationCookie");
            var claims = new[] { "timezoneId=AUS Eastern Standard Time", "profileId=12", "cultureId=", "email=ann@work.test", "firstname=Ann", "lastname=Lee", "imageoption=0", "usecent=True", "useftime=False", "loginprovider=other" };
            identity.AddClaims(claims.Select(c => new Claim(Claims + c.Split('=')[0], c.Split('=')[1])));
            if (version != null)
            {
                identity.AddClaim(new Claim(Claims + "sversion", version));
            }
            return identity;
        }

        /// <summary>
        /// A cookie is kept only with the current version stamp; the user is read back from it.
        /// </summary>
        [Theory]
        [InlineData("1.3.2", true)]
        [InlineData("1.3.1", false)]
        [InlineData(null, false)]
        public void Cookie_IsValidOnlyWithTheCurrentVersionAndGivesTheUser(string version, bool valid)
        {
            var cookie = Cookie(version);

            Assert.Equal(valid, SynergyCookieAuthenticationProvider.CheckValidCookieVersion(cookie));
            var user = SynergyCookieAuthenticationProvider.GetSynergyIdentityFromCookie(cookie);
            Assert.Equal(new object[] { 12L, "id-ann", "ann", "ann@work.test", "Ann Lee", "AUS Eastern Standard Time", "", "other", 0, true, false },
                new object[] { user.ProfileId, user.UserId, user.UserName, user.Email, user.FullName, user.TimezoneId, user.CultureId, user.LoginProvider, user.ImageOption, user.UseCent, user.UseFloatTime });
        }

        /// <summary>
        /// A profile picture follows the user's image option (cached per e-mail once looked up):
        /// initials without an e-mail or by choice, Gravatar by the lower-cased e-mail, or the
        /// user's uploaded thumbnail.
        /// </summary>
        [Theory]
        [InlineData(null, ProfileImageOption.Initials)]
        [InlineData("Ann.{0}@Work.test", ProfileImageOption.Initials)]
        [InlineData("Ann.{0}@Work.test", ProfileImageOption.Gravatar)]
        [InlineData("Ann.{0}@Work.test", ProfileImageOption.Image)]
        public void ProfilePicture_FollowsTheImageOption(string emailFormat, ProfileImageOption option)
        {
            var email = emailFormat == null ? "" : string.Format(emailFormat, Run + option);
            if (email != "")
            {
                ApplicationDataCache.GetOrAddSeconds(SynergyUserManager.GetImageCacheKey(email), 1200,
                    () => new UserImageSetting { ProfileImageOption = option, Email = email, Name = "Ann Lee", Username = "ann" + Run });
            }

            var url = new UserImageService().UserImageUrl(40, email, "Ann Lee");

            using (var md5 = MD5.Create())
            {
                var hash = string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(email.ToLower())).Select(b => b.ToString("x2")));
                Assert.Equal(option == ProfileImageOption.Gravatar ? "https://secure.gravatar.com/avatar/" + hash + "?s=40&r=pg&d=mm"
                    : option == ProfileImageOption.Image ? WellKnownConfig.BlobUri + "userimage/ann" + Run + "/profile/thumbnail"
                    : "https://profileimages.example/initials/40/AL.jpg", url);
            }
        }
    }
}
