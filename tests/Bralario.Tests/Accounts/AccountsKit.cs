using System;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Integrations;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Unity;

namespace Bralario.Tests.Accounts
{
    /// <summary>
    /// The program's container (004) with the in-memory practice database handed in both as the
    /// context the repositories take and as the unit of work, and a current user of its own (the
    /// connect services key their cached searches by the user's name).
    /// </summary>
    public static class AccountsKit
    {
        public static T Resolve<T>(InMemoryPracticeDb db)
        {
            var user = new FakeCurrentUser { UserName = "ann-" + Guid.NewGuid().ToString("N") + "@practice.test" };
            return db.Scope(user).Resolve<T>();
        }

        /// <summary>
        /// A practice database holding the test user's stored profile for the provider; the row's
        /// id is new on every call (cached export data is keyed by it in the shared cache).
        /// </summary>
        public static InMemoryPracticeDb Practice(long providerId, object profile, out TestDbSet<ConnectSessionDetails> sessions, OrganisationUser user = null)
        {
            user = user ?? IntegKit.User();
            var db = new InMemoryPracticeDb();
            sessions = db.Table<ConnectSessionDetails>();
            if (profile != null)
            {
                sessions.Add(new ConnectSessionDetails { Id = Guid.NewGuid().GetHashCode() & int.MaxValue, OrganisationId = user.Id, UserName = user.Username, RemoteProviderId = providerId, SessionDetails = profile as string ?? JsonConvert.SerializeObject(profile) });
            }
            return db;
        }
    }
}
