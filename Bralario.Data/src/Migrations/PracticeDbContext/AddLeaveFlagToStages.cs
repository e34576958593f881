/*
 * Adds a non-null IsLeave flag, defaulting to false, to dbo.Stages; Down drops the column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLeaveFlagToStages : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "IsLeave", c => c.Boolean(nullable: false, defaultValue: false));
            // Sets every existing stage to 0, the same value as the column default.
            Sql("UPDATE Stages SET IsLeave = 0");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "IsLeave");
        }
    }
}
