/*
 * Creates dbo.EmailTemplates with an identity key, a required foreign key to dbo.Organisations and
 * two indexes on OrganisationId, and Down takes these apart again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addEmailTemplatesTable : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.EmailTemplates",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        Body = c.String(maxLength: 1000),
                        Title = c.String(maxLength: 500),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_EmailTemplate_1")
                .Index(t => t.OrganisationId, name: "IX_EmailTemplate_2");
        }
        
        public override void Down()
        {
            // Down removes the foreign key first, then the indexes in the reverse of their
            // creation order, and the table last.
            DropForeignKey("dbo.EmailTemplates", "OrganisationId", "dbo.Organisations");
            DropIndex("dbo.EmailTemplates", "IX_EmailTemplate_2");
            DropIndex("dbo.EmailTemplates", "IX_EmailTemplate_1");
            DropTable("dbo.EmailTemplates");
        }
    }
}
