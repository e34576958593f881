namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class UpdateVAT : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.InvoiceCharge", "UnitCost", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.InvoiceCharge", "VAT", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            DropColumn("dbo.InvoiceCharge", "TotalVAT");
            DropColumn("dbo.InvoiceCharge", "TotalBase");
        }
        
        public override void Down()
        {
            AddColumn("dbo.InvoiceCharge", "TotalBase", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.InvoiceCharge", "TotalVAT", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.InvoiceCharge", "VAT", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AlterColumn("dbo.InvoiceCharge", "UnitCost", c => c.Decimal(nullable: false, precision: 18, scale: 2));
        }
    }
}
