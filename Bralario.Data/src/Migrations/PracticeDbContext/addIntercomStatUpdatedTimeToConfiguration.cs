/*
 * Adds a nullable IntercomStatUpdatedTime date-time column to Organisations, and Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addIntercomStatUpdatedTimeToConfiguration : DbMigration
    {
        public override void Up()
        {
            // Without nullable: false the column stays nullable, so existing organisations hold
            // NULL until a time is written.
            AddColumn("dbo.Organisations", "IntercomStatUpdatedTime", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "IntercomStatUpdatedTime");
        }
    }
}
