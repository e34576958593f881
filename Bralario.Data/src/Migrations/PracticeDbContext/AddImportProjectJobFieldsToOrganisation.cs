/*
 * Adds four string columns to Organisations holding an import-projects job's id, status, error and
 * log, and Down removes the same four.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddImportProjectJobFieldsToOrganisation : DbMigration
    {
        public override void Up()
        {
            // No length is given, so each column is an unbounded string.
            AddColumn("dbo.Organisations", "ImportProjectsJobId", c => c.String());
            AddColumn("dbo.Organisations", "ImportProjectsJobStatus", c => c.String());
            AddColumn("dbo.Organisations", "ImportProjectsJobError", c => c.String());
            AddColumn("dbo.Organisations", "ImportProjectsJobLog", c => c.String());
        }
        
        public override void Down()
        {
            // Reverses Up column by column, last added first.
            DropColumn("dbo.Organisations", "ImportProjectsJobLog");
            DropColumn("dbo.Organisations", "ImportProjectsJobError");
            DropColumn("dbo.Organisations", "ImportProjectsJobStatus");
            DropColumn("dbo.Organisations", "ImportProjectsJobId");
        }
    }
}
