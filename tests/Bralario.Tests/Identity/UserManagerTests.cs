using System;
using System.Linq;
using System.Threading.Tasks;
using Bralario.Identity.Models;
using Bralario.Infrastructure.Models;
using Bralario.L10n;
using Microsoft.AspNet.Identity;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 019's SynergyUserManager as the services make it (new SynergyUserManager(new
    /// SynergyDbContext())) over the identity tables of the database; what a job saved is read back
    /// through a new context.
    /// </summary>
    public class UserManagerTests
    {
        private readonly IdentityKit db = new IdentityKit();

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
        [InlineData("anna", "anna1", "ANNA", "joanna")]
        public void AvailableUserName_IsTheNameOrItsNextNumber(string asked, string expected, params string[] taken)
        {
            Func<string, string> own = name => name.Replace("nna", "nna" + db.Run).Replace("NNA", "NNA" + db.Run);
            foreach (var name in taken)
            {
                db.NewUser(own(name), "Anna", true);
            }

            Assert.Equal(own(expected), IdentityKit.Manager().GetAvailableUserNameAsync(own(asked)).Result);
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
        [InlineData("id", "ann", "ann")]
        [InlineData("id", "bob", null)]
        [InlineData("profile", "bob", null)]
        [InlineData("profile", "ann", "ann")]
        [InlineData("name", "appdeveloper", "appdeveloper")]
        public void Users_AreFoundByVerifiedLogins(string by, string key, string user)
        {
            var users = db.AnnAndBob();
            var manager = IdentityKit.Manager();
            var found = by == "email" ? manager.GetUserByEmail(db.Email(key))
                : by == "anyEmail" ? manager.GetUserByEmailIncludingNonConfirmed(db.Email(key))
                : by == "id" ? manager.GetUser(users[key].Id)
                : by == "profile" ? manager.GetUserByProfileId(users[key].ProfileId)
                : manager.GetUserByUserName(key);

            Assert.Equal(user, found?.UserName.Replace(db.Run, ""));
        }

        /// <summary>
        /// An e-mail can be linked to a profile only when no other user's login holds it; the
        /// answer says whose it is, and a blank user name never gets one.
        /// </summary>
        [Theory]
        [InlineData("ann", "ann@home.test", "this", true)]
        [InlineData("bob", "ann@work.test", "another", false)]
        [InlineData("bob", "bob2@home.test", "True", true)]
        [InlineData("", "bob2@home.test", "True", false)]
        public void EmailAvailability_SaysWhoseEmailItIs(string user, string email, string answer, bool available)
        {
            db.AnnAndBob();
            var manager = IdentityKit.Manager();
            var expected = answer == "this" ? Strings.ThisEmailAlreadyLinkedToThisProfile
                : answer == "another" ? Strings.ThisEmailAlreadyLinkedToAnotherProfile : answer;

            Assert.Equal(expected, manager.AvaliableEmailWithMessages(db.Email(email), db.Name(user)));
            Assert.Equal(available, manager.AvaliableEmail(db.Name(user), db.Email(email)));
        }

        /// <summary>
        /// Job: a verified login of the user's own becomes the one primary login; an unverified
        /// or another user's login (or none) is refused and leaves the primary login as it was.
        /// </summary>
        [Theory]
        [InlineData("ann@office.test", true)]
        [InlineData("ann@home.test", false)]
        [InlineData("bob@home.test", false)]
        [InlineData("nobody@x.test", false)]
        public void PrimaryLogin_GoesOnlyToAVerifiedLoginOfTheUsersOwn(string email, bool set)
        {
            db.AnnAndBob();
            var login = db.Logins("ann").Concat(db.Logins("bob")).Where(l => l.Key == email).Select(l => l.Value.Id).SingleOrDefault();

            var result = IdentityKit.Manager().SetPrimaryLoginAsync(db.Name("ann"), login).Result;

            Assert.Equal(set ? new string[0] : new[] { "Can't set primary email for invalid login" }, result.Errors);
            Assert.Equal(new[] { set ? "ann@office.test" : "ann@work.test" }, db.Logins("ann").Where(l => l.Value.IsPrimary).Select(l => l.Key));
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
            db.AnnAndBob();

            Assert.Equal(verified, IdentityKit.Manager().HasAnyEmailVerified(db.Name(user)));
        }

        /// <summary>
        /// Job: a login added unverified gets a token (the same login again adds nothing); the
        /// token verifies it once, after which the user counts as verified.
        /// </summary>
        [Fact]
        public async Task AddedLogin_IsVerifiedOnceByItsToken()
        {
            db.AnnAndBob();
            var manager = IdentityKit.Manager();

            var added = manager.AddSynergyLogin(db.Name("bob"), db.Email("bob@work.test"), new UserLoginInfo("Email", "key"), false, false);

            Assert.False(manager.HasAnyEmailVerified(db.Name("bob")));
            Assert.Null(manager.AddSynergyLogin(db.Name("bob"), db.Email("bob@work.test"), new UserLoginInfo("Email", "key"), false, false));
            Assert.Equal(db.Name("bob"), await IdentityKit.Manager().GetUserNameWithVerificationTokenAsync(added.ValidationToken));
            Assert.Null(await IdentityKit.Manager().GetUserNameWithVerificationTokenAsync(added.ValidationToken));
            var stored = db.Logins("bob")["bob@work.test"];
            Assert.Equal(new object[] { added.Id, true, null }, new object[] { stored.Id, stored.Valid, stored.ValidationToken });
            Assert.True(IdentityKit.Manager().HasAnyEmailVerified(db.Name("bob")));
        }

        /// <summary>
        /// Job: a login given a new token is unverified again until the user verifies the address.
        /// </summary>
        [Fact]
        public async Task RenewedToken_UnverifiesTheLoginUntilTheUserVerifiesIt()
        {
            db.AnnAndBob();
            var work = db.Logins("ann")["ann@work.test"];

            var renewed = IdentityKit.Manager().GetLoginWithNewTokenById(work.Id);

            var stored = db.Logins("ann")["ann@work.test"];
            Assert.Equal(new object[] { false, renewed.ValidationToken }, new object[] { stored.Valid, stored.ValidationToken });
            Assert.NotNull(stored.ValidationToken);
            await IdentityKit.Manager().UpdateUserLoginAsValidAsync(db.Name("ann"), db.Email("ann@work.test"));
            stored = db.Logins("ann")["ann@work.test"];
            Assert.Equal(new object[] { true, null }, new object[] { stored.Valid, stored.ValidationToken });
        }

        /// <summary>
        /// Job: a removed login is deleted, its provider and key handed back; an unknown one gives
        /// nothing.
        /// </summary>
        [Fact]
        public async Task RemovedLogin_IsDeleted()
        {
            var ann = db.AnnAndBob()["ann"];
            var home = db.Logins("ann")["ann@home.test"];

            var removed = await IdentityKit.Manager().RemoveSynergyLoginAsync(home.Id);

            Assert.Equal(new[] { "Google", ann.Id }, new[] { removed.LoginProvider, removed.ProviderKey });
            Assert.Equal(new[] { "ann@office.test", "ann@work.test" }, db.Logins("ann").Keys.OrderBy(k => k));
            Assert.Null(await IdentityKit.Manager().RemoveSynergyLoginAsync(home.Id));
        }

        /// <summary>
        /// Job: profile changes are saved (a blank time zone or culture keeps the stored one; the
        /// names-only change writes them as given); changes to an unknown user are refused.
        /// </summary>
        [Theory]
        [InlineData("profile", "Anne|Lee-Smith|AUS Eastern Standard Time|en-GB||s4lt")]
        [InlineData("names", "Anne|Lee-Smith||en-GB||")]
        [InlineData("image", "Ann|Lee|AUS Eastern Standard Time||2|")]
        public async Task ProfileChanges_AreSaved_AndRefusedForAnUnknownUser(string job, string stored)
        {
            var ann = db.AnnAndBob()["ann"];
            var identity = new SynergyIdentity { FirstName = "Anne", LastName = "Lee-Smith", TimezoneId = " ", CultureId = "en-GB", Salt = "s4lt", Phones = new Phones(), Address = new Address() };
            var manager = IdentityKit.Manager();
            Func<SynergyUser, Task<bool>> change = async user => job == "profile" ? (await manager.UpdateUserProfileAsync(user.Id, identity)).Succeeded
                : job == "names" ? await manager.UpdateUserProfileAsync(user.Id, "Anne", "Lee-Smith", "en-GB", null) != null
                : (await manager.UpdateProfileImageOptionAsync(user.UserName, 2)).Succeeded;

            Assert.True(await change(ann));

            var saved = db.User("ann");
            Assert.Equal(stored, string.Join("|", saved.FirstName, saved.LastName, saved.TimeZoneId, saved.CultureId, saved.ImageOption, saved.Salt));
            Assert.False(await change(new SynergyUser { UserName = db.Name("zed") }));
        }

        /// <summary>
        /// Job: a demo user's e-mails become the list given; when the primary one is dropped, the
        /// first new one becomes primary.
        /// </summary>
        [Fact]
        public void DemoEmails_GiveANewPrimaryWhenThePrimaryIsDropped()
        {
            db.AnnAndBob();

            IdentityKit.Manager().UpdateDemoEmailLinks(db.Name("ann"), new[] { "ann@office.test", "ann@new.test" }.Select(db.Email).ToList());

            Assert.Equal(new[] { "ann@new.test" }, db.Logins("ann").Where(l => l.Value.IsPrimary).Select(l => l.Key));
        }

        /// <summary>
        /// Job: the users saved within a time span are listed, once for each of their logins.
        /// </summary>
        [Fact]
        public void UsersUpdatedBetween_AreListedPerLogin()
        {
            var from = DateTime.UtcNow.AddSeconds(-1);
            db.AnnAndBob();
            var to = DateTime.UtcNow.AddSeconds(1);

            var users = IdentityKit.Manager().GetUsersByUpdatedDate(from, to).Where(u => u.UserName.EndsWith(db.Run)).ToList();

            Assert.Equal(new[] { "ann@home.test", "ann@office.test", "ann@work.test", "bob@home.test" }, users.Select(u => u.Email.Replace(db.Run, "")).OrderBy(e => e));
            Assert.Empty(IdentityKit.Manager().GetUsersByUpdatedDate(to, to.AddMinutes(1)).Where(u => u.UserName.EndsWith(db.Run)));
        }
    }
}
