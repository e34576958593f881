/*
 * An Entity Framework 6 migration that creates the EntityNonFollowers table and removes it again.
 * Each row ties a contact and an organisation to a parent entity, which is identified by an id
 * plus a numeric type. Up builds the table with an identity key, two foreign keys and four
 * indexes. Down removes them in reverse.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedEntityNonFollowers : DbMigration
    {
        public override void Up()
        {
            // The two parent-entity indexes get explicit names, so Down must drop them by those
            // exact strings. The ContactId and OrganisationId indexes take default names from
            // their column.
            CreateTable(
                "dbo.EntityNonFollowers",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ContactId = c.Long(nullable: false),
                        OrganisationId = c.Long(nullable: false),
                        ParentEntityId = c.Long(nullable: false),
                        ParentEntityType = c.Long(nullable: false),
                        CreatedBy = c.String(),
                        Created = c.DateTime(nullable: false),
                        UpdatedBy = c.String(),
                        Updated = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Contacts", t => t.ContactId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .Index(t => t.ContactId)
                .Index(t => t.ParentEntityType, name: "IX_EntityFollowersStopList_ParentEntityType")
                .Index(t => t.ParentEntityId, name: "IX_EntityFollowersStopList_ParentEntityId")
                .Index(t => t.OrganisationId);
            
        }
        
        public override void Down()
        {
            // Down reverses Up, dropping the foreign keys first, then the indexes, then the table.
            DropForeignKey("dbo.EntityNonFollowers", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.EntityNonFollowers", "ContactId", "dbo.Contacts");
            // The column-array overload works out the default index name from the column, matching
            // the unnamed Index calls in Up.
            DropIndex("dbo.EntityNonFollowers", new[] { "OrganisationId" });
            DropIndex("dbo.EntityNonFollowers", "IX_EntityFollowersStopList_ParentEntityId");
            DropIndex("dbo.EntityNonFollowers", "IX_EntityFollowersStopList_ParentEntityType");
            DropIndex("dbo.EntityNonFollowers", new[] { "ContactId" });
            DropTable("dbo.EntityNonFollowers");
        }
    }
}
