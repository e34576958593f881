/*
 * Adds a non-null AvailabilityApprovals flag to dbo.Organisations; Down drops the column again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AvailabilityApprovals : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "AvailabilityApprovals", c => c.Boolean(nullable: false, defaultValue: false));
            // Turns the flag on for every existing organisation, overriding the false default;
            // organisations inserted later still get false.
            Sql("UPDATE Organisations SET AvailabilityApprovals = 1");
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "AvailabilityApprovals");
        }
    }
}
