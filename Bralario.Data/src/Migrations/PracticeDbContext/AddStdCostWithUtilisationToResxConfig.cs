/*
 * Adds the non-nullable decimal column StandardCostWithUtilisationPerDay to
 * ResourcingConfigurations, and Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddStdCostWithUtilisationToResxConfig : DbMigration
    {
        public override void Up()
        {
            // This uses the same 18,4 decimal shape as the other cost columns on this table,
            // keeping four decimal places.
            AddColumn("dbo.ResourcingConfigurations", "StandardCostWithUtilisationPerDay", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingConfigurations", "StandardCostWithUtilisationPerDay");
        }
    }
}
