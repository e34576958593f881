namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public static bool SkipInitialCreate = false;

        /// <summary>
        /// The source holds only this migration's Down (InitialCreate.Down.cs), not the Up that
        /// created the tables, so a database that lacks them cannot be built from here; a
        /// database that already has them sets SkipInitialCreate.
        /// </summary>
        public override void Up()
        {
            if (SkipInitialCreate)
            {
                return;
            }
            throw new System.NotSupportedException("InitialCreate has no Up in this source; apply it to a database that already holds the initial schema, with SkipInitialCreate set.");
        }
    }
}
