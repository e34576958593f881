using Bralario.Identity.Concrete;

namespace Bralario.Identity.Migrations
{
	/// <summary>
	/// This class wires up the Migrations Configuration in the manner needed for Database-First EF.
	/// </summary>
	public static class DatabaseFirst
	{
		/// <summary>
		/// Call this method once from your application's startup routine to configure the context to use the Migrations Configuration.
		/// </summary>
		public static void Set()
		{
			// The initializer only checks for pending migrations and never applies them, so the
			// schema must be migrated before the first context use.
			System.Data.Entity.Database.SetInitializer(new RequireDatabaseToBeUpToDate<SynergyDbContext,
				Configuration>());
		}
	}
}
