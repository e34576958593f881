/*
 * Migration that adds dbo.ConnectImportContactMappings, which ties each contact in an organisation
 * to Connect user, company and organisation ids, and removes the table on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class ConnectImportMapping : DbMigration
    {
        public override void Up()
        {
            // ContactId is required and must point at an existing dbo.Contacts row. The composite
            // index leads with OrganisationId and then ContactId, which serves lookups scoped to
            // one organisation.
            CreateTable(
                "dbo.ConnectImportContactMappings",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ContactId = c.Long(nullable: false),
                        ConnectUserId = c.String(maxLength: 200),
                        ConnectCompanyId = c.Int(nullable: false),
                        ConnectOrganisationId = c.Long(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .Index(t => new { t.OrganisationId, t.ContactId, t.Id }, name: "IX_ConnectImportContactMappings_1");
        }
        
        public override void Down()
        {
            // Removal reverses creation: the foreign key and the named index go first, then the
            // table itself.
            DropForeignKey("dbo.ConnectImportContactMappings", "ContactId", "dbo.Contacts");
            DropIndex("dbo.ConnectImportContactMappings", "IX_ConnectImportContactMappings_1");
            DropTable("dbo.ConnectImportContactMappings");
        }
    }
}
