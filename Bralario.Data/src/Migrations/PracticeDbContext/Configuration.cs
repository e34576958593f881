/*
 * Sets up Entity Framework migrations for the practice context: DatabaseFirst.Set registers an
 * initializer built from PracticeConfig, whose migrations come only from explicit classes.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    public static class DatabaseFirst
    {
        public static void Set()
        {
            Database.SetInitializer(new Bralario.Data.Concrete.RequireDatabaseToBeUpToDate<Bralario.Data.Concrete.PracticeDbContext, PracticeConfig>());
        }
    }

    internal sealed class PracticeConfig : DbMigrationsConfiguration<Bralario.Data.Concrete.PracticeDbContext>
    {
        public PracticeConfig()
        {
            // Model changes without a matching migration class are not applied automatically.
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "Migrations\\PracticeDbContext";
            ContextKey = "Bralario.Data.Concrete.PracticeDbContext";
            // CommandTimeout is in seconds, so 30 * 60 = 1800 gives each migration command thirty
            // minutes.
            CommandTimeout = 30 * 60;
        }

        protected override void Seed(Bralario.Data.Concrete.PracticeDbContext context) { }
    }
}
