/*
 * Disposable unit of work that combines the current user, the Entity Framework Database, saving,
 * resetting and detaching entities, maintenance, and the applications repository.
 */
using Bralario.Infrastructure.Abstract;
using System;
using System.Data.Entity;

namespace Bralario.Data.Abstract
{
    public interface IAppUnitOfWork : IDisposable
    {

        ICurrentUser CurrentUser { get; }

        Database Database { get; }

        void SaveChanges();

        void Reset();

        void DetachEntity(object entity);

        void RunMaintenance();

        IApplicationsRepository Applications { get; }
    }
}
