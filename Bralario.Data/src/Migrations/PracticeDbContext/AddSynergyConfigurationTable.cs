/*
 * Creates the SynergyConfiguration table of key, value and category strings with update
 * timestamps, and drops it again on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddSynergyConfigurationTable : DbMigration
    {
        public override void Up()
        {
            // Every string column is capped at 100 characters and may be null, while both DateTime
            // columns are required. The named index covers Id and Key together, and Id alone is
            // already the unique primary key.
            CreateTable(
                "dbo.SynergyConfiguration",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Key = c.String(maxLength: 100),
                        Value = c.String(maxLength: 100),
                        Category = c.String(maxLength: 100),
                        LastUpdated = c.DateTime(nullable: false),
                        ValueDescription = c.String(maxLength: 100),
                        LastUpdatedDescription = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.Id, t.Key }, name: "IX_SynergyConfiguration_1");
            
        }
        
        public override void Down()
        {
            // The index is dropped before the table, which reverses the order in which Up created
            // them.
            DropIndex("dbo.SynergyConfiguration", "IX_SynergyConfiguration_1");
            DropTable("dbo.SynergyConfiguration");
        }
    }
}
