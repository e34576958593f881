/*
 * Adds a non-nullable StorageSpaceLimitEmailSent flag to dbo.Subscriptions, and removes it again
 * when the migration is rolled back.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddStgSpaceLimitEmailToSubsc : DbMigration
    {
        public override void Up()
        {
            // The false default fills this column for every existing subscription row.
            AddColumn("dbo.Subscriptions", "StorageSpaceLimitEmailSent", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "StorageSpaceLimitEmailSent");
        }
    }
}
