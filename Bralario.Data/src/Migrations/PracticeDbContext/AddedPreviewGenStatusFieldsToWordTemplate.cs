/*
 * Adds three optional text columns to WordTemplates that hold preview generation status, error and
 * version; Down removes them again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedPreviewGenStatusFieldsToWordTemplate : DbMigration
    {
        public override void Up()
        {
            // No maxLength is given, so this column and PreviewGeneratedVersion have no set length
            // limit.
            AddColumn("dbo.WordTemplates", "PreviewGenerationStatus", c => c.String());
            // The error text is limited to 2000 characters.
            AddColumn("dbo.WordTemplates", "PreviewGenerationError", c => c.String(maxLength: 2000));
            AddColumn("dbo.WordTemplates", "PreviewGeneratedVersion", c => c.String());
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse order of Up.
            DropColumn("dbo.WordTemplates", "PreviewGeneratedVersion");
            DropColumn("dbo.WordTemplates", "PreviewGenerationError");
            DropColumn("dbo.WordTemplates", "PreviewGenerationStatus");
        }
    }
}
