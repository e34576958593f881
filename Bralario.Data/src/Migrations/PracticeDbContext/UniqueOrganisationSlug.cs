/*
 * Switches the Organisations index on Slug between unique and non-unique while keeping the name
 * IX_Organisation_1.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UniqueOrganisationSlug : DbMigration
    {
        public override void Up()
        {
            // The old index must go first because the new one reuses its name; the unique create
            // fails if two organisations share a slug.
            DropIndex("dbo.Organisations", "IX_Organisation_1");
            CreateIndex("dbo.Organisations", "Slug", unique: true, name: "IX_Organisation_1");
        }
        
        public override void Down()
        {
            DropIndex("dbo.Organisations", "IX_Organisation_1");
            CreateIndex("dbo.Organisations", "Slug", name: "IX_Organisation_1");
        }
    }
}
