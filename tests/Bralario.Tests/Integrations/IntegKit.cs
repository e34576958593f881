using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Accounts;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Unity;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// Test helpers for the integration parts: the program's container (004) built once, scopes of
    /// it over the practice database for a user of an organisation of its own holding the user's
    /// connect session row, and the answers the local stand-ins of the outside services give.
    /// </summary>
    public static class IntegKit
    {
        private static readonly AsyncLocal<OrganisationUser> user = new AsyncLocal<OrganisationUser>();

        public static T Resolve<T>()
        {
            return ContainerHost.Program.Value.Resolve<T>();
        }

        /// <summary>
        /// Resolves T as the program does, in the given scope.
        /// </summary>
        public static T Resolve<T>(IUnityContainer scope)
        {
            return scope.Resolve<T>();
        }

        /// <summary>The user the test's last call of Db made.</summary>
        public static OrganisationUser User()
        {
            return user.Value;
        }

        /// <summary>
        /// A scope of the program's container over the practice database for a new user of an
        /// organisation of its own (not onboarded), with the user's connect session row of the
        /// provider when sessionDetails is given.
        /// </summary>
        public static IUnityContainer Db(out OrganisationUser organisationUser, long providerId = 0, object sessionDetails = null)
        {
            organisationUser = user.Value = AccountsKit.User();
            if (sessionDetails != null)
            {
                AccountsKit.Connect(organisationUser, providerId, sessionDetails);
            }
            return PracticeDb.Scope(new FakeCurrentUser { UserName = organisationUser.Username });
        }

        public static LocalHttpServer.Answer Json(object body, int status = 200)
        {
            return new LocalHttpServer.Answer { Status = status, Body = body as string ?? JsonConvert.SerializeObject(body) };
        }

        public static List<LocalHttpServer.Request> Sent(this LocalHttpServer server, string method, string pathPart)
        {
            return server.Requests.Where(r => r.Method == method && (r.Path + r.Query).Contains(pathPart)).ToList();
        }
    }
}
