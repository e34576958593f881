/*
 * Adds audit columns to the Leave table: who created and who last updated a row, each nullable and
 * up to 100 characters, and when, as required date-times. Down removes the same four columns in
 * reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext {
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCreatedByToLeaveTable : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Leave", "CreatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.Leave", "CreatedDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.Leave", "UpdatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.Leave", "UpdatedDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Leave", "UpdatedDate");
            DropColumn("dbo.Leave", "UpdatedBy");
            DropColumn("dbo.Leave", "CreatedDate");
            DropColumn("dbo.Leave", "CreatedBy");
        }
    }
}
