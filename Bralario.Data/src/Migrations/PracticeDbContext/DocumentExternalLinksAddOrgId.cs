/*
 * Migration adding a non-nullable OrganisationId column of type long to the DocumentExternalLinks
 * table; Down drops the column again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class DocumentExternalLinksAddOrgId : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DocumentExternalLinks", "OrganisationId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.DocumentExternalLinks", "OrganisationId");
        }
    }
}
