/*
 * Adds a non-nullable UnearnedIncomeValue decimal column to Transactions, holding up to 18 digits
 * with four after the point, and Down drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class TransactionAddUnearnedIncome : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "UnearnedIncomeValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "UnearnedIncomeValue");
        }
    }
}
