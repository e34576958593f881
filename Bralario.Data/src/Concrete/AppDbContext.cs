/*
 * An Entity Framework 6 context for the "app" schema that exposes application and authorization
 * sets, can throw away pending in-memory changes, and can bring the database up to the latest
 * migration.
 */
using System.Data.Entity;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Bralario.Data.Abstract;
using Bralario.Infrastructure;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using System.Data.SqlClient;
using System.Data.Entity.Migrations;
using Bralario.L10n;
using Bralario.Identity;

namespace Bralario.Data.Concrete
{
    public class AppDbContext : BaseDbContext, IAppDbContext
    {
        public AppDbContext()
            : base("DefaultConnection")
        {
        }


        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables with no schema of their own are mapped under app rather than dbo.
            modelBuilder.HasDefaultSchema("app");

            base.OnModelCreating(modelBuilder);
            // With both cascade-delete conventions removed, deleting a parent no longer deletes
            // its dependents by default; any relationship that needs cascading must configure it
            // explicitly.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.OneToManyCascadeDeleteConvention>();
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.ManyToManyCascadeDeleteConvention>();
        }

        public IDbSet<Application> Applications { get; set; }
        public IDbSet<AuthorizedApplication> AuthorizedApplications { get; set; }
        public IDbSet<PreAuthorizedApplication> PreAuthorizedApplications { get; set; }
        

        /// <summary>
        /// Makes the next SaveChanges write nothing, leaving Unchanged and Detached entries as they
        /// are.
        /// </summary>
        public void ClearEntities()
        {
            foreach (var entry in this.ChangeTracker.Entries())
                switch (entry.State)
                {
                    case EntityState.Modified:
                        // Marked Unchanged, the entity is no longer sent as an update.
                        entry.State = EntityState.Unchanged;
                        break;
                    case EntityState.Deleted:
                        // Reload reads the row back from the database, which also returns the
                        // entry to Unchanged, so the delete is dropped.
                        entry.Reload();
                        break;
                    case EntityState.Added:
                        // Detached, the new entity is never inserted and is no longer tracked.
                        entry.State = EntityState.Detached;
                        break;
                }
        }


        /// <summary>
        /// Applies all pending AppConfig migrations, then returns the text before the first
        /// underscore of the first ID from GetDatabaseMigrations; "12345_Initial" gives "12345".
        /// First throws if the database has no applied migrations.
        /// </summary>
        public static string UpdateIfChangedWithMigrationId()
        {
            var migrator = new DbMigrator(new Migrations.AppDbContext.AppConfig());
            migrator.Update();
            return migrator.GetDatabaseMigrations().First().Split('_').First();
        }
    }
}
