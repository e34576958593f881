/*
 * Adds the schema for project feeds and removes it again. Up creates seven tables: feed items,
 * their replies, likes, read markers, and links to contacts, documents and invoices. It also adds
 * a required flag column to the existing Folders table. Every new table has a database-generated
 * long Id, required OrganisationId and ProjectId foreign keys, and the same four audit columns.
 * Down removes each foreign key, index, column and table that Up creates, so any change to one
 * method needs the matching change in the other.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class PortalsNewTables : DbMigration
    {
        /// <summary>
        /// Each ForeignKey call below leaves the library's cascadeDelete default of false, so
        /// deleting a referenced project, contact, document or feed item fails while a feed row
        /// still points at it. Only FeedItemId and FeedItemReplyId are ever optional links,
        /// declared as c.Long() with no arguments. Every other key column is non-null, and the user
        /// id columns are free strings with no foreign key.
        /// </summary>
        public override void Up()
        {
            // Links one feed item to one project contact. This migration adds no unique index over
            // FeedItemId and ProjectContactId, so the database accepts the same contact linked to
            // the same item more than once. Each of the four foreign key columns gets its own
            // single-column index.
            CreateTable(
                "dbo.FeedContacts",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(nullable: false),
                        ProjectContactId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.ProjectContacts", t => t.ProjectContactId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.ProjectContactId)
                .Index(t => t.FeedItemId);
            
            // The parent table for the other feed tables. ContactId and IsPrivate are required, so
            // every item names a contact and carries a privacy flag. LastReplyByName is an
            // ordinary string column, so the database does not derive it from FeedItemReplies;
            // whatever writes replies must keep it current.
            CreateTable(
                "dbo.FeedItems",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        Title = c.String(),
                        Message = c.String(),
                        LastReplyByName = c.String(),
                        ContactId = c.Long(nullable: false),
                        IsPrivate = c.Boolean(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.ContactId);
            
            // Attaches a document, pinned to a specific DocumentVersionId, to a feed item or to a
            // reply. Both links are nullable and no check constraint is declared, so the database
            // accepts a row with both set or with neither. For example, FeedItemId 5 with
            // FeedItemReplyId null attaches the document to item 5 itself.
            CreateTable(
                "dbo.FeedDocuments",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(),
                        FeedItemReplyId = c.Long(),
                        DocumentId = c.Long(nullable: false),
                        DocumentVersionId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Documents", t => t.DocumentId)
                .ForeignKey("dbo.DocumentVersions", t => t.DocumentVersionId)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.FeedItemReplies", t => t.FeedItemReplyId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.FeedItemId)
                .Index(t => t.FeedItemReplyId)
                .Index(t => t.DocumentId)
                .Index(t => t.DocumentVersionId);
            
            // FeedItemId is required, so every reply belongs to exactly one item. The table has no
            // column pointing at another reply, so replies form a single flat level under their
            // item. Replies carry their own IsPrivate flag, separate from the item's flag.
            CreateTable(
                "dbo.FeedItemReplies",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(nullable: false),
                        Message = c.String(),
                        IsPrivate = c.Boolean(nullable: false),
                        ContactId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.FeedItemId)
                .Index(t => t.ContactId);
            
            // Uses the same optional item-or-reply pair as FeedDocuments, so one table holds likes
            // on items and on replies. No index enforces uniqueness of contact and target, so one
            // like per contact per target is left to the code that writes rows.
            CreateTable(
                "dbo.FeedItemLikes",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(),
                        FeedItemReplyId = c.Long(),
                        ContactId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.FeedItemReplies", t => t.FeedItemReplyId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.FeedItemId)
                .Index(t => t.FeedItemReplyId)
                .Index(t => t.ContactId);
            
            // Has the same shape as FeedItemLikes, but the contact column is named
            // ReadByContactId. Its foreign key and index are therefore declared on that name, and
            // Down refers to it by that name as well.
            CreateTable(
                "dbo.FeedReads",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(),
                        FeedItemReplyId = c.Long(),
                        ReadByContactId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ReadByContactId)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.FeedItemReplies", t => t.FeedItemReplyId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.FeedItemId)
                .Index(t => t.FeedItemReplyId)
                .Index(t => t.ReadByContactId);
            
            // Both FeedItemId and InvoiceId are required, so an invoice can be linked only to an
            // item, never to a reply.
            CreateTable(
                "dbo.FeedInvoices",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        FeedItemId = c.Long(nullable: false),
                        InvoiceId = c.Long(nullable: false),
                        CreatedByUserId = c.String(),
                        CreatedDateTime = c.DateTime(nullable: false),
                        UpdatedByUserId = c.String(),
                        UpdatedDateTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.Invoices", t => t.InvoiceId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.FeedItemId)
                .Index(t => t.InvoiceId);
            
            // Folders already holds rows, so a non-null column needs a value for each of them.
            // With no defaultValue given, EF's SQL Server generator supplies the type default,
            // false.
            AddColumn("dbo.Folders", "IsPortalDocumentsFolder", c => c.Boolean(nullable: false));
        }
        
        /// <summary>
        /// Works in three stages: all foreign keys first, then all indexes, then the Folders column
        /// and the seven tables. Removing every constraint up front means no reference between the
        /// new tables, or to the existing ones, can block a later DropTable.
        /// </summary>
        public override void Down()
        {
            // EF names each constraint from the dependent table, the column and the principal
            // table. This call must therefore pass the same triple that Up declared. Renaming a
            // table or column in Up without changing it here leaves Down looking for a constraint
            // that does not exist.
            DropForeignKey("dbo.FeedContacts", "ProjectContactId", "dbo.ProjectContacts");
            DropForeignKey("dbo.FeedContacts", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedContacts", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedItems", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedItems", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedInvoices", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedInvoices", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedInvoices", "InvoiceId", "dbo.Invoices");
            DropForeignKey("dbo.FeedInvoices", "FeedItemId", "dbo.FeedItems");
            // The FeedContacts link to FeedItems is dropped here, away from the other FeedContacts
            // keys. The order within this block does not matter, because each call removes one
            // independent constraint.
            DropForeignKey("dbo.FeedContacts", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedDocuments", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedDocuments", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedItemReplies", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedItemReplies", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedReads", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedReads", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedReads", "FeedItemReplyId", "dbo.FeedItemReplies");
            DropForeignKey("dbo.FeedReads", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedReads", "ReadByContactId", "dbo.Contacts");
            DropForeignKey("dbo.FeedItemLikes", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedItemLikes", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedItemLikes", "FeedItemReplyId", "dbo.FeedItemReplies");
            DropForeignKey("dbo.FeedItemLikes", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedItemLikes", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.FeedItemReplies", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedDocuments", "FeedItemReplyId", "dbo.FeedItemReplies");
            DropForeignKey("dbo.FeedItemReplies", "ContactId", "dbo.Contacts");
            DropForeignKey("dbo.FeedDocuments", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedDocuments", "DocumentVersionId", "dbo.DocumentVersions");
            DropForeignKey("dbo.FeedDocuments", "DocumentId", "dbo.Documents");
            // This is the last constraint that touches a new table. After it, tables can be
            // dropped in any order.
            DropForeignKey("dbo.FeedItems", "ContactId", "dbo.Contacts");
            // Index names are also derived from the table and the column list, so each call
            // repeats the single column that Up indexed on that table. Up creates one index per
            // foreign key column, and each has its own call here.
            DropIndex("dbo.FeedInvoices", new[] { "InvoiceId" });
            DropIndex("dbo.FeedInvoices", new[] { "FeedItemId" });
            DropIndex("dbo.FeedInvoices", new[] { "ProjectId" });
            DropIndex("dbo.FeedInvoices", new[] { "OrganisationId" });
            DropIndex("dbo.FeedReads", new[] { "ReadByContactId" });
            DropIndex("dbo.FeedReads", new[] { "FeedItemReplyId" });
            DropIndex("dbo.FeedReads", new[] { "FeedItemId" });
            DropIndex("dbo.FeedReads", new[] { "ProjectId" });
            DropIndex("dbo.FeedReads", new[] { "OrganisationId" });
            DropIndex("dbo.FeedItemLikes", new[] { "ContactId" });
            DropIndex("dbo.FeedItemLikes", new[] { "FeedItemReplyId" });
            DropIndex("dbo.FeedItemLikes", new[] { "FeedItemId" });
            DropIndex("dbo.FeedItemLikes", new[] { "ProjectId" });
            DropIndex("dbo.FeedItemLikes", new[] { "OrganisationId" });
            DropIndex("dbo.FeedItemReplies", new[] { "ContactId" });
            DropIndex("dbo.FeedItemReplies", new[] { "FeedItemId" });
            DropIndex("dbo.FeedItemReplies", new[] { "ProjectId" });
            DropIndex("dbo.FeedItemReplies", new[] { "OrganisationId" });
            DropIndex("dbo.FeedDocuments", new[] { "DocumentVersionId" });
            DropIndex("dbo.FeedDocuments", new[] { "DocumentId" });
            DropIndex("dbo.FeedDocuments", new[] { "FeedItemReplyId" });
            DropIndex("dbo.FeedDocuments", new[] { "FeedItemId" });
            DropIndex("dbo.FeedDocuments", new[] { "ProjectId" });
            DropIndex("dbo.FeedDocuments", new[] { "OrganisationId" });
            DropIndex("dbo.FeedItems", new[] { "ContactId" });
            DropIndex("dbo.FeedItems", new[] { "ProjectId" });
            DropIndex("dbo.FeedItems", new[] { "OrganisationId" });
            DropIndex("dbo.FeedContacts", new[] { "FeedItemId" });
            DropIndex("dbo.FeedContacts", new[] { "ProjectContactId" });
            DropIndex("dbo.FeedContacts", new[] { "ProjectId" });
            DropIndex("dbo.FeedContacts", new[] { "OrganisationId" });
            // Dropping the column discards every folder's flag. Running Up again recreates the
            // column from scratch rather than restoring the old values.
            DropColumn("dbo.Folders", "IsPortalDocumentsFolder");
            // With no constraints left, the drop order is free; FeedContacts is dropped last even
            // though it referenced FeedItems. Dropping a table deletes its rows, so running Down
            // destroys all feed data.
            DropTable("dbo.FeedInvoices");
            DropTable("dbo.FeedReads");
            DropTable("dbo.FeedItemLikes");
            DropTable("dbo.FeedItemReplies");
            DropTable("dbo.FeedDocuments");
            DropTable("dbo.FeedItems");
            DropTable("dbo.FeedContacts");
        }
    }
}
