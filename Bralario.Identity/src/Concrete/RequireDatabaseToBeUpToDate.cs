using System.Data.Entity;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Linq;

namespace Bralario.Identity.Concrete
{
	/// <summary>
	/// A database initializer which throws an exception if the database hasn't had all migrations applied to it.
	/// </summary>
	/// <typeparam name="TContext">The type of the context.</typeparam>
	/// <typeparam name="TMigrationsConfiguration">The type of the migrations configuration.</typeparam>
	public class RequireDatabaseToBeUpToDate<TContext, TMigrationsConfiguration> : IDatabaseInitializer<TContext>
		where TContext : DbContext
			where TMigrationsConfiguration : DbMigrationsConfiguration, new()
	{
		public void InitializeDatabase(TContext context)
		{
			// A new migrations configuration is built here, so its settings decide which database
			// is compared.
			var migrator = new DbMigrator(new TMigrationsConfiguration());
			var pending = migrator.GetPendingMigrations().ToList();
			// Any pending migration stops startup, even one that would apply cleanly.
			if (pending.Any())
			{
				throw new MigrationsPendingException("There are pending migrations that must be applied (via a script or using migrate.exe) before the application is started.\r\n" +
					"Pending migrations:\r\n" + string.Join("\r\n", pending));
			}
		}
	}
}
