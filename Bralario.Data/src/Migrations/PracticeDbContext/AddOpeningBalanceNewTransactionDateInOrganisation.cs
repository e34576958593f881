/*
 * Adds a nullable EEVTransactionDate date-time column to Organisations, so existing rows get no
 * value, and Down drops the column again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddOpeningBalanceNewTransactionDateInOrganisation : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EEVTransactionDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "EEVTransactionDate");
        }
    }
}
