using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Threading;
using System.Threading.Tasks;

namespace Bralario.Infrastructure.Abstract
{
    /// <summary>
    /// An Entity Framework data context as the repositories and units of work use it.
    /// </summary>
    public interface IDbContext : IContext, IDisposable
    {
        Database Database { get; }
        DbSet<TEntity> Set<TEntity>() where TEntity : class;
        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;
        int SaveChanges();
        Task<int> SaveChangesAsync();
        Task<int> SaveChangesAsync(CancellationToken cancellationToken);
    }
}
