/*
 * Adds a nullable DateTime column RecalculateForecastingLastRunTimeStamp to dbo.Organisations on
 * upgrade, and removes it with its stored values on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedRecalcForecastTimeStampToOrg : DbMigration
    {
        public override void Up()
        {
            // Without nullable: false the column allows null, so existing rows start empty.
            AddColumn("dbo.Organisations", "RecalculateForecastingLastRunTimeStamp", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "RecalculateForecastingLastRunTimeStamp");
        }
    }
}
