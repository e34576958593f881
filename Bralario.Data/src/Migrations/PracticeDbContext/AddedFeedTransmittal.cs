/*
 * Reshapes the transmittal schema. Up detaches the staff, contact and drawing link tables from
 * dbo.Transmittals, creates dbo.FeedTransmittals to tie a feed item, organisation, project and
 * transmittal together, adds DisplayNumber and a project foreign key to Transmittals, and drops
 * seven older columns. Down undoes these steps in roughly reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedFeedTransmittal : DbMigration
    {
        public override void Up()
        {
            // The three link-table foreign keys are dropped before the indexes on the same
            // TransmittalId columns. Up does not re-add either.
            DropForeignKey("dbo.TransmittalContacts", "TransmittalId", "dbo.Transmittals");
            DropForeignKey("dbo.TransmittalDrawings", "TransmittalId", "dbo.Transmittals");
            DropForeignKey("dbo.TransmittalStaffs", "TransmittalId", "dbo.Transmittals");
            DropIndex("dbo.TransmittalDrawings", new[] { "TransmittalId" });
            DropIndex("dbo.TransmittalContacts", new[] { "TransmittalId" });
            DropIndex("dbo.TransmittalStaffs", new[] { "TransmittalId" });
            // Number and Title are the only optional columns. Id is an identity column, so the
            // database assigns it. Each of the four reference columns gets both a foreign key and
            // an index.
            CreateTable(
                "dbo.FeedTransmittals",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        FeedItemId = c.Long(nullable: false),
                        OrganisationId = c.Long(nullable: false),
                        ProjectId = c.Long(nullable: false),
                        TransmittalId = c.Long(nullable: false),
                        Number = c.String(),
                        Created = c.DateTime(nullable: false),
                        Title = c.String(),
                        TransmittalDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.FeedItems", t => t.FeedItemId)
                .ForeignKey("dbo.Organisations", t => t.OrganisationId)
                .ForeignKey("dbo.Projects", t => t.ProjectId)
                .ForeignKey("dbo.Transmittals", t => t.TransmittalId)
                .Index(t => t.OrganisationId)
                .Index(t => t.ProjectId)
                .Index(t => t.TransmittalId)
                .Index(t => t.FeedItemId);
            
            // Existing rows get null for DisplayNumber. Adding the ProjectId constraint fails if
            // any current ProjectId has no matching row in dbo.Projects.
            AddColumn("dbo.Transmittals", "DisplayNumber", c => c.String());
            CreateIndex("dbo.Transmittals", "ProjectId");
            AddForeignKey("dbo.Transmittals", "ProjectId", "dbo.Projects", "Id");
            // Dropping these columns discards their stored values. Down recreates the columns, but
            // not that data.
            DropColumn("dbo.Transmittals", "SystemNumber");
            DropColumn("dbo.Transmittals", "WordTemplateId");
            DropColumn("dbo.Transmittals", "Copies");
            DropColumn("dbo.Transmittals", "ApprovedByUsername");
            DropColumn("dbo.Transmittals", "ApprovedDate");
            DropColumn("dbo.Transmittals", "Package");
            DropColumn("dbo.Transmittals", "LastModifiedDate");
        }
        
        /// <summary>
        /// Reverses Up by restoring the removed columns first, then tearing down the new table, and
        /// finally rebuilding the link-table indexes and keys.
        /// </summary>
        public override void Down()
        {
            AddColumn("dbo.Transmittals", "LastModifiedDate", c => c.DateTime());
            AddColumn("dbo.Transmittals", "Package", c => c.String(maxLength: 200));
            AddColumn("dbo.Transmittals", "ApprovedDate", c => c.DateTime());
            AddColumn("dbo.Transmittals", "ApprovedByUsername", c => c.String(maxLength: 15));
            // Copies, WordTemplateId and SystemNumber come back as required longs, unlike the
            // nullable dates and strings above.
            AddColumn("dbo.Transmittals", "Copies", c => c.Long(nullable: false));
            AddColumn("dbo.Transmittals", "WordTemplateId", c => c.Long(nullable: false));
            AddColumn("dbo.Transmittals", "SystemNumber", c => c.Long(nullable: false));
            // The constraints and indexes of FeedTransmittals are removed before DropTable runs
            // below, along with the ProjectId key and index on Transmittals.
            DropForeignKey("dbo.FeedTransmittals", "TransmittalId", "dbo.Transmittals");
            DropForeignKey("dbo.Transmittals", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedTransmittals", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedTransmittals", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedTransmittals", "FeedItemId", "dbo.FeedItems");
            DropIndex("dbo.Transmittals", new[] { "ProjectId" });
            DropIndex("dbo.FeedTransmittals", new[] { "FeedItemId" });
            DropIndex("dbo.FeedTransmittals", new[] { "TransmittalId" });
            DropIndex("dbo.FeedTransmittals", new[] { "ProjectId" });
            DropIndex("dbo.FeedTransmittals", new[] { "OrganisationId" });
            DropColumn("dbo.Transmittals", "DisplayNumber");
            DropTable("dbo.FeedTransmittals");
            // Each index is recreated before the foreign key on the same column, mirroring Up,
            // where the keys were dropped first.
            CreateIndex("dbo.TransmittalStaffs", "TransmittalId");
            CreateIndex("dbo.TransmittalContacts", "TransmittalId");
            CreateIndex("dbo.TransmittalDrawings", "TransmittalId");
            AddForeignKey("dbo.TransmittalStaffs", "TransmittalId", "dbo.Transmittals", "Id");
            AddForeignKey("dbo.TransmittalDrawings", "TransmittalId", "dbo.Transmittals", "Id");
            AddForeignKey("dbo.TransmittalContacts", "TransmittalId", "dbo.Transmittals", "Id");
        }
    }
}
