/*
 * Adds a required PerOfficeFileSync boolean column to Organisations, and drops it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PerOfficeFileSync : DbMigration
    {
        public override void Up()
        {
            // No defaultValue is given here, so the value that existing rows get comes from the
            // provider's generated SQL for a non-nullable column.
            AddColumn("dbo.Organisations", "PerOfficeFileSync", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "PerOfficeFileSync");
        }
    }
}
