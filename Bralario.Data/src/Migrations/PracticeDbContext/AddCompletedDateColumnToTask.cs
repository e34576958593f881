/*
 * Adds a nullable CompletedDate date-time column to the Tasks table, and drops it again when the
 * migration is reverted.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddCompletedDateColumnToTask : DbMigration
    {
        public override void Up()
        {
            // Calling c.DateTime() with no arguments leaves the column nullable, so existing tasks
            // start with null.
            AddColumn("dbo.Tasks", "CompletedDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Tasks", "CompletedDate");
        }
    }
}
