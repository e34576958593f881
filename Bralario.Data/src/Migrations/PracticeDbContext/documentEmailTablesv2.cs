/*
 * Widens DocumentVersions.EmailSubject from the 500 characters set by documentEmailTables to 1000;
 * Down restores 500.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class documentEmailTablesv2 : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.DocumentVersions", "EmailSubject", c => c.String(maxLength: 1000));
        }
        
        public override void Down()
        {
            // This fails if any stored subject is longer than 500 characters.
            AlterColumn("dbo.DocumentVersions", "EmailSubject", c => c.String(maxLength: 500));
        }
    }
}
