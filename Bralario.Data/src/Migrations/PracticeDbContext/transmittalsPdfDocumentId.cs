/*
 * Adds a required PdfDocumentId number to Transmittals.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class transmittalsPdfDocumentId : DbMigration
    {
        public override void Up()
        {
            // A plain number column with no index or foreign key to a document table.
            AddColumn("dbo.Transmittals", "PdfDocumentId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transmittals", "PdfDocumentId");
        }
    }
}
