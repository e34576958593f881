/*
 * Adds a nullable EstimatedProgress decimal column to InvoiceStages, holding up to 18 digits with
 * four after the point (for example 0.7500), and Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddEstimatedProgressInvoiceStage : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InvoiceStages", "EstimatedProgress", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.InvoiceStages", "EstimatedProgress");
        }
    }
}
