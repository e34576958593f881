/*
 * Adds two nullable decimal columns, UnearnedIncome and PreviousUnearnedIncome, to Stages, each
 * holding up to 18 digits with four after the point.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddLiabilityColumnsInStage : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "UnearnedIncome", c => c.Decimal(precision: 18, scale: 4));
            AddColumn("dbo.Stages", "PreviousUnearnedIncome", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // Drops the two columns in the reverse of the order Up added them.
            DropColumn("dbo.Stages", "PreviousUnearnedIncome");
            DropColumn("dbo.Stages", "UnearnedIncome");
        }
    }
}
