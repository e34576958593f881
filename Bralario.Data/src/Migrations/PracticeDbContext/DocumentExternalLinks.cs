/*
 * Entity Framework migration that creates the DocumentExternalLinks table, where each row ties a
 * document and one of its versions to external identifiers, a URL, a version number and an active
 * flag. Down undoes Up in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class DocumentExternalLinks : DbMigration
    {
        public override void Up()
        {
            // Both foreign key columns are non-nullable, so every row must point at an existing
            // document and document version, and each key gets its own index.
            CreateTable(
                "dbo.DocumentExternalLinks",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        DocumentId = c.Long(nullable: false),
                        DocumentVersionId = c.Long(nullable: false),
                        UniqueIdentifier = c.String(maxLength: 50),
                        Url = c.String(maxLength: 50),
                        VersionNumber = c.Int(nullable: false),
                        DriveItemIdentifier = c.String(maxLength: 50),
                        ShareIdentifier = c.String(maxLength: 50),
                        Active = c.Boolean(nullable: false),
                        DocumentUrl = c.String(maxLength: 100),
                        CreatedDate = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Documents", t => t.DocumentId)
                .ForeignKey("dbo.DocumentVersions", t => t.DocumentVersionId)
                .Index(t => t.DocumentId)
                .Index(t => t.DocumentVersionId);
            
        }
        
        public override void Down()
        {
            // Removal mirrors Up backwards: first the two foreign keys, then their indexes, then
            // the table; the column and table names here must match those used in Up.
            DropForeignKey("dbo.DocumentExternalLinks", "DocumentVersionId", "dbo.DocumentVersions");
            DropForeignKey("dbo.DocumentExternalLinks", "DocumentId", "dbo.Documents");
            DropIndex("dbo.DocumentExternalLinks", new[] { "DocumentVersionId" });
            DropIndex("dbo.DocumentExternalLinks", new[] { "DocumentId" });
            DropTable("dbo.DocumentExternalLinks");
        }
    }
}
