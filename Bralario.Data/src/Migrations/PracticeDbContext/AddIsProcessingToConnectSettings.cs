/*
 * Adds a required IsProcessing flag and an optional StatusMessage of up to 500 characters to
 * dbo.ConnectSettings; Down removes both.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIsProcessingToConnectSettings : DbMigration
    {
        public override void Up()
        {
            // The false default gives rows already in the table a value, because the column cannot
            // be null.
            AddColumn("dbo.ConnectSettings", "IsProcessing", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.ConnectSettings", "StatusMessage", c => c.String(maxLength: 500));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ConnectSettings", "StatusMessage");
            DropColumn("dbo.ConnectSettings", "IsProcessing");
        }
    }
}
