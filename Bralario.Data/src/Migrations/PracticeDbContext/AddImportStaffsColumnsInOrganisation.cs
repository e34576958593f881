/*
 * Adds three string columns to Organisations that hold an import-staffs job's id, status and error
 * text, and Down removes all three again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddImportStaffsColumnsInOrganisation : DbMigration
    {
        public override void Up()
        {
            // c.String() with no length or nullable argument gives nullable columns, so existing
            // organisations start with NULL in each of these three columns.
            AddColumn("dbo.Organisations", "ImportStaffsJobId", c => c.String());
            AddColumn("dbo.Organisations", "ImportStaffsJobStatus", c => c.String());
            AddColumn("dbo.Organisations", "ImportStaffsJobError", c => c.String());
        }
        
        public override void Down()
        {
            // The columns are dropped in the reverse of the order in which Up added them.
            DropColumn("dbo.Organisations", "ImportStaffsJobError");
            DropColumn("dbo.Organisations", "ImportStaffsJobStatus");
            DropColumn("dbo.Organisations", "ImportStaffsJobId");
        }
    }
}
