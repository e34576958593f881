/*
 * Deletes bills whose ContactId matches no contact, along with their items, then indexes
 * Bills.ContactId and links it to Contacts with a foreign key.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class bills_contact_link : DbMigration
    {
        public override void Up()
        {
            // Items go first, while the orphaned bills their subquery looks up still exist.
            this.Sql("DELETE FROM BillItems WHERE BillItems.BillId IN (SELECT Id FROM Bills WHERE Bills.ContactId NOT IN (SELECT Id FROM Contacts))");
            this.Sql("DELETE FROM Bills WHERE Bills.ContactId NOT IN (SELECT Id FROM Contacts)");
            CreateIndex("dbo.Bills", "ContactId");
            // Adding the key only works because the orphans were deleted above.
            AddForeignKey("dbo.Bills", "ContactId", "dbo.Contacts", "Id");
        }

        public override void Down()
        {
            // Deleted rows are not restored.
            DropForeignKey("dbo.Bills", "ContactId", "dbo.Contacts");
            DropIndex("dbo.Bills", new[] { "ContactId" });
        }
    }
}
