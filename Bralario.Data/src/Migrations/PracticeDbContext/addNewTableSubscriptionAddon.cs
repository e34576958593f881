namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed partial class addNewTableSubscriptionAddon : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                    "dbo.SubscriptionAddons",
                    c => new
                        {
                            Id = c.Long(nullable: false, identity: true),
                            SubscriptionId = c.Long(nullable: false),
                            AddonTypeId = c.Long(nullable: false),
                        })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Subscriptions", t => t.SubscriptionId)
                .Index(t => new { t.SubscriptionId, t.AddonTypeId }, name: "IX_SubscriptionAddon");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.SubscriptionAddons", "SubscriptionId", "dbo.Subscriptions");
            DropIndex("dbo.SubscriptionAddons", "IX_SubscriptionAddon");
            DropTable("dbo.SubscriptionAddons");
        }
    }
}
