/*
 * Adds required Amount and Date columns to dbo.Forecasts on Up and removes them on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Forecast_AddAmountAndDate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Forecasts", "Amount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Forecasts", "Date", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of creation, and any values stored in them
            // are lost.
            DropColumn("dbo.Forecasts", "Date");
            DropColumn("dbo.Forecasts", "Amount");
        }
    }
}
