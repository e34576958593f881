namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class addNewTableSubscriptionAddonType : DbMigration, System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addNewTableSubscriptionAddonType));

        public override void Up()
        {
            DropIndex("dbo.SubscriptionAddons", "IX_SubscriptionAddon");
            CreateTable(
                "dbo.SubscriptionAddonTypes",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Name = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.Id);
            
            AddColumn("dbo.SubscriptionAddons", "SubscriptionAddonTypeId", c => c.Long(nullable: false));
            CreateIndex("dbo.SubscriptionAddons", new[] { "SubscriptionId", "SubscriptionAddonTypeId" }, unique: true, name: "IX_SubscriptionAddon");
            AddForeignKey("dbo.SubscriptionAddons", "SubscriptionAddonTypeId", "dbo.SubscriptionAddonTypes", "Id");
            DropColumn("dbo.SubscriptionAddons", "AddonTypeId");
            Sql(@"BEGIN INSERT INTO dbo.SubscriptionAddonTypes (Name) VALUES ('Fieldbook') END
                  BEGIN INSERT INTO dbo.SubscriptionAddonTypes (Name) VALUES ('Sharepoint') END");
        }
        
        public override void Down()
        {
            AddColumn("dbo.SubscriptionAddons", "AddonTypeId", c => c.Long(nullable: false));
            DropForeignKey("dbo.SubscriptionAddons", "SubscriptionAddonTypeId", "dbo.SubscriptionAddonTypes");
            DropIndex("dbo.SubscriptionAddons", "IX_SubscriptionAddon");
            DropColumn("dbo.SubscriptionAddons", "SubscriptionAddonTypeId");
            DropTable("dbo.SubscriptionAddonTypes");
            CreateIndex("dbo.SubscriptionAddons", new[] { "SubscriptionId", "AddonTypeId" }, unique: true, name: "IX_SubscriptionAddon");
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Id
        {
            get { return "202003180853470_addNewTableSubscriptionAddonType"; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string System.Data.Entity.Migrations.Infrastructure.IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
