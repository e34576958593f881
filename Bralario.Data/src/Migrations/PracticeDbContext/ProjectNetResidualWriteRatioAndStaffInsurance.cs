/*
 * Adds non-nullable decimal columns: net residual and write-up ratios on projects and stages, and
 * insurance figures on staff costs and financial controls. Down drops the same six columns in
 * reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    public sealed partial class ProjectNetResidualWriteRatioAndStaffInsurance : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            // Precision 18, scale 2 keeps two digits after the point and up to sixteen before it,
            // for example 1234.56.
            AddColumn("dbo.Projects", "NetResidual", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            // Ratios use scale 4, so 1.2345 is stored whole, where scale 2 would round it to 1.23.
            AddColumn("dbo.Projects", "WriteUpRatio", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "WriteUpRatio", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            // The rate and total both use scale 2, so a rate such as 12.50 keeps two decimals.
            AddColumn("dbo.StaffCosts", "InsuranceRate", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.StaffCosts", "InsuranceTotal", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.FinancialControls", "Insurance", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
        
        public override void Down()
        {
            DropColumn("dbo.FinancialControls", "Insurance");
            DropColumn("dbo.StaffCosts", "InsuranceTotal");
            DropColumn("dbo.StaffCosts", "InsuranceRate");
            DropColumn("dbo.Stages", "WriteUpRatio");
            DropColumn("dbo.Projects", "WriteUpRatio");
            DropColumn("dbo.Projects", "NetResidual");
        }
    }
}
