/*
 * Indexes Transactions.WriteOffStaffId and makes that column a foreign key to Contacts.Id, and
 * Down removes both.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addWriteOffStaffVirtualProperty : DbMigration
    {
        public override void Up()
        {
            // The index has no name given, so it takes the name Entity Framework generates, and
            // Down finds it by the column array.
            CreateIndex("dbo.Transactions", "WriteOffStaffId");
            AddForeignKey("dbo.Transactions", "WriteOffStaffId", "dbo.Contacts", "Id");
        }
        
        public override void Down()
        {
            // Down runs Up's steps in reverse order: the foreign key is dropped first, then the
            // index.
            DropForeignKey("dbo.Transactions", "WriteOffStaffId", "dbo.Contacts");
            DropIndex("dbo.Transactions", new[] { "WriteOffStaffId" });
        }
    }
}
