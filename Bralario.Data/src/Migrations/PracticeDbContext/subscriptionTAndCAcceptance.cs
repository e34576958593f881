/*
 * Adds a required OwnerRequiresTAndCAcceptance flag to dbo.Subscriptions; Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class subscriptionTAndCAcceptance : DbMigration
    {
        public override void Up()
        {
            // Non-nullable, so existing subscriptions get the default value false.
            AddColumn("dbo.Subscriptions", "OwnerRequiresTAndCAcceptance", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Subscriptions", "OwnerRequiresTAndCAcceptance");
        }
    }
}
