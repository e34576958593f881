/*
 * Adds a non-null boolean IsUserInitialised column to dbo.Invoices, so existing and new rows read
 * false; Down drops it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddColumn_InvoicesIsUserInitialised : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Invoices", "IsUserInitialised", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Invoices", "IsUserInitialised");
        }
    }
}
