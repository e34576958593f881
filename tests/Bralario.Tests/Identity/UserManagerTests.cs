using System;
using System.Linq;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.L10n;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 019's SynergyUserManager as the services make it (new SynergyUserManager(new
    /// SynergyDbContext())), with the context's user and login tables held in memory. Saving goes
    /// to SQL Server, so only the paths that read or refuse are taken here.
    /// </summary>
    public class UserManagerTests
    {
        private static readonly string Run = "-" + Guid.NewGuid().ToString("N").Substring(0, 8);

        private static SynergyUserManager Manager(params string[] userNames)
        {
            var context = new SynergyDbContext
            {
                Users = new AsyncTestSet<SynergyUser>(u => u.Id),
                SynergyLogins = new AsyncTestSet<SynergyLogin>(l => l.Id)
            };
            foreach (var name in userNames)
            {
                context.Users.Add(new SynergyUser { Id = "id-" + name, UserName = name, ProfileId = name.Length, FirstName = name });
            }
            context.Users.Add(new SynergyUser { Id = "id-ann", UserName = "ann" + Run, ProfileId = 1, FirstName = "Ann" });
            context.Users.Add(new SynergyUser { Id = "id-bob", UserName = "bob" + Run, ProfileId = 2, FirstName = "Bob" });
            context.SynergyLogins.Add(new SynergyLogin { Id = 1, UserName = "ann" + Run, ClaimEmail = "ann@work.test", LoginProvider = "Email", IsPrimary = true, Valid = true });
            context.SynergyLogins.Add(new SynergyLogin { Id = 2, UserName = "ann" + Run, ClaimEmail = "ann@home.test", LoginProvider = "Google", Valid = false });
            context.SynergyLogins.Add(new SynergyLogin { Id = 3, UserName = "bob" + Run, ClaimEmail = "bob@home.test", LoginProvider = "Email", Valid = false });
            return new SynergyUserManager(context);
        }

        /// <summary>
        /// A new user gets the name asked (lower case) when it is free, else the next numbered form
        /// of it; names that only contain it don't count.
        /// </summary>
        [Theory]
        [InlineData("", "")]
        [InlineData("Anna", "anna")]
        [InlineData("anna", "anna1", "anna")]
        [InlineData("anna", "anna8", "anna", "anna1", "anna7", "joanna")]
        [InlineData("anna", "anna", "joanna", "annabel")]
        [InlineData("anna", "anna1", "anna", "joanna")]
        public void AvailableUserName_IsTheNameOrItsNextNumber(string asked, string expected, params string[] taken)
        {
            Assert.Equal(expected, Manager(taken).GetAvailableUserNameAsync(asked).Result);
        }

        /// <summary>
        /// Users are found by a verified e-mail only (or any e-mail when asked so), by id through
        /// their primary login, by profile through a verified login; the worker name is a fixed
        /// identity; an unknown e-mail finds nobody.
        /// </summary>
        [Theory]
        [InlineData("email", "ann@work.test", "ann")]
        [InlineData("email", "ann@home.test", null)]
        [InlineData("email", "nobody@x.test", null)]
        [InlineData("anyEmail", "ann@home.test", "ann")]
        [InlineData("anyEmail", "bob@home.test", "bob")]
        [InlineData("id", "id-ann", "ann")]
        [InlineData("id", "id-bob", null)]
        [InlineData("profile", "2", null)]
        [InlineData("profile", "1", "ann")]
        [InlineData("name", "appdeveloper", "appdeveloper")]
        public void Users_AreFoundByVerifiedLogins(string by, string key, string user)
        {
            var manager = Manager();
            var found = by == "email" ? manager.GetUserByEmail(key)
                : by == "anyEmail" ? manager.GetUserByEmailIncludingNonConfirmed(key)
                : by == "id" ? manager.GetUser(key)
                : by == "profile" ? manager.GetUserByProfileId(long.Parse(key))
                : manager.GetUserByUserName(key);

            Assert.Equal(user, found?.UserName.Replace(Run, ""));
        }

        /// <summary>
        /// An e-mail can be linked to a profile only when no login holds it; the answer says whose
        /// it is, and a blank user name never gets one.
        /// </summary>
        [Theory]
        [InlineData("ann", "ann@home.test", "this", true)]
        [InlineData("bob", "ann@work.test", "another", false)]
        [InlineData("bob", "bob2@home.test", "True", true)]
        [InlineData("", "bob2@home.test", "True", false)]
        public void EmailAvailability_SaysWhoseEmailItIs(string user, string email, string answer, bool available)
        {
            var manager = Manager();
            var userName = user == "" ? "" : user + Run;
            var expected = answer == "this" ? Strings.ThisEmailAlreadyLinkedToThisProfile
                : answer == "another" ? Strings.ThisEmailAlreadyLinkedToAnotherProfile : answer;

            Assert.Equal(expected, manager.AvaliableEmailWithMessages(email, userName));
            Assert.Equal(available, manager.AvaliableEmail(userName, email));
        }

        /// <summary>
        /// Only a verified login of the user's own can become primary; anything else is refused and
        /// leaves the primary login as it was. Profile changes of an unknown user are refused.
        /// </summary>
        [Theory]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(99)]
        public void PrimaryLogin_IsRefusedForAnUnverifiedOrForeignLogin(long loginId)
        {
            var manager = Manager();

            var result = manager.SetPrimaryLoginAsync("ann" + Run, loginId).Result;

            Assert.False(result.Succeeded);
            Assert.Equal("Can't set primary email for invalid login", result.Errors.Single());
            Assert.Equal("ann@work.test", manager.GetPrimaryEmail("ann" + Run));
            Assert.False(manager.UpdateProfileImageOptionAsync("zed" + Run, 2).Result.Succeeded);
        }

        /// <summary>
        /// Adding projects, contacts or staff asks whether the user has verified an e-mail: one
        /// verified login is enough; unverified logins only, or none, are not.
        /// </summary>
        [Theory]
        [InlineData("ann", true)]
        [InlineData("bob", false)]
        [InlineData("zed", false)]
        public void EmailVerified_NeedsOneVerifiedLogin(string user, bool verified)
        {
            Assert.Equal(verified, Manager().HasAnyEmailVerified(user + Run));
        }
    }
}
