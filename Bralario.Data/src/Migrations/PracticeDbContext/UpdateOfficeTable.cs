/*
 * Adds an index and a foreign key from dbo.Offices.OrganisationId to dbo.Organisations, and Down
 * drops the key first, reversing the order used by Up.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdateOfficeTable : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.Offices", "OrganisationId");
            AddForeignKey("dbo.Offices", "OrganisationId", "dbo.Organisations", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Offices", "OrganisationId", "dbo.Organisations");
            DropIndex("dbo.Offices", new[] { "OrganisationId" });
        }
    }
}
