namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class OrderIdvsNumber : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.InvoiceCharge", "OrderNo", c => c.String(maxLength: 100));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.InvoiceCharge", "OrderNo", c => c.String(nullable: false, maxLength: 100));
        }
    }
}
