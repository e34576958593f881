/*
 * Adds four tables for custom fields scoped to an organisation: field definitions, the options a
 * field offers, stored values tied to an entity row, and selections linking a value to chosen
 * options. Up creates each table with its primary key, foreign keys and indexes. Down removes them
 * in dependency order: constraints first, then indexes, then tables. Every table has a required
 * OrganisationId referencing dbo.Organisations and an index that leads with that column. The
 * Designer part supplies the migration's Id and its stored Target model through
 * IMigrationMetadata.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class customFields : DbMigration
    {
        /// <summary>
        /// Each CreateTable chains PrimaryKey, ForeignKey and Index calls. The composite
        /// (OrganisationId, Id) indexes get explicit names, so Down drops them by name. The
        /// single-column foreign-key indexes keep default names and are dropped by column list.
        /// </summary>
        public override void Up()
        {
            // Each option row belongs to one custom field through CustomFieldId. Deleted is a
            // required flag, Text allows up to 500 characters and Value up to 100.
            CreateTable(
                "dbo.CustomFieldOptions",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        CustomFieldId = c.Long(nullable: false),
                        Text = c.String(maxLength: 500),
                        Value = c.String(maxLength: 100),
                        Deleted = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CustomFields", t => t.CustomFieldId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_CustomFieldOption_1")
                .Index(t => t.CustomFieldId);
            
            // Holds the field definitions. EntityTypeId and ContentTypeId are required ints with
            // no foreign key, so the database does not check their values against any table.
            CreateTable(
                "dbo.CustomFields",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        Name = c.String(maxLength: 100),
                        Description = c.String(maxLength: 500),
                        EntityTypeId = c.Int(nullable: false),
                        ContentTypeId = c.Int(nullable: false),
                        AllowMultipleSelections = c.Boolean(nullable: false),
                        IgnoreParents = c.Boolean(nullable: false),
                        Deleted = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_CustomField_1");
            
            // Join rows between values and options: each row records that one CustomFieldValue
            // selected one CustomFieldOption, so a value with three selections has three rows.
            // Unlike the other three tables, it has no Deleted column.
            CreateTable(
                "dbo.CustomFieldValueSelections",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        CustomFieldValueId = c.Long(nullable: false),
                        CustomFieldOptionId = c.Long(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CustomFieldOptions", t => t.CustomFieldOptionId)
                .ForeignKey("dbo.CustomFieldValues", t => t.CustomFieldValueId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_CustomFieldValueSelection_1")
                .Index(t => t.CustomFieldValueId)
                .Index(t => t.CustomFieldOptionId);
            
            // Each value belongs to one field and to one entity row, identified by EntityId and
            // EntityKey. DateValue is the only nullable value column. NumberValue is a required
            // decimal(18,4), which holds up to 14 digits before the point and 4 after, for example
            // 12345678901234.5678, so rows for text or date fields must still supply a number.
            CreateTable(
                "dbo.CustomFieldValues",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        CustomFieldId = c.Long(nullable: false),
                        EntityId = c.Int(nullable: false),
                        EntityKey = c.Long(nullable: false),
                        TextValue = c.String(maxLength: 1000),
                        DateValue = c.DateTime(),
                        NumberValue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CreatedBy = c.String(maxLength: 100),
                        CreationDate = c.DateTime(nullable: false),
                        ModifiedBy = c.String(maxLength: 100),
                        ModificationDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.CustomFields", t => t.CustomFieldId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => new { t.OrganisationId, t.Id }, name: "IX_CustomFieldValue_1")
                .Index(t => t.CustomFieldId);
            
        }
        
        /// <summary>
        /// Every foreign key is dropped first, because SQL Server will not drop a table that a
        /// constraint still references. Indexes go next and tables last.
        /// </summary>
        public override void Down()
        {
            DropForeignKey("dbo.CustomFieldOptions", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.CustomFieldValueSelections", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.CustomFieldValues", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.CustomFieldValueSelections", "CustomFieldValueId", "dbo.CustomFieldValues");
            DropForeignKey("dbo.CustomFieldValues", "CustomFieldId", "dbo.CustomFields");
            DropForeignKey("dbo.CustomFieldValueSelections", "CustomFieldOptionId", "dbo.CustomFieldOptions");
            DropForeignKey("dbo.CustomFields", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.CustomFieldOptions", "CustomFieldId", "dbo.CustomFields");
            // Indexes created without a name are found by their column array, which EF maps to the
            // default name it generated. Named indexes are dropped by the name given in Up.
            DropIndex("dbo.CustomFieldValues", new[] { "CustomFieldId" });
            DropIndex("dbo.CustomFieldValues", "IX_CustomFieldValue_1");
            DropIndex("dbo.CustomFieldValueSelections", new[] { "CustomFieldOptionId" });
            DropIndex("dbo.CustomFieldValueSelections", new[] { "CustomFieldValueId" });
            DropIndex("dbo.CustomFieldValueSelections", "IX_CustomFieldValueSelection_1");
            DropIndex("dbo.CustomFields", "IX_CustomField_1");
            DropIndex("dbo.CustomFieldOptions", new[] { "CustomFieldId" });
            DropIndex("dbo.CustomFieldOptions", "IX_CustomFieldOption_1");
            // Once every constraint between the four tables is gone, the order in which the tables
            // are dropped no longer matters.
            DropTable("dbo.CustomFieldValues");
            DropTable("dbo.CustomFieldValueSelections");
            DropTable("dbo.CustomFields");
            DropTable("dbo.CustomFieldOptions");
        }
    }
}
