/*
 * Gives Transmittals a required FeedItemId foreign key and makes Number unique within each
 * project; Down undoes both.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdatedTransmittal : DbMigration
    {
        public override void Up()
        {
            // The single-column ProjectId index gives way to the unique ProjectId and Number pair,
            // which still leads with ProjectId.
            DropIndex("dbo.Transmittals", new[] { "ProjectId" });
            AddColumn("dbo.Transmittals", "FeedItemId", c => c.Long(nullable: false));
            // Fails if two existing rows share a Number within one project, such as two rows with
            // ProjectId 5 and Number A1.
            CreateIndex("dbo.Transmittals", new[] { "ProjectId", "Number" }, unique: true);
            CreateIndex("dbo.Transmittals", "FeedItemId");
            AddForeignKey("dbo.Transmittals", "FeedItemId", "dbo.FeedItems", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Transmittals", "FeedItemId", "dbo.FeedItems");
            DropIndex("dbo.Transmittals", new[] { "FeedItemId" });
            DropIndex("dbo.Transmittals", new[] { "ProjectId", "Number" });
            DropColumn("dbo.Transmittals", "FeedItemId");
            CreateIndex("dbo.Transmittals", "ProjectId");
        }
    }
}
