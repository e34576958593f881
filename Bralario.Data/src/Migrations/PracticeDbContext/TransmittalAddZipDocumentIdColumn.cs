/*
 * Adds a required ZipDocumentId column to dbo.Transmittals; Down drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class TransmittalAddZipDocumentIdColumn : DbMigration
    {
        public override void Up()
        {
            // Non-nullable with no explicit default value given for existing rows.
            AddColumn("dbo.Transmittals", "ZipDocumentId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transmittals", "ZipDocumentId");
        }
    }
}
