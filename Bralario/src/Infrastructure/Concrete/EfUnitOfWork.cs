using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Standard abstract unit of work for Entity Framework data contexts.
    /// </summary>
    public abstract class EfUnitOfWork<TContext> : IDisposable where TContext : IDbContext
    {
        /// <summary>
        /// Data context.
        /// </summary>
        protected TContext Context;

        /// <summary>
        /// Caches one repository instance per requested type for the lifetime of this unit of work
        /// (or until clearRepositories).
        /// </summary>
        private Dictionary<Type, object> _repositories;
        /// <summary>
        /// Holds Func&lt;TContext, TRepository&gt; delegates stored as object, keyed by
        /// typeof(TRepository).
        /// </summary>
        private Dictionary<Type, object> _factories;

        /// <summary>
        /// Method to be implemented so that actual data repositories
        /// specific to the client's data context get registered as required.
        /// </summary>
        protected abstract void Initialize(TContext context);

        /// <summary>
        /// Constructs the unit of work with the given data context.
        /// </summary>
        /// <param name="context">Data context.</param>
        public EfUnitOfWork(TContext context)
        {
            Context      = context;
            _repositories = new Dictionary<Type, object>();
            _factories    = new Dictionary<Type, object>();

            // This is called from the base constructor, so a derived constructor body has not run
            // yet. Derived fields it assigns are still unset here, so use the context argument.
            Initialize(Context);
        }

        /// <summary>
        /// Registers a data repository factory method returning repositories of the given type.
        /// </summary>
        /// <param name="factory">Data repository factory method.</param>
        /// <typeparam name="TRepository">Data repository type.</typeparam>
        protected void Register<TRepository>(Func<TContext, TRepository> factory)
        {
            // The first registration for a type wins, and later registrations for the same type
            // are ignored without error.
            if (!_factories.ContainsKey(typeof(TRepository)))
            {
                _factories.Add(typeof(TRepository), factory);
            }
        }

        /// <summary>
        /// Gets the data repository of the given type.
        /// If the repository was never requested for the data context, it will instantiate a new repository
        /// using its previously registered repository's factory.
        /// </summary>
        /// <typeparam name="TRepository">Data repository type.</typeparam>
        protected TRepository Get<TRepository>()
        {
            // Lookup uses the exact requested type, so asking for a base or interface type only
            // works if it was registered under that type.
            if (_repositories.ContainsKey(typeof(TRepository)))
            {
                return (TRepository) _repositories[typeof(TRepository)];
            }

            if (!_factories.ContainsKey(typeof(TRepository)))
            {
                throw new ArgumentOutOfRangeException($"Factory is missing for [{typeof(TRepository).Name}]");
            }

            // The cast holds because Register stored the delegate under the same TRepository it
            // was declared with.
            var factory    = (Func<TContext, TRepository>) _factories[typeof(TRepository)];
            var repository = factory(Context);

            _repositories.Add(typeof(TRepository), repository);

            return repository;
        }

        public virtual void preSaveChanges()
        {}

        public virtual void postSaveChanges()
        {}

        /// <summary>
        /// Saves changes made to the repositories.
        /// </summary>
        public void SaveChanges()
        {
            var measure = new MeasureDuration("EFUnitOfWork.SaveChanges", true);
            // The hooks and the timing run only for this synchronous save. The async variants
            // below skip them. If Context.SaveChanges throws, neither postSaveChanges nor
            // measure.Stop runs.
            preSaveChanges();
            Context.SaveChanges();
            postSaveChanges();
            measure.Stop();
        }

        /// <summary>
        /// Asynchrously saves changes made to the repositories.
        /// </summary>
        public async Task<int> SaveChangesAsync()
        {
            return await Context.SaveChangesAsync();
        }

        /// <summary>
        /// Asynchrously saves changes made to the repositories, using the specified cancellation token.
        /// </summary>
        /// <param name="cancel">Cancellation token.</param>
        public async Task<int> SaveChangesAsync(CancellationToken cancel)
        {
            return await Context.SaveChangesAsync(cancel);
        }

        /// <summary>
        /// Reinstantiates a new data context, and clears existing repositories.
        /// Any changes made but not saved will be lost.
        /// </summary>
        public virtual void Reset()
        {
            // TContext needs a public parameterless constructor, or CreateInstance throws. In that
            // case Context is left as the disposed instance.
            Context.Dispose();
            Context = Activator.CreateInstance<TContext>();
            // Cached repositories hold the disposed context, so they are dropped. Factories are
            // kept, so Get rebuilds each repository on the new context. Initialize is not called
            // again.
            clearRepositories();
        }

        /// <summary>
        /// Clear existing repositories.
        /// </summary>
        public void clearRepositories()
        {
            _repositories.Clear();
        }

        /// <summary>
        /// Disposes the data context.
        /// </summary>
        public void Dispose()
        {
            // Only the context is disposed here. Repositories obtained from Get still reference it
            // afterwards.
            Context.Dispose();
        }
    }
}
