/*
 * Adds a nullable StaffOfficeId column to Transactions, a second office reference beside OfficeId,
 * indexed and foreign-keyed to Offices.Id; Down reverses the three steps.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddStaffOfficeIdInTransaction : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "StaffOfficeId", c => c.Long());
            CreateIndex("dbo.Transactions", "StaffOfficeId");
            AddForeignKey("dbo.Transactions", "StaffOfficeId", "dbo.Offices", "Id");
        }
        
        public override void Down()
        {
            // Dropping the key first frees the index and column for removal.
            DropForeignKey("dbo.Transactions", "StaffOfficeId", "dbo.Offices");
            DropIndex("dbo.Transactions", new[] { "StaffOfficeId" });
            DropColumn("dbo.Transactions", "StaffOfficeId");
        }
    }
}
