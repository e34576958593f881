namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class RefactorPrice : DbMigration
    {
        public override void Up()
        {
            DropColumn("dbo.InvoiceItem", "IsVATExempt");
            DropColumn("dbo.InvoiceItem", "VAT");
            DropColumn("dbo.InvoiceCharge", "TotalCoverage");
            DropColumn("dbo.InvoiceCharge", "TotalPatient");
        }
        
        public override void Down()
        {
            AddColumn("dbo.InvoiceCharge", "TotalPatient", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.InvoiceCharge", "TotalCoverage", c => c.Decimal(precision: 18, scale: 2));
            AddColumn("dbo.InvoiceItem", "VAT", c => c.Decimal(nullable: false, precision: 18, scale: 2));
            AddColumn("dbo.InvoiceItem", "IsVATExempt", c => c.Boolean(nullable: false));
        }
    }
}
