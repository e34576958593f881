using System;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data.SqlClient;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Standard abstract repository for Entity Framework data contexts.
    /// </summary>
    /// <typeparam name="TContext">Concrete data context type to utilize.</typeparam>
    /// <typeparam name="T">Data object entity type.</typeparam>
    public abstract class EfRepository<TContext, T> where TContext : IDbContext where T : class
    {
        /// <summary>
        /// The repository's data context.
        /// </summary>
        protected TContext Context;

        /// <summary>
        /// Constructs the repository with the provided data context.
        /// </summary>
        /// <param name="context">A data context.</param>
        public EfRepository(TContext context)
        {
            // The context is shared, not owned: this class never disposes it, and every query and
            // entry below goes through this one instance.
            Context = context;
        }

        /// <summary>
        /// Gets the DB table set for the repository entity.
        /// </summary>
        protected DbSet<T> DbSet()
        {
            // Entities read through this set are tracked by the context, so changes to them are
            // written by the next SaveChanges.
            return Context.Set<T>();
        }

        /// <summary>
        /// Gets a LINQ query for the repository entity.
        /// </summary>
        protected IQueryable<T> Query()
        {
            return DbSet();
        }

        /// <summary>
        /// Gets a LINQ query for the specified readonly entity.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <returns></returns>
        protected IQueryable<TEntity> ReadQuery<TEntity>() where TEntity : class
        {
            // AsNoTracking: results are not tracked, so changes made to them are never saved
            // unless they are later attached, for example through SetEntity.
            return Context.Set<TEntity>().AsNoTracking();
        }

        /// <summary>
        /// Gets a LINQ query for the specified writable entity.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <returns></returns>
        protected IQueryable<TEntity> EntityQuery<TEntity>() where TEntity : class
        {
            // Unlike ReadQuery, results are tracked, so edits to them are saved with the context.
            return Context.Set<TEntity>();
        }

        /// <summary>
        /// Finds a repository entity by its primary key value(s).
        /// </summary>
        /// <param name="keyValues">Primary key value(s).</param>
        protected T Find(params object[] keyValues)
        {
            return FindEntity<T>(keyValues);
        }

        /// <summary>
        /// Finds an entity by its primary key value(s).
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <param name="keyValues">Primary key value(s).</param>
        protected TEntity FindEntity<TEntity>(params object[] keyValues) where TEntity : class
        {
            // Find first looks among entities the context already tracks and only then queries the
            // database. It returns null when no row matches. Key values must be given in the order
            // of the entity's key definition.
            return Context.Set<TEntity>().Find(keyValues);
        }

        /// <summary>
        /// Prepares the given entity to be inserted, and the corresponding database row to be added. That operation is done later,
        /// when the data context's SaveChanges() method is called for example.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        protected DbEntityEntry<T> Add(T entity)
        {
            return AddEntity<T>(entity);
        }

        /// <summary>
        /// Prepares the given entity to be inserted, and the corresponding database row to be added. That operation is done later,
        /// when the data context's SaveChanges() method is called for example.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <param name="entity">Entity object.</param>
        protected DbEntityEntry<TEntity> AddEntity<TEntity>(TEntity entity) where TEntity : class
        {
            var entry = Context.Entry(entity);
            // Marking the entry Added makes SaveChanges issue an INSERT for this entity, whether
            // or not the context was already tracking it.
            entry.State = EntityState.Added;
            return entry;
        }

        /// <summary>
        /// Prepares the given command and entity to be inserted, and the corresponding database row to be added. That operation is done later,
        /// when the data context's SaveChanges() method is called for example.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
        /// <param name="entity">Entity object.</param>
        /// <param name="command">Command object.</param>
        protected DbEntityEntry<TEntity> AddCommand<TEntity, TCommand>(TEntity entity, TCommand command) where TEntity : class where TCommand : class
        {
            // The entity is added first so that SetValues works on a tracked entry. Command
            // properties whose names match entity properties then overwrite the entity's values,
            // and other command properties are ignored.
            var entry = AddEntity(entity);
            entry.CurrentValues.SetValues(command);
            return entry;
        }

        /// <summary>
        /// Prepares the given entity to be updated, and the corresponding database row to be updated. That operation is done later,
        /// when the data context's SaveChanges() method is called for example.
        /// </summary>
        /// <param name="entity">Entity object.</param>
        protected DbEntityEntry<T> Set(T entity)
        {
            return SetEntity<T>(entity);
        }

        /// <summary>
        /// Attaches the given entity, and prepares it to be updated, and the corresponding database row to be updated.
        /// That operation is done later, when the data context's SaveChanges() method is called for example.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <param name="entity">Entity object.</param>
        protected DbEntityEntry<TEntity> SetEntity<TEntity>(TEntity entity) where TEntity : class
        {
            // Attach tracks the entity as Unchanged, so SaveChanges writes nothing until
            // properties are marked with All or With. It throws if the context already tracks
            // another instance with the same key.
            Context.Set<TEntity>().Attach(entity);
            return Context.Entry(entity);
        }
    }

    /// <summary>
    /// Provides extension methods to prepare a database entity to be updated (i.e. marked as modified in the data context).
    /// </summary>
    public static class DbEntryExtensions
    {
        /// <summary>
        /// Factory methods which creates a SetEntity request for the given entity (sets all properties of the entity
        /// as modified, meaning all corresponding data table fields will be updated).
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <param name="entry">Entity.</param>
        public static System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> All<TEntity>(this System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> entry) where TEntity : class
        {
            // Setting the state to Modified marks every property as modified, so every mapped
            // column is written, including values never set on this object. Call Without after
            // this, since calling All again re-marks every property.
            entry.State = EntityState.Modified;
            return entry;
        }

        /// <summary>
        /// Factory method which configures the update request to mark the the given property as modified.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TProperty">Entity's property type (field or navigation property).</typeparam>
        /// <param name="entry">Entity.</param>
        /// <param name="property">Expression referring to the entity's property to update.</param>
        public static System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> With<TEntity, TProperty>(this System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> entry, Expression<Func<TEntity, TProperty>> property) where TEntity : class
        {
            // Marking a single property modified writes only that column. This works on an entry
            // attached as Unchanged through SetEntity.
            entry.Property(property).IsModified = true;
            return entry;
        }

        /// <summary>
        /// Factory method which configures the update request to unmark the the given property as modified.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TProperty">Entity's property type (field or navigation property).</typeparam>
        /// <param name="entry">Entity.</param>
        /// <param name="property">Expression referring to the entity's property to update.</param>
        public static System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> Without<TEntity, TProperty>(this System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> entry, Expression<Func<TEntity, TProperty>> property) where TEntity : class
        {
            // Use this after All to leave a column out of the UPDATE.
            entry.Property(property).IsModified = false;
            return entry;
        }

        /// <summary>
        /// Factory method which creates a SetField request for the given entity using the given TCommand data transfer object with the data to update.
        /// By default, it assumes that all the command's data will be sent to the database. If for example only a restricted set of fields are to be updated,
        /// the parameter 'fields' should be set to false, and the mark database fields to update should be individually performed.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
        /// <param name="entry">Entity.</param>
        /// <param name="command">Command containing the data to update.</param>
        public static UpdateCommand<TEntity, TCommand> Copy<TEntity, TCommand>(this System.Data.Entity.Infrastructure.DbEntityEntry<TEntity> entry, TCommand command) where TEntity : class where TCommand : class
        {
            // Copies the matching command properties onto the entity. Depending on the entry's
            // state, nothing may be marked modified yet, so chain All or With to choose the
            // columns to write.
            entry.CurrentValues.SetValues(command);
            return new UpdateCommand<TEntity, TCommand>
                   {
                       Entry   = entry,
                       Command = command
                   };
        }

        /// <summary>
        /// Factory method which creates a SetField request for the given entity using the given DbSetCommand command object with the data to update.
        /// The command object refers to a data transfer object (TCommand) which contains the data to update.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
        /// <param name="update">Command.</param>
        public static UpdateCommand<TEntity, TCommand> All<TEntity, TCommand>(this UpdateCommand<TEntity, TCommand> update) where TEntity : class where TCommand : class
        {
            // This copies the command's values again and, like the entry-level All, sets the state
            // to Modified so that every mapped column is written.
            update.Entry.CurrentValues.SetValues(update.Command);
            update.Entry.State = EntityState.Modified;
            return update;
        }

        /// <summary>
        /// Configures the update request to mark the given property as modified.
        /// This method assumes the command (TCommand object) contains the data to update,
        /// and only the entity fields that have their markers set will actually be updated
        /// in the database.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
        /// <typeparam name="TProperty">Entity's property type (field or navigation property).</typeparam>
        /// <param name="update">Command.</param>
        /// <param name="property">Expression referring to the entity's property to update.</param>
        public static UpdateCommand<TEntity, TCommand> With<TEntity, TCommand, TProperty>(this UpdateCommand<TEntity, TCommand> update, Expression<Func<TEntity, TProperty>> property) where TEntity : class where TCommand : class
        {
            // Only the marked columns are written. The value comes from the entity's current
            // value, which Copy filled from the command.
            update.Entry.Property(property).IsModified = true;
            return update;
        }

        /// <summary>
        /// Configures the update request to unmark the given property as modified.
        /// This method assumes the command (TCommand object) contains the data to update,
        /// and only the entity fields that have their markers set will actually be updated
        /// in the database.
        /// </summary>
        /// <typeparam name="TEntity">Entity type.</typeparam>
        /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
        /// <typeparam name="TProperty">Entity's property type (field or navigation property).</typeparam>
        /// <param name="update">Command.</param>
        /// <param name="property">Expression referring to the entity's property to update.</param>
        public static UpdateCommand<TEntity, TCommand> Without<TEntity, TCommand, TProperty>(this UpdateCommand<TEntity, TCommand> update, Expression<Func<TEntity, TProperty>> property) where TEntity : class where TCommand : class
        {
            // Unmarks one column so that it keeps its database value even though Copy may have
            // changed the entity's value.
            update.Entry.Property(property).IsModified = false;
            return update;
        }
    }

    /// <summary>
    /// Describes a SetField update command (TCommand object with data) for the given entity (database entry).
    /// </summary>
    /// <typeparam name="TEntity">Entity type.</typeparam>
    /// <typeparam name="TCommand">Data transfer object (command) type.</typeparam>
    public class UpdateCommand<TEntity, TCommand> where TEntity : class where TCommand : class
    {
        /// <summary>
        /// Database entity.
        /// </summary>
        public DbEntityEntry<TEntity> Entry { get; set; }

        /// <summary>
        /// Data transfer object containing the data to update.
        /// </summary>
        public TCommand Command { get; set; }
    }

}
