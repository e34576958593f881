using System;
using Bralario.Data.Abstract;
using Bralario.Data.Concrete.Jobs;
using Bralario.Infrastructure.Test.Data;
using Bralario.Tests.Support;
using Unity;

namespace Bralario.Tests.Practice
{
    /// <summary>
    /// A scope of the program's container (004) over the practice database, as a background
    /// worker holds it: the worker user (whose API tasks need no sign-in store) and the unit of
    /// work the container builds, posting its API tasks to the practice queues on Azurite.
    /// </summary>
    public class PracticeKit
    {
        public readonly FakeCurrentUser User = new FakeCurrentUser { UserName = JobCurrentUser.WORKER_ROLE_USER_NAME, UserNow = new DateTime(2024, 3, 15, 9, 0, 0), TimezoneId = "UTC" };
        private readonly IUnityContainer scope;

        public PracticeKit()
        {
            scope = PracticeDb.Scope(User);
        }

        public IDatabaseUnitOfWork UnitOfWork => scope.Resolve<IDatabaseUnitOfWork>();

        public T Resolve<T>()
        {
            return scope.Resolve<T>();
        }
    }
}
