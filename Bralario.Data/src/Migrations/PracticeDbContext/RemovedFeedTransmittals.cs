/*
 * Up drops the FeedTransmittals table and Down rebuilds it with the same columns, indexes and four
 * foreign keys, but without its former rows. Up removes the foreign keys, then the indexes, then
 * the table; Down works in the reverse order so each index and key has its table and column to
 * attach to.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class RemovedFeedTransmittals : DbMigration
    {
        public override void Up()
        {
            // Each foreign key must go before the table can be dropped; the FeedItems,
            // Organisations, Projects and Transmittals tables stay intact.
            DropForeignKey("dbo.FeedTransmittals", "FeedItemId", "dbo.FeedItems");
            DropForeignKey("dbo.FeedTransmittals", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.FeedTransmittals", "ProjectId", "dbo.Projects");
            DropForeignKey("dbo.FeedTransmittals", "TransmittalId", "dbo.Transmittals");
            // Each index is named after its column, so these are the same indexes that Down
            // creates.
            DropIndex("dbo.FeedTransmittals", new[] { "OrganisationId" });
            DropIndex("dbo.FeedTransmittals", new[] { "ProjectId" });
            DropIndex("dbo.FeedTransmittals", new[] { "TransmittalId" });
            DropIndex("dbo.FeedTransmittals", new[] { "FeedItemId" });
            DropTable("dbo.FeedTransmittals");
        }
        
        public override void Down()
        {
            // Recreates an empty table with a long identity key; Number and LastUpdateBy are
            // nullable strings, and both dates are required.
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
                        CreatedAt = c.DateTime(nullable: false),
                        LastUpdateBy = c.String(),
                        LastUpdateAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateIndex("dbo.FeedTransmittals", "FeedItemId");
            CreateIndex("dbo.FeedTransmittals", "TransmittalId");
            CreateIndex("dbo.FeedTransmittals", "ProjectId");
            CreateIndex("dbo.FeedTransmittals", "OrganisationId");
            // Added after the indexes; each row must then reference existing parent rows, which an
            // empty table meets.
            AddForeignKey("dbo.FeedTransmittals", "TransmittalId", "dbo.Transmittals", "Id");
            AddForeignKey("dbo.FeedTransmittals", "ProjectId", "dbo.Projects", "Id");
            AddForeignKey("dbo.FeedTransmittals", "OrganisationId", "dbo.Organisations", "Id");
            AddForeignKey("dbo.FeedTransmittals", "FeedItemId", "dbo.FeedItems", "Id");
        }
    }
}
