using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Concrete
{
    /// <summary>
    /// Base of the practice and app contexts: holds the current user and the save switches, and
    /// runs the save hooks around every SaveChanges. Before a save it calls preSaveChanges, then
    /// preSaveEntity for each added, modified or deleted entity (which stamps the created and
    /// updated columns unless SuppressTimestampUpdate is set); after a successful save it calls
    /// postSaveChanges.
    /// </summary>
    public abstract class BaseDbContext : DbContext
    {
        private static readonly string[] insertChangeDateColumns = { "CreatedDate" };
        private static readonly string[] insertChangeUserColumns = { "CreatedBy" };
        private static readonly string[] updateChangeDateColumns = { "UpdatedDate" };
        private static readonly string[] updateChangeUserColumns = { "UpdatedBy" };

        protected BaseDbContext(string nameOrConnectionString) : base(nameOrConnectionString)
        {
        }

        public ICurrentUser CurrentUser { get; set; }

        /// <summary>
        /// When true, saves leave the created and updated columns as they are.
        /// </summary>
        public bool SuppressTimestampUpdate { get; set; }

        public bool AsyncProjectFinancialCalculations { get; set; }

        public bool AsyncProjectFinancialCalculationsWithInvoicing { get; set; }

        public bool SuppressAPITasks { get; set; }

        public bool DisableResets { get; set; }

        public bool SuppressForecasting { get; set; }

        public override int SaveChanges()
        {
            prepareSave();
            var result = base.SaveChanges();
            postSaveChanges();
            return result;
        }

        public override async Task<int> SaveChangesAsync(CancellationToken cancellationToken)
        {
            prepareSave();
            var result = await base.SaveChangesAsync(cancellationToken);
            postSaveChanges();
            return result;
        }

        /// <summary>
        /// Runs a SQL statement with its parameters straight against the database (not through
        /// change tracking) and returns the number of rows affected.
        /// </summary>
        public int SqlCommand(string sql, params object[] parameters)
        {
            return Database.ExecuteSqlCommand(sql, parameters);
        }

        protected virtual void preSaveChanges()
        {
        }

        protected virtual void postSaveChanges()
        {
        }

        /// <summary>
        /// Stamps the entity: added entities get the created and updated columns, modified ones
        /// the updated columns. The user is the current user's name, or "System" without one.
        /// </summary>
        protected virtual void preSaveEntity(object entity, EntityState state)
        {
            if (SuppressTimestampUpdate || (state != EntityState.Added && state != EntityState.Modified))
            {
                return;
            }

            var entityType = entity.GetType();
            var userName = CurrentUser != null && !string.IsNullOrWhiteSpace(CurrentUser.UserName) ? CurrentUser.UserName : "System";
            var now = DateTime.UtcNow;

            setColumns(entity, entityType, updateChangeDateColumns, now);
            setColumns(entity, entityType, updateChangeUserColumns, userName);
            if (state == EntityState.Added)
            {
                setColumns(entity, entityType, insertChangeDateColumns, now);
                setColumns(entity, entityType, insertChangeUserColumns, userName);
            }
        }

        private void prepareSave()
        {
            preSaveChanges();
            // The list is taken first, because the hooks may add or change entities.
            List<DbEntityEntry> entries = ChangeTracker.Entries()
                .Where(e => e.State == EntityState.Added || e.State == EntityState.Modified || e.State == EntityState.Deleted)
                .ToList();
            foreach (var entry in entries)
            {
                preSaveEntity(entry.Entity, entry.State);
            }
        }

        private static void setColumns(object entity, Type entityType, IEnumerable<string> columnNames, object value)
        {
            foreach (var columnName in columnNames)
            {
                PropertyInfo propertyInfo = entityType.GetProperty(columnName);
                if (propertyInfo != null && propertyInfo.CanWrite && propertyInfo.PropertyType.IsInstanceOfType(value))
                {
                    propertyInfo.SetValue(entity, value);
                }
            }
        }
    }
}
