/*
 * Links document download records to feed items and their replies: two optional key columns on
 * DocumentDownloads, each indexed and given a foreign key to its target table's Id. Down undoes
 * these steps in reverse.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddFeedItemAndReplyToDocumentDownloads : DbMigration
    {
        public override void Up()
        {
            // Both columns allow nulls, so existing download rows need no value.
            AddColumn("dbo.DocumentDownloads", "FeedItemId", c => c.Long());
            AddColumn("dbo.DocumentDownloads", "FeedItemReplyId", c => c.Long());
            CreateIndex("dbo.DocumentDownloads", "FeedItemId");
            CreateIndex("dbo.DocumentDownloads", "FeedItemReplyId");
            AddForeignKey("dbo.DocumentDownloads", "FeedItemId", "dbo.FeedItems", "Id");
            AddForeignKey("dbo.DocumentDownloads", "FeedItemReplyId", "dbo.FeedItemReplies", "Id");
        }
        
        public override void Down()
        {
            // Keys and indexes are dropped before the columns they depend on.
            DropForeignKey("dbo.DocumentDownloads", "FeedItemReplyId", "dbo.FeedItemReplies");
            DropForeignKey("dbo.DocumentDownloads", "FeedItemId", "dbo.FeedItems");
            DropIndex("dbo.DocumentDownloads", new[] { "FeedItemReplyId" });
            DropIndex("dbo.DocumentDownloads", new[] { "FeedItemId" });
            DropColumn("dbo.DocumentDownloads", "FeedItemReplyId");
            DropColumn("dbo.DocumentDownloads", "FeedItemId");
        }
    }
}
