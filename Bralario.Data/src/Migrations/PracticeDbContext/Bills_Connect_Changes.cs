/*
 * Links bills to cost centres and disciplines, and bill items to expense types, through new
 * nullable bigint columns. Each column is indexed and tied by a foreign key to that table's Id,
 * and Down undoes the steps in exact reverse.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class Bills_Connect_Changes : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.BillItems", "ExpenseTypeId", c => c.Long());
            AddColumn("dbo.Bills", "DisciplineId", c => c.Long());
            AddColumn("dbo.Bills", "CostCentreId", c => c.Long());
            CreateIndex("dbo.BillItems", "ExpenseTypeId");
            CreateIndex("dbo.Bills", "DisciplineId");
            CreateIndex("dbo.Bills", "CostCentreId");
            // The keys come after the columns exist; since the columns are nullable, existing rows
            // hold NULL and pass each constraint.
            AddForeignKey("dbo.Bills", "CostCentreId", "dbo.CostCentres", "Id");
            AddForeignKey("dbo.Bills", "DisciplineId", "dbo.Disciplines", "Id");
            AddForeignKey("dbo.BillItems", "ExpenseTypeId", "dbo.ExpenseTypes", "Id");
        }
        
        public override void Down()
        {
            // Keys and indexes go first because a column cannot be dropped while they still use
            // it.
            DropForeignKey("dbo.BillItems", "ExpenseTypeId", "dbo.ExpenseTypes");
            DropForeignKey("dbo.Bills", "DisciplineId", "dbo.Disciplines");
            DropForeignKey("dbo.Bills", "CostCentreId", "dbo.CostCentres");
            DropIndex("dbo.Bills", new[] { "CostCentreId" });
            DropIndex("dbo.Bills", new[] { "DisciplineId" });
            DropIndex("dbo.BillItems", new[] { "ExpenseTypeId" });
            DropColumn("dbo.Bills", "CostCentreId");
            DropColumn("dbo.Bills", "DisciplineId");
            DropColumn("dbo.BillItems", "ExpenseTypeId");
        }
    }
}
