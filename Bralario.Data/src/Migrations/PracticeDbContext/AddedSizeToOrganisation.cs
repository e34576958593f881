/*
 * Adds a nullable, unbounded OrganisationSize text column to Organisations, left NULL on existing
 * rows; Down drops it and any values written since.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddedSizeToOrganisation : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "OrganisationSize", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "OrganisationSize");
        }
    }
}
