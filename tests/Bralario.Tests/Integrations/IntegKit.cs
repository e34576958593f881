using System;
using System.Collections.Generic;
using System.Linq;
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
        public static T Resolve<T>()
        {
            return ContainerHost.Program.Value.Resolve<T>();
        }

        /// <summary>
        /// T resolved as the program does over the practice database, signed in as a new user of an
        /// organisation of its own (not onboarded) who holds a connect session row of the provider.
        /// </summary>
        public static T Db<T>(out OrganisationUser organisationUser, long providerId, object sessionDetails)
        {
            organisationUser = AccountsKit.User();
            AccountsKit.Connect(organisationUser, providerId, sessionDetails);
            return AccountsKit.Resolve<T>(organisationUser);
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
