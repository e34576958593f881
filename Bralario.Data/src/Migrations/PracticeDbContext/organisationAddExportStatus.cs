/*
 * Adds one ExportStatus string column to Organisations and drops it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class organisationAddExportStatus : DbMigration
    {
        public override void Up()
        {
            // No length is set, so the column is an unbounded string.
            AddColumn("dbo.Organisations", "ExportStatus", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "ExportStatus");
        }
    }
}
