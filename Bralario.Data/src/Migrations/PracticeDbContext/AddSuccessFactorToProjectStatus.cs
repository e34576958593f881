/*
 * Adds a required decimal SuccessFactor to each project status.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddSuccessFactorToProjectStatus : DbMigration
    {
        public override void Up()
        {
            // Precision 18 with scale 4 keeps four decimal places and at most 14 digits before the
            // point, for example 0.7500 or 12.3456.
            AddColumn("dbo.ProjectStatus", "SuccessFactor", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ProjectStatus", "SuccessFactor");
        }
    }
}
