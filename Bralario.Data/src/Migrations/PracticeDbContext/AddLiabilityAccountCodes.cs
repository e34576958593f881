/*
 * Adds a nullable LiabilityAccountCode text column of up to 30 characters to both CostCentres and
 * Disciplines, and Down removes both.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLiabilityAccountCodes : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.CostCentres", "LiabilityAccountCode", c => c.String(maxLength: 30));
            AddColumn("dbo.Disciplines", "LiabilityAccountCode", c => c.String(maxLength: 30));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up added them, so the last addition
            // is undone first.
            DropColumn("dbo.Disciplines", "LiabilityAccountCode");
            DropColumn("dbo.CostCentres", "LiabilityAccountCode");
        }
    }
}
