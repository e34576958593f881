using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using Task = System.Threading.Tasks.Task;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Models;
using Bralario.Models;
using Microsoft.Owin;
using Microsoft.Owin.Security.Cookies;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 019's sign-in cookie (SynergyCookieAuthenticationProvider, written from the user the
    /// database holds and read by later requests), the API tokens of a user, and the profile
    /// pictures of UserImageService.
    /// </summary>
    public class SignInTests
    {
        private const string Claims = "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/";
        private readonly IdentityKit db = new IdentityKit();

        /// <summary>
        /// Job: signing in writes the user and its primary e-mail into the cookie with the
        /// database's version (as the host reads it), and later requests read the user back from
        /// it; the login provider says whether the sign-in came through the login page, another
        /// page or no request. A cookie is kept only with the current version stamp (a version
        /// given here replaces the one written; "" removes it).
        /// </summary>
        [Theory]
        [InlineData("/projects", "other", null, true)]
        [InlineData("/Account/Login", "", null, true)]
        [InlineData(null, "", "1.3.1", false)]
        [InlineData(null, "", "", false)]
        public void Cookie_GivesTheUser_AndIsValidOnlyWithTheCurrentVersion(string path, string provider, string version, bool valid)
        {
            var ann = db.AnnAndBob()["ann"];
            WellKnownConfig.SetDatabaseVersion(SynergyDbContext.GetDatabaseVersion());
            var cookie = new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, ann.Id), new Claim(ClaimTypes.Name, ann.UserName) }, "ApplicationCookie");
            var request = path == null ? null : new OwinContext(new Dictionary<string, object> { ["owin.RequestPath"] = path });

            new SynergyCookieAuthenticationProvider().ResponseSignIn(new CookieResponseSignInContext(request, cookie));
            if (version != null)
            {
                cookie.RemoveClaim(cookie.FindFirst(Claims + "sversion"));
            }
            if (!string.IsNullOrEmpty(version))
            {
                cookie.AddClaim(new Claim(Claims + "sversion", version));
            }

            Assert.Equal(valid, SynergyCookieAuthenticationProvider.CheckValidCookieVersion(cookie));
            Assert.True(SynergyCookieAuthenticationProvider.CheckValidDataversion(cookie));
            var user = SynergyCookieAuthenticationProvider.GetSynergyIdentityFromCookie(cookie);
            Assert.Equal(new object[] { ann.ProfileId, ann.Id, db.Name("ann"), db.Email("ann@work.test"), "Ann Lee", "AUS Eastern Standard Time", "", provider, 0, false, false },
                new object[] { user.ProfileId, user.UserId, user.UserName, user.Email, user.FullName, user.TimezoneId, user.CultureId, user.LoginProvider, user.ImageOption, user.UseCent, user.UseFloatTime });
        }

        /// <summary>
        /// Job: a token made for a user carries the user's salt, and is refused once the user's
        /// salt has changed.
        /// </summary>
        [Fact]
        public async Task AccessToken_IsRefusedOnceTheUsersSaltChanges()
        {
            var ann = db.AnnAndBob()["ann"];
            Func<string, Task> salt = s => IdentityKit.Manager().UpdateUserProfileAsync(ann.Id, new SynergyIdentity { FirstName = "Ann", LastName = "Lee", Salt = s, Phones = new Phones(), Address = new Bralario.Infrastructure.Models.Address() });
            await salt("s1");
            var created = new AccessToken();
            created.Create(7, ann.UserName, DateTime.UtcNow.AddHours(1));
            var token = new AccessToken();
            token.Read(created.Value);

            Assert.True(token.IsValid(7, ""));
            await salt("s2");
            Assert.False(token.IsValid(7, ""));
            Assert.Equal("Salt has changed: s1", token.ValidationMessage);
        }

        /// <summary>
        /// Job: a profile picture follows the image option the user chose (at once for the e-mail as
        /// stored, though the look-up is cached per e-mail): initials without an e-mail, for an
        /// e-mail not verified or by choice, Gravatar by the lower-cased e-mail, or the uploaded
        /// thumbnail.
        /// </summary>
        [Theory]
        [InlineData(null, ProfileImageOption.Image, ProfileImageOption.Initials)]
        [InlineData("ann@work.test", ProfileImageOption.Initials, ProfileImageOption.Initials)]
        [InlineData("Ann@Work.test", ProfileImageOption.Gravatar, ProfileImageOption.Gravatar)]
        [InlineData("ann@work.test", ProfileImageOption.Image, ProfileImageOption.Image)]
        [InlineData("ann@home.test", ProfileImageOption.Image, ProfileImageOption.Initials)]
        public async Task ProfilePicture_FollowsTheImageOption(string emailGiven, ProfileImageOption option, ProfileImageOption shown)
        {
            var ann = db.AnnAndBob()["ann"];
            var email = emailGiven == null ? "" : db.Email(emailGiven);
            var images = new UserImageService();
            images.UserImageUrl(40, db.Email("ann@work.test"), "Ann Lee");

            await IdentityKit.Manager().UpdateProfileImageOptionAsync(ann.UserName, (int)option);
            var url = images.UserImageUrl(40, email, "Ann Lee");

            using (var md5 = MD5.Create())
            {
                var hash = string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(email.ToLower())).Select(b => b.ToString("x2")));
                Assert.Equal(shown == ProfileImageOption.Gravatar ? "https://secure.gravatar.com/avatar/" + hash + "?s=40&r=pg&d=mm"
                    : shown == ProfileImageOption.Image ? WellKnownConfig.BlobUri + "userimage/" + ann.UserName + "/profile/thumbnail"
                    : "https://profileimages.example/initials/40/AL.jpg", url);
            }
        }
    }
}
