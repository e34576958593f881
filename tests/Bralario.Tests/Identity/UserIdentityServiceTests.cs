using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Identity.Models;
using Bralario.Infrastructure;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// 019's UserIdentityService as the program's container (004) gives it for IUserIdentityService,
    /// over the identity tables of the database; what a job saved is read back through a new
    /// context.
    /// </summary>
    public class UserIdentityServiceTests
    {
        private readonly IdentityKit db = new IdentityKit();

        /// <summary>
        /// Job: a user (its profile, its full name) is read with the e-mail of the primary login; a
        /// user without a primary login is not found, and the full name is then the user name.
        /// </summary>
        [Theory]
        [InlineData("ann", "Ann Lee", "ann@work.test")]
        [InlineData("bob", "bob", null)]
        public void User_IsReadThroughThePrimaryLogin(string user, string fullName, string email)
        {
            db.AnnAndBob();
            var service = IdentityKit.Service();

            Assert.Equal(email, service.GetUser(db.Name(user))?.Email.Replace(db.Run, ""));
            Assert.Equal(email == null ? null : "Ann", service.GetUserProfile(db.Name(user))?.FirstName);
            Assert.Equal(fullName, service.GetUserFullName(db.Name(user)).Replace(db.Run, ""));
        }

        /// <summary>
        /// Job: users are found by a verified e-mail (or any e-mail when asked so), by profile,
        /// and only valid users are listed.
        /// </summary>
        [Theory]
        [InlineData("name", "ann@work.test", "ann")]
        [InlineData("name", "ann@home.test", "")]
        [InlineData("names", "ann@work.test,bob@home.test,ann@office.test", "ann,ann")]
        [InlineData("email", "ann@office.test", "ann")]
        [InlineData("anyEmail", "bob@home.test", "bob")]
        [InlineData("profile", "ann", "ann")]
        [InlineData("all", "", "ann")]
        public void Users_AreFoundByVerifiedLogins(string by, string key, string found)
        {
            var users = db.AnnAndBob();
            var service = IdentityKit.Service();
            var emails = key.Split(',').Select(db.Email).ToList();

            var names = by == "name" ? new[] { service.GetUserNameByEmail(emails[0]) }
                : by == "names" ? service.GetUserNamesByEmail(emails).Select(n => n.Text)
                : by == "email" ? new[] { service.GetUserByEmail(emails[0])?.UserName }
                : by == "anyEmail" ? new[] { service.GetUserByEmailIncludingNonValid(emails[0])?.UserName }
                : by == "profile" ? new[] { service.GetUserByProfileId(users[key].ProfileId)?.UserName }
                : service.GetAllUsers().Select(u => u.UserName).Where(n => n.EndsWith(db.Run));

            Assert.Equal(found, string.Join(",", names.Select(n => n?.Replace(db.Run, ""))));
        }

        /// <summary>
        /// Job: the user's logins are listed, all of them or the secondary ones only.
        /// </summary>
        [Fact]
        public void Logins_AreListedForTheUser()
        {
            db.AnnAndBob();
            var service = IdentityKit.Service();

            Assert.Equal(new[] { "ann@home.test", "ann@office.test", "ann@work.test" }, service.GetEmailsByUserName(db.Name("ann")).Select(l => l.ClaimEmail.Replace(db.Run, "")).OrderBy(e => e));
            Assert.Equal(new[] { "ann@home.test", "ann@office.test" }, service.GetSecondaryEmailsIncludingNonConfirmed(db.Name("ann")).Select(l => l.ClaimEmail.Replace(db.Run, "")).OrderBy(e => e));
        }

        /// <summary>
        /// Job: an e-mail moved to another profile is that user's secondary login, unverified with a
        /// new token.
        /// </summary>
        [Fact]
        public void MovedEmail_IsAnUnverifiedLoginOfTheOtherUser()
        {
            db.AnnAndBob();

            var moved = IdentityKit.Service().MoveEmailToProfile(db.Name("bob"), db.Email("ann@office.test"));

            var login = db.Logins("bob")["ann@office.test"];
            Assert.Equal(new object[] { false, false, moved.ValidationToken }, new object[] { login.IsPrimary, login.Valid, login.ValidationToken });
            Assert.NotNull(login.ValidationToken);
            Assert.False(db.Logins("ann").ContainsKey("ann@office.test"));
        }

        /// <summary>
        /// Job: a demonstration user's logins become the e-mails given, new ones verified; the first
        /// new one is primary only when the user had no primary login.
        /// </summary>
        [Theory]
        [InlineData("ann", "ann@work.test,ann@new.test,ann@next.test", "ann@work.test")]
        [InlineData("bob", "bob@new.test,bob@next.test", "bob@new.test")]
        public void DemoEmailLinks_BecomeTheEmailsGiven(string user, string emails, string primary)
        {
            db.AnnAndBob();

            IdentityKit.Service().UpdateDemoEmailLinks(db.Name(user), emails.Split(',').Select(db.Email).ToList());

            var logins = db.Logins(user);
            Assert.Equal(emails.Split(',').OrderBy(e => e), logins.Keys.OrderBy(e => e));
            Assert.All(logins.Values, l => Assert.True(l.Valid));
            Assert.Equal(new[] { primary }, logins.Where(l => l.Value.IsPrimary).Select(l => l.Key));
        }

        /// <summary>
        /// Job: a deleted user goes with every login; deleting an unknown user fails.
        /// </summary>
        [Fact]
        public void DeletedUser_GoesWithItsLogins()
        {
            db.AnnAndBob();

            IdentityKit.Service().DeleteUser(db.Name("ann"));

            Assert.Null(db.User("ann"));
            Assert.Empty(db.Logins("ann"));
            Assert.NotNull(db.User("bob"));
            Assert.Throws<InvalidOperationException>(() => IdentityKit.Service().DeleteUser(db.Name("ann")));
        }

        /// <summary>
        /// Job: failed sign-ins are counted on the user and reset; an unknown user has none.
        /// </summary>
        [Fact]
        public void FailedLoginAttempts_AreCountedAndReset()
        {
            db.AnnAndBob();
            var service = IdentityKit.Service();

            service.IncrementFailedLoginAttemptCount(db.Name("ann"));
            service.IncrementFailedLoginAttemptCount(db.Name("ann"));
            Assert.Equal(new[] { 2, 0 }, new[] { service.GetFailedLoginAttemptCount(db.Name("ann")), service.GetFailedLoginAttemptCount(db.Name("zed")) });
            service.ResetFailedLoginAttemptCount(db.Name("ann"));

            Assert.Equal(0, db.User("ann").AccessFailedCount);
        }

        /// <summary>
        /// Job: each setting of the user is saved on the user (a document sort field only when it
        /// is a known one).
        /// </summary>
        [Theory]
        [InlineData("UpdateLastAccessInfo", "demo|2024-03-05")]
        [InlineData("UpdatePageSize", "25")]
        [InlineData("UpdatePreferenceCent", "True")]
        [InlineData("UpdateWbsEditHeaderMessageDismissed", "True")]
        [InlineData("UpdateWbsVideoDismissed", "True")]
        [InlineData("UpdatePortalWelcomeMessageDismissed", "True")]
        [InlineData("UpdateDocumentTemplateVideoDismissed", "True")]
        [InlineData("UpdateDocumentViewName", "grid")]
        [InlineData("UpdateDocumentSortOrder", "{0}|")]
        [InlineData("UpdateDocumentOrderByFieldAscending", "True")]
        [InlineData("UpdateDocumentSettings", "grid|{0}|True")]
        [InlineData("UpdateInvoiceDocumentSettings", "list|Total|True")]
        [InlineData("UpdateGallerySettings", "tiles|Size|True")]
        [InlineData("UpdateImageGalleryViewName", "tiles")]
        [InlineData("UpdateTimerStopTime", "1730|1730")]
        [InlineData("UpdateProfileTermsAccepted", "True|True")]
        [InlineData("UpdateNotificationConfiguration", "False|True")]
        public void Settings_AreSavedOnTheUser(string job, string stored)
        {
            db.AnnAndBob();
            var service = IdentityKit.Service();
            var known = WellKnownConstants.DocumentOrderByFields.First();
            var changes = new Dictionary<string, Func<string, Func<SynergyUser, object>>>
            {
                ["UpdateLastAccessInfo"] = n => { service.UpdateLastAccessInfo(n, "demo", new DateTime(2024, 3, 5)); return u => service.GetUserLastAccessSlug(u.UserName) + "|" + u.LastAccessDate?.ToString("yyyy-MM-dd"); },
                ["UpdatePageSize"] = n => { service.UpdatePageSize(n, 25); return u => u.PageSize; },
                ["UpdatePreferenceCent"] = n => { service.UpdatePreferenceCent(n, true); return u => u.UseCent; },
                ["UpdateWbsEditHeaderMessageDismissed"] = n => { service.UpdateWbsEditHeaderMessageDismissed(n, true); return u => u.WbsEditHeaderMessageDismissed; },
                ["UpdateWbsVideoDismissed"] = n => { service.UpdateWbsVideoDismissed(n, true); return u => u.WbsVideoDismissed; },
                ["UpdatePortalWelcomeMessageDismissed"] = n => { service.UpdatePortalWelcomeMessageDismissed(n, true); return u => u.PortalWelcomeMessageDismissed; },
                ["UpdateDocumentTemplateVideoDismissed"] = n => { service.UpdateDocumentTemplateVideoDismissed(n, true); return u => u.DocumentTemplateVideoDismissed; },
                ["UpdateDocumentViewName"] = n => { service.UpdateDocumentViewName(n, "grid"); return u => u.DocumentViewName; },
                ["UpdateDocumentSortOrder"] = n => { service.UpdateDocumentSortOrder(n, known); var first = db.User("ann").OrderByField; service.UpdateDocumentSortOrder(n, "Nonsense"); return u => first + "|" + u.OrderByField; },
                ["UpdateDocumentOrderByFieldAscending"] = n => { service.UpdateDocumentOrderByFieldAscending(n, true); return u => u.OrderByFieldAscending; },
                ["UpdateDocumentSettings"] = n => { service.UpdateDocumentSettings(n, "grid", known, true); return u => string.Join("|", u.DocumentViewName, u.OrderByField, u.OrderByFieldAscending); },
                ["UpdateInvoiceDocumentSettings"] = n => { service.UpdateInvoiceDocumentSettings(n, "list", "Total", true); return u => string.Join("|", u.InvoiceDocumentViewName, u.InvoiceDocumentOrderByField, u.InvoiceDocumentOrderByFieldAscending); },
                ["UpdateGallerySettings"] = n => { service.UpdateGallerySettings(n, "tiles", "Size", true); return u => string.Join("|", u.ImageGalleryViewName, u.ImageGalleryOrderByField, u.ImageGalleryOrderByFieldAscending); },
                ["UpdateImageGalleryViewName"] = n => { service.UpdateImageGalleryViewName(n, "tiles"); return u => u.ImageGalleryViewName; },
                ["UpdateTimerStopTime"] = n => { var time = service.UpdateTimerStopTime(n, 1730); return u => time + "|" + u.TimerDailyStopTime; },
                ["UpdateProfileTermsAccepted"] = n => { service.UpdateProfileTermsAccepted(n); return u => u.ProfileTermsAccepted + "|" + (u.ProfileTermsAcceptedDate > DateTime.UtcNow.AddMinutes(-1)); },
                ["UpdateNotificationConfiguration"] = n => { service.UpdateNotificationConfiguration(n, false, true); return u => u.SendImmediateNotificationEmail + "|" + u.SendDailyNotificationEmail; }
            };

            var read = changes[job](db.Name("ann"));

            Assert.Equal(string.Format(stored, known), read(db.User("ann")).ToString());
        }
    }
}
