/*
 * Adds a required IsTransmittalsFolder flag to dbo.Folders, defaulting existing rows to false,
 * then flags the Transmittals folders; Down drops the column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddColumnIsTransmittalsFolderToFolders : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Folders", "IsTransmittalsFolder", c => c.Boolean(nullable: false, defaultValue:false));
            // Relies on the column added above; only exact Name matches become true.
            Sql("UPDATE dbo.Folders SET IsTransmittalsFolder = 1 WHERE Name = 'Transmittals'");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Folders", "IsTransmittalsFolder");
        }
    }
}
