using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Bralario.Identity.Concrete;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Support;
using Microsoft.AspNet.Identity;
using Newtonsoft.Json;
using Unity;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// The program's container (004) over the practice database for a user of an organisation of
    /// its own: the connect services key their cached searches by the user's name and the
    /// providers the stored profile (the connect session row) by organisation, name and provider.
    /// </summary>
    public static class AccountsKit
    {
        /// <summary>
        /// A user of a new organisation under a name of its own; when onboarded, the organisation's
        /// imports need the user's e-mail verified, so the identity database holds it so.
        /// </summary>
        public static OrganisationUser User(string name = "ann", bool onboard = false)
        {
            var organisation = PracticeDb.NewOrganisation(onboard: onboard);
            var user = new OrganisationUser { Id = organisation.Id, Username = PracticeDb.Unique(name) + "@practice.test", Slug = organisation.Slug };
            if (onboard)
            {
                new SynergyUserManager(new SynergyDbContext()).AddSynergyLogin(user.Username, user.Username, new UserLoginInfo("Email", user.Username), true, false, true);
            }
            return user;
        }

        /// <summary>Resolves T in a scope of the program's container signed in as the user.</summary>
        public static T Resolve<T>(OrganisationUser user)
        {
            return PracticeDb.Scope(new FakeCurrentUser { UserName = user.Username }).Resolve<T>();
        }

        /// <summary>Stores the user's profile for the provider, as a connection leaves it.</summary>
        public static void Connect(OrganisationUser user, long providerId, object profile)
        {
            PracticeDb.Add(new ConnectSessionDetails { OrganisationId = user.Id, UserName = user.Username, RemoteProviderId = providerId, SessionDetails = profile as string ?? JsonConvert.SerializeObject(profile) });
        }

        /// <summary>
        /// The organisation's contacts (not staff) as stored, by name, with their roles and
        /// addresses, read through a new context.
        /// </summary>
        public static List<Contact> Contacts(long organisationId)
        {
            return PracticeDb.Read(db => db.Contacts.Include(c => c.Roles.Select(r => r.Role)).Include(c => c.ContactAddress.Select(a => a.Address)).Where(c => c.OrganisationId == organisationId && !c.IsStaff).OrderBy(c => c.Name).ToList());
        }

        /// <summary>The user's stored profile for the provider (null when none), read through a new context.</summary>
        public static string Session(OrganisationUser user, long providerId)
        {
            return PracticeDb.Read(db => db.ConnectSessionDetails.Where(s => s.OrganisationId == user.Id && s.UserName == user.Username && s.RemoteProviderId == providerId).Select(s => s.SessionDetails).SingleOrDefault());
        }
    }
}
