/*
 * Adds a required DocumentId number to Transmittals.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class transmittalsDocumentId : DbMigration
    {
        public override void Up()
        {
            // A plain number column with no index or foreign key to a document table.
            AddColumn("dbo.Transmittals", "DocumentId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transmittals", "DocumentId");
        }
    }
}
