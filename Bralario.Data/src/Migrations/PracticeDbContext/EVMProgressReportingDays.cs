/*
 * Entity Framework migration that adds a required EVMProgressReportingDays integer to
 * dbo.Organisations and a required EVMUpdateDate datetime to dbo.Stages. Down drops the two
 * columns in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class EVMProgressReportingDays : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EVMProgressReportingDays", c => c.Int(nullable: false));
            AddColumn("dbo.Stages", "EVMUpdateDate", c => c.DateTime(nullable: false));

            // Runs after the AddColumn calls, because the column must already exist before it can
            // be set; every existing organisation gets 7.
            Sql("UPDATE Organisations SET EVMProgressReportingDays = 7");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "EVMUpdateDate");
            DropColumn("dbo.Organisations", "EVMProgressReportingDays");
        }
    }
}
