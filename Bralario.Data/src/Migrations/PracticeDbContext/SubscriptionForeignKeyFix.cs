/*
 * Up and Down are empty, so moving past this step changes no tables and only updates the migration
 * history.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class SubscriptionForeignKeyFix : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
