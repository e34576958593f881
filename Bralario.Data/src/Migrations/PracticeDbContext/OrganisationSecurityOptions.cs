/*
 * Adds AllowedSecurityOptions to dbo.Organisations as a non-nullable int in Up, and Down drops the
 * column and its values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class OrganisationSecurityOptions : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "AllowedSecurityOptions", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "AllowedSecurityOptions");
        }
    }
}
