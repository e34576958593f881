/*
 * An Entity Framework code-first migration that adds storage for e-mailed documents. Up creates
 * the DocumentEmailAddresses table, linked to both DocumentVersions and Organisations, then adds
 * e-mail columns to Documents and DocumentVersions and widens two existing DocumentVersions text
 * columns from 100 to 500 characters. Down reverses Up step by step in the opposite order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class documentEmailTables : DbMigration
    {
        public override void Up()
        {
            // Each address row is tied to an organisation and a document version, and the
            // composite index leads with OrganisationId so lookups can be filtered by organisation
            // before Id and Email.
            CreateTable(
                "dbo.DocumentEmailAddresses",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        DocumentVersionId = c.Long(nullable: false),
                        Email = c.String(maxLength: 100),
                        DisplayName = c.Boolean(nullable: false),
                        AddressFormat = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.DocumentVersions", t => t.DocumentVersionId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id, t.Email }, name: "IX_DocumentEmailAddress_1")
                .Index(t => t.DocumentVersionId);
            
            AddColumn("dbo.Documents", "EmailId", c => c.String(maxLength: 100));
            // EmailHeader is non-nullable, so rows already in Documents need a value when the
            // column is added; the SQL Server generator supplies false.
            AddColumn("dbo.Documents", "EmailHeader", c => c.Boolean(nullable: false));
            AddColumn("dbo.DocumentVersions", "EmailConversationId", c => c.String(maxLength: 500));
            AddColumn("dbo.DocumentVersions", "EmailMessageId", c => c.String(maxLength: 500));
            // Down sets these back to 100, so values longer than 100 characters stored after this
            // migration would make that rollback fail.
            AlterColumn("dbo.DocumentVersions", "EmailFromAddress", c => c.String(maxLength: 500));
            AlterColumn("dbo.DocumentVersions", "EmailSubject", c => c.String(maxLength: 500));
        }
        
        public override void Down()
        {
            // Foreign keys and indexes are removed before the table they belong to, and the table
            // is dropped last.
            DropForeignKey("dbo.DocumentEmailAddresses", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.DocumentEmailAddresses", "DocumentVersionId", "dbo.DocumentVersions");
            DropIndex("dbo.DocumentEmailAddresses", new[] { "DocumentVersionId" });
            DropIndex("dbo.DocumentEmailAddresses", "IX_DocumentEmailAddress_1");
            AlterColumn("dbo.DocumentVersions", "EmailSubject", c => c.String(maxLength: 100));
            AlterColumn("dbo.DocumentVersions", "EmailFromAddress", c => c.String(maxLength: 100));
            DropColumn("dbo.DocumentVersions", "EmailMessageId");
            DropColumn("dbo.DocumentVersions", "EmailConversationId");
            DropColumn("dbo.Documents", "EmailHeader");
            DropColumn("dbo.Documents", "EmailId");
            DropTable("dbo.DocumentEmailAddresses");
        }
    }
}
