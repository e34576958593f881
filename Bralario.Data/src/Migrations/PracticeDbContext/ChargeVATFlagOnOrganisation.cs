/*
 * Adds a required ChargeVAT flag to Organisations on upgrade and removes it on downgrade.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ChargeVATFlagOnOrganisation : DbMigration
    {
        public override void Up()
        {
            // The false default gives each existing row a value, which the non-nullable column
            // needs when rows already exist.
            AddColumn("dbo.Organisations", "ChargeVAT", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "ChargeVAT");
        }
    }
}
