/*
 * Entity Framework migration whose Up adds a nullable CompletedDate datetime column to dbo.Stages
 * and whose Down drops that column again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCompletedDateToStage : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "CompletedDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "CompletedDate");
        }
    }
}
