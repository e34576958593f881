/*
 * Adds UnearnedIncomeOpeningBalanceStatus to dbo.Organisations as a nullable string of at most 100
 * characters. Down drops it and any stored values with it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class OpeningBalanceStatus : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "UnearnedIncomeOpeningBalanceStatus", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "UnearnedIncomeOpeningBalanceStatus");
        }
    }
}
