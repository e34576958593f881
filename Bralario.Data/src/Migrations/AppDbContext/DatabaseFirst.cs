/*
 * Registers, as Entity Framework's initializer for AppDbContext, a RequireDatabaseToBeUpToDate
 * built over AppConfig, which turns off automatic migrations, keeps migrations under
 * Migrations\AppDbContext with a fixed context key, and seeds nothing.
 */
using System.Data.Entity.Migrations;
using Bralario.Data.Concrete;

namespace Bralario.Data.Migrations.AppDbContext
{
    public static class DatabaseFirst
    {
        public static void Set()
        {
            System.Data.Entity.Database.SetInitializer(new RequireDatabaseToBeUpToDate<Bralario.Data.Concrete.AppDbContext, AppConfig>());
        }
    }

    internal sealed class AppConfig : DbMigrationsConfiguration<Bralario.Data.Concrete.AppDbContext>
    {
        public AppConfig()
        {
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = @"Migrations\AppDbContext";
            ContextKey = @"Bralario.Data.Concrete.AppDbContext";
        }

        protected override void Seed(Bralario.Data.Concrete.AppDbContext context)
        {
        }
    }
}
