/*
 * Adds a required ExportedToXero flag to subscription payments and marks every existing payment as
 * exported.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class ExportedToXeroFlag : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SubscriptionPayments", "ExportedToXero", c => c.Boolean(nullable: false));
            // This must run after AddColumn, because the column has to exist before rows already
            // in the table can be set to 1.
            Sql("UPDATE SubscriptionPayments SET ExportedToXero = 1");
        }
        
        public override void Down()
        {
            DropColumn("dbo.SubscriptionPayments", "ExportedToXero");
        }
    }
}
