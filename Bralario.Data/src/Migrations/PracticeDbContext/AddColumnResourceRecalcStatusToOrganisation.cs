/*
 * Adds a nullable text column ResourceRecalcStatus, capped at 100 characters, to Organisations;
 * Down drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddColumnResourceRecalcStatusToOrganisation : DbMigration
    {
        public override void Up()
        {
            // Existing rows get NULL, since no default is given.
            AddColumn("dbo.Organisations", "ResourceRecalcStatus", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "ResourceRecalcStatus");
        }
    }
}
