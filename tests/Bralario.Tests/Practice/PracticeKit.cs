using System;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Test.Data;
using Bralario.Tests.Support;
using Unity;

namespace Bralario.Tests.Practice
{
    /// <summary>
    /// The program's container (004) with the in-memory practice database handed in, as a
    /// background worker holds it: the worker user (whose API tasks need no sign-in store) and
    /// 006's unit of work posting its API tasks to the practice queues on Azurite.
    /// </summary>
    public class PracticeKit
    {
        public readonly InMemoryPracticeDb Db = new FixupDb();
        public readonly FakeCurrentUser User = new FakeCurrentUser { UserName = JobCurrentUser.WORKER_ROLE_USER_NAME, UserNow = new DateTime(2024, 3, 15, 9, 0, 0), TimezoneId = "UTC" };
        public readonly IDatabaseUnitOfWork UnitOfWork;
        private readonly IUnityContainer scope;

        public PracticeKit()
        {
            UnitOfWork = new DatabaseUnitOfWork(User, Db.Context, null, null, null, new PracticeQueueContext(new AzureRM()));
            scope = Db.Scope(User, UnitOfWork);
        }

        public T Resolve<T>()
        {
            return scope.Resolve<T>();
        }
    }
}
