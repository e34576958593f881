using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Identity.Abstract;
using Bralario.Identity.Concrete;
using Bralario.Identity.Models;
using Bralario.Tests.Support;
using Microsoft.AspNet.Identity;
using Microsoft.AspNet.Identity.EntityFramework;
using Unity;
using Xunit;

namespace Bralario.Tests.Identity
{
    /// <summary>
    /// The identity tables of the database (.ci/start-servers) for one test: users made as the
    /// program makes them (Identity's user manager, then 019's logins), names and e-mails with the
    /// test's own suffix, and what a job stored read back through a new SynergyDbContext.
    /// </summary>
    public class IdentityKit
    {
        /// <summary>The suffix of this test's names and e-mails.</summary>
        public readonly string Run = PracticeDb.Unique("");

        public string Name(string user) => string.IsNullOrEmpty(user) ? user : user + Run;

        public string Email(string email) => email.Replace("@", Run + "@");

        /// <summary>019's user manager as the services make it.</summary>
        public static SynergyUserManager Manager() => new SynergyUserManager(new SynergyDbContext());

        /// <summary>019's identity service as the program's container (004) gives it.</summary>
        public static IUserIdentityService Service() => PracticeDb.Scope().Resolve<IUserIdentityService>();

        public static SynergyLogin Login(string email, bool valid, bool primary = false, string provider = "Email")
        {
            return new SynergyLogin { ClaimEmail = email, Valid = valid, IsPrimary = primary, LoginProvider = provider };
        }

        /// <summary>A new user of the user name with the logins (their e-mails get the suffix).</summary>
        public SynergyUser NewUser(string userName, string firstName, bool valid, params SynergyLogin[] logins)
        {
            var row = new SynergyUser { UserName = userName, FirstName = firstName, LastName = "Lee", TimeZoneId = "AUS Eastern Standard Time", Valid = valid };
            using (var manager = new UserManager<SynergyUser>(new UserStore<SynergyUser>(new SynergyDbContext())))
            {
                Assert.True(manager.Create(row, "Secret-123").Succeeded);
            }
            foreach (var login in logins)
            {
                Manager().AddSynergyLogin(row.UserName, Email(login.ClaimEmail), new UserLoginInfo(login.LoginProvider, row.Id), login.Valid, false, login.IsPrimary);
            }
            return row;
        }

        /// <summary>
        /// Ann (verified e-mails at work, primary, and at the office; an unverified Google login at
        /// home) and Bob (not a valid user; an unverified e-mail at home).
        /// </summary>
        public IDictionary<string, SynergyUser> AnnAndBob()
        {
            return new Dictionary<string, SynergyUser>
            {
                ["ann"] = NewUser(Name("ann"), "Ann", true, Login("ann@work.test", true, true), Login("ann@home.test", false, provider: "Google"), Login("ann@office.test", true)),
                ["bob"] = NewUser(Name("bob"), "Bob", false, Login("bob@home.test", false))
            };
        }

        public T Read<T>(Func<SynergyDbContext, T> read)
        {
            using (var context = new SynergyDbContext())
            {
                return read(context);
            }
        }

        /// <summary>The user's logins as stored, by e-mail without the suffix.</summary>
        public IDictionary<string, SynergyLogin> Logins(string user)
        {
            var name = Name(user);
            return Read(db => db.SynergyLogins.Where(l => l.UserName == name).ToList()).ToDictionary(l => l.ClaimEmail.Replace(Run, ""));
        }

        public SynergyUser User(string user)
        {
            var name = Name(user);
            return Read(db => db.Users.SingleOrDefault(u => u.UserName == name));
        }
    }
}
