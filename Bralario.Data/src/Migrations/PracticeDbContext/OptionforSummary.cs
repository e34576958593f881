namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class OptionforSummary : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InvoiceCharge", "IdOrder", c => c.Long(nullable: false));
            AlterColumn("dbo.InvoiceCharge", "OrderNo", c => c.String(nullable: false, maxLength: 100));
            AlterColumn("dbo.InvoiceCharge", "OrderDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.InvoiceCharge", "OrderDate", c => c.DateTime());
            AlterColumn("dbo.InvoiceCharge", "OrderNo", c => c.String(maxLength: 100));
            DropColumn("dbo.InvoiceCharge", "IdOrder");
        }
    }
}
