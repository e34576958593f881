using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Test.Data;
using Bralario.Models;
using Bralario.Tests.Support;
using Newtonsoft.Json;
using Unity;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// Test helpers for the integration parts: the program's container (004) built once, the
    /// database unit of work of 006 over the in-memory practice context holding the connect session
    /// rows, and the answers the local stand-ins of the outside services give.
    /// </summary>
    public static class IntegKit
    {
        public static T Resolve<T>()
        {
            return ContainerHost.Program.Value.Resolve<T>();
        }

        /// <summary>
        /// Resolves T as the program does, with the given unit of work handed in for the database.
        /// </summary>
        public static T Resolve<T>(IDatabaseUnitOfWork db)
        {
            var child = ContainerHost.Program.Value.CreateChildContainer();
            child.RegisterInstance(db);
            return child.Resolve<T>();
        }

        public static OrganisationUser User()
        {
            return new OrganisationUser { Id = 42, Username = "ann@practice.test", Slug = "practice" };
        }

        /// <summary>
        /// 006's DatabaseUnitOfWork over an in-memory practice context holding the connect session
        /// rows (with one row for the test user when sessionDetails is given).
        /// </summary>
        public static IDatabaseUnitOfWork Db(out TestDbSet<ConnectSessionDetails> sessions, long providerId = 0, object sessionDetails = null)
        {
            var db = new InMemoryPracticeDb();
            sessions = db.Table<ConnectSessionDetails>();
            if (sessionDetails != null)
            {
                sessions.Add(new ConnectSessionDetails { Id = 7, OrganisationId = User().Id, UserName = User().Username, RemoteProviderId = providerId, SessionDetails = sessionDetails as string ?? JsonConvert.SerializeObject(sessionDetails) });
            }
            return db.UnitOfWork();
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
