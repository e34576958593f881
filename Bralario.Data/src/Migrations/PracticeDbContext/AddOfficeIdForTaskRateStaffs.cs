/*
 * Adds a nullable OfficeId column to TaskRateStaffs, indexes it and ties it by foreign key to
 * Offices.Id; Down reverses each step in opposite order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddOfficeIdForTaskRateStaffs : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.TaskRateStaffs", "OfficeId", c => c.Long());
            CreateIndex("dbo.TaskRateStaffs", "OfficeId");
            AddForeignKey("dbo.TaskRateStaffs", "OfficeId", "dbo.Offices", "Id");
        }
        
        public override void Down()
        {
            // The constraint and index are removed before the column they depend on.
            DropForeignKey("dbo.TaskRateStaffs", "OfficeId", "dbo.Offices");
            DropIndex("dbo.TaskRateStaffs", new[] { "OfficeId" });
            DropColumn("dbo.TaskRateStaffs", "OfficeId");
        }
    }
}
