/*
 * Adds three nullable string columns to Organisations to hold an import-payments job's id, status
 * and error text, and removes them in Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddImportPaymentsStatusColumns : DbMigration
    {
        public override void Up()
        {
            // Calling c.String() with no length or nullability set gives nullable columns, so
            // every existing organisation starts with null in all three.
            AddColumn("dbo.Organisations", "ImportPaymentsJobId", c => c.String());
            AddColumn("dbo.Organisations", "ImportPaymentsJobStatus", c => c.String());
            AddColumn("dbo.Organisations", "ImportPaymentsJobError", c => c.String());
        }
        
        public override void Down()
        {
            // Drops the columns in the reverse order of Up, mirroring how they were created.
            DropColumn("dbo.Organisations", "ImportPaymentsJobError");
            DropColumn("dbo.Organisations", "ImportPaymentsJobStatus");
            DropColumn("dbo.Organisations", "ImportPaymentsJobId");
        }
    }
}
