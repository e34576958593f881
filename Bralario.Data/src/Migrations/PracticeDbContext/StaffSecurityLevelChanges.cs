/*
 * Renames the Admin and Director security levels to longer display names, matching on the current
 * name.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class StaffSecurityLevelChanges : DbMigration
    {
        public override void Up()
        {
            // A database with no row named Admin is left unchanged by this statement.
            Sql(@"UPDATE SecurityLevels SET Name = 'System Administrator' WHERE Name = 'Admin'");
            Sql(@"UPDATE SecurityLevels SET Name = 'Director Access' WHERE Name = 'Director'");
        }
        
        /// <summary>
        /// Down is empty, so the new names stay after a rollback.
        /// </summary>
        public override void Down()
        {
        }
    }
}
