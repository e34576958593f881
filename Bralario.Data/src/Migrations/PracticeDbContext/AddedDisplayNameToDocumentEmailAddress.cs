/*
 * Adds a nullable string column, DisplayName, with no length limit to dbo.DocumentEmailAddresses;
 * Down drops it and loses any stored names.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedDisplayNameToDocumentEmailAddress : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DocumentEmailAddresses", "DisplayName", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DocumentEmailAddresses", "DisplayName");
        }
    }
}
