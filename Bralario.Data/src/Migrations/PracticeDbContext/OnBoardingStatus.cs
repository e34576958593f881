/*
 * Migration that adds a nullable, unbounded OnBoardingStatus string column to dbo.Organisations
 * and drops it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OnBoardingStatus : DbMigration
    {
        public override void Up()
        {
            // Rows that already exist get null in this column.
            AddColumn("dbo.Organisations", "OnBoardingStatus", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "OnBoardingStatus");
        }
    }
}
