/*
 * Adds an indexed Username column to dbo.EntityNonFollowers and caps CreatedBy and UpdatedBy at
 * 256 characters; Down undoes each step in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedUsernameToEntityNonFollower : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.EntityNonFollowers", "Username", c => c.String(maxLength: 256));
            // Shortening to 256 fails if a stored value is longer.
            AlterColumn("dbo.EntityNonFollowers", "CreatedBy", c => c.String(maxLength: 256));
            AlterColumn("dbo.EntityNonFollowers", "UpdatedBy", c => c.String(maxLength: 256));
            // The 256 limit keeps Username indexable, since SQL Server cannot use nvarchar(max) as
            // an index key.
            CreateIndex("dbo.EntityNonFollowers", "Username", name: "IX_EntityFollowersStopList_Username");
        }
        
        public override void Down()
        {
            // The index goes first because the column it covers cannot be dropped while indexed.
            DropIndex("dbo.EntityNonFollowers", "IX_EntityFollowersStopList_Username");
            AlterColumn("dbo.EntityNonFollowers", "UpdatedBy", c => c.String());
            AlterColumn("dbo.EntityNonFollowers", "CreatedBy", c => c.String());
            DropColumn("dbo.EntityNonFollowers", "Username");
        }
    }
}
