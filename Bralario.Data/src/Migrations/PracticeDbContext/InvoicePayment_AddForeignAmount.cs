/*
 * Adds ForeignAmountIncTax to dbo.InvoicePayments as a decimal(18,4).
 */
using System;
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class InvoicePayment_AddForeignAmount : DbMigration
    {
        public override void Up()
        {
            // No nullable argument or default is given, so existing payment rows get null here.
            AddColumn("dbo.InvoicePayments", "ForeignAmountIncTax", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            // Dropping the column discards every stored foreign amount.
            DropColumn("dbo.InvoicePayments", "ForeignAmountIncTax");
        }
    }
}
