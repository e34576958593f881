/*
 * A database initializer that stops start-up when the database has unapplied migrations. It builds
 * a DbMigrator from the given migrations configuration, asks it for pending migrations, and throws
 * MigrationsPendingException that lists them one per line. It never applies migrations or changes
 * the schema itself.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;
using Microsoft.WindowsAzure.Storage.Blob;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;

namespace Bralario.Data.Concrete
{   
    public class RequireDatabaseToBeUpToDate<TContext, TMigrationsConfiguration> : IDatabaseInitializer<TContext>
        where TContext : DbContext
        where TMigrationsConfiguration : DbMigrationsConfiguration, new()
    {
        public void InitializeDatabase(TContext context)
        {
            var configuration = new TMigrationsConfiguration();
            var migrator = new DbMigrator(configuration);
            // ToList runs the pending-migrations query once, so the check and the message use the
            // same list.
            var pendingMigrations = migrator.GetPendingMigrations().ToList();
            if (pendingMigrations.Any())
            {
                throw new MigrationsPendingException("There are pending migrations that must be applied (via a script or using migrate.exe) "
                        + "before the application is started.\r\nPending migrations:\r\n" + String.Join("\r\n", pendingMigrations));
            }
        }
    }
}
