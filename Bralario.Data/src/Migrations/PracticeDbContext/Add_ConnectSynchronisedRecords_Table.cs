/*
 * Creates the dbo.ConnectSynchronisedRecords table with a bigint identity key and a composite
 * index on OrganisationId and ConnectSettingId; Down removes the index, then the table. No foreign
 * keys are declared, so these Id columns reference nothing at database level.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Add_ConnectSynchronisedRecords_Table : DbMigration
    {
        public override void Up()
        {
            // Every numeric and date column is NOT NULL, while the three string columns stay
            // nullable and are capped at 100 characters.
            CreateTable(
                "dbo.ConnectSynchronisedRecords",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ConnectSettingId = c.Long(nullable: false),
                        ConnectMigratedId = c.Int(nullable: false),
                        ValueId = c.Long(nullable: false),
                        Type = c.String(maxLength: 100),
                        Value = c.String(maxLength: 100),
                        CreatedDateTime = c.DateTime(nullable: false),
                        Created = c.String(maxLength: 100),
                        LastModifiedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .Index(t => new { t.OrganisationId, t.ConnectSettingId }, name: "IX_ConnectSynchronisedRecords_1");
            
        }
        
        public override void Down()
        {
            DropIndex("dbo.ConnectSynchronisedRecords", "IX_ConnectSynchronisedRecords_1");
            DropTable("dbo.ConnectSynchronisedRecords");
        }
    }
}
