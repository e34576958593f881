/*
 * Abstracts an Entity Framework 6 context: typed entity sets, the underlying Database, synchronous
 * and cancellable asynchronous saves, and marking an object as modified.
 */
using System.Data.Entity;
using System.Threading;
using System.Threading.Tasks;

namespace Bralario.Data.Abstract
{
    public interface IDataContext
    {
        DbSet<TEntity> Set<TEntity>() where TEntity : class;
        Database Database { get; }
        int SaveChanges();
        Task<int> SaveChangesAsync();
        Task<int> SaveChangesAsync(CancellationToken cancellationToken);
        void MarkAsModified(object item);
    }
}
