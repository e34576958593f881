/*
 * Adds three string columns to Organisations for an import-contact job's id, status and error, and
 * removes them again on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddImportContactJobFieldsToOrganisation : DbMigration
    {
        public override void Up()
        {
            // No length is given, so each column is an unbounded string.
            AddColumn("dbo.Organisations", "ImportContactJobId", c => c.String());
            AddColumn("dbo.Organisations", "ImportContactJobStatus", c => c.String());
            AddColumn("dbo.Organisations", "ImportContactJobError", c => c.String());
        }
        
        public override void Down()
        {
            // Drops in reverse order of Up.
            DropColumn("dbo.Organisations", "ImportContactJobError");
            DropColumn("dbo.Organisations", "ImportContactJobStatus");
            DropColumn("dbo.Organisations", "ImportContactJobId");
        }
    }
}
