/*
 * Up adds three nullable string columns to dbo.Organisations, and Down drops them in reverse
 * order; EF matches this class with its designer half through the migration Id.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddImportFinancialsJobFieldsToOrganisation : DbMigration
    {
        public override void Up()
        {
            // c.String() with no options gives a nullable, unbounded text column, so existing rows
            // simply get NULL.
            AddColumn("dbo.Organisations", "ImportFinancialsJobId", c => c.String());
            AddColumn("dbo.Organisations", "ImportFinancialsJobStatus", c => c.String());
            AddColumn("dbo.Organisations", "ImportFinancialsJobError", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "ImportFinancialsJobError");
            DropColumn("dbo.Organisations", "ImportFinancialsJobStatus");
            DropColumn("dbo.Organisations", "ImportFinancialsJobId");
        }
    }
}
