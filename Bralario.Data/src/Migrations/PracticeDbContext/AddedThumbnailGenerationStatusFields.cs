/*
 * Adds thumbnail generation status and error columns to DocumentVersions, each nullable text with
 * a length limit.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedThumbnailGenerationStatusFields : DbMigration
    {
        public override void Up()
        {
            // The error holds at most 2000 characters and the status at most 50.
            AddColumn("dbo.DocumentVersions", "ThumbnailGenerationError", c => c.String(maxLength: 2000));
            AddColumn("dbo.DocumentVersions", "ThumbnailGenerationStatus", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // Drops run in the reverse order of Up.
            DropColumn("dbo.DocumentVersions", "ThumbnailGenerationStatus");
            DropColumn("dbo.DocumentVersions", "ThumbnailGenerationError");
        }
    }
}
