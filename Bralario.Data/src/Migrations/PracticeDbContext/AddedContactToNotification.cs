/*
 * Adds a required ContactId column to dbo.Notifications, indexes it and links it to
 * dbo.Contacts.Id; Down undoes these steps in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddedContactToNotification : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Notifications", "ContactId", c => c.Long(nullable: false));
            CreateIndex("dbo.Notifications", "ContactId");
            AddForeignKey("dbo.Notifications", "ContactId", "dbo.Contacts", "Id");
        }
        
        public override void Down()
        {
            // The foreign key goes first because it depends on the index and the column.
            DropForeignKey("dbo.Notifications", "ContactId", "dbo.Contacts");
            DropIndex("dbo.Notifications", new[] { "ContactId" });
            DropColumn("dbo.Notifications", "ContactId");
        }
    }
}
