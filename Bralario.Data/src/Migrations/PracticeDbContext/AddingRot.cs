namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class AddingRot : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.InvoiceCharge", "IsRot", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.InvoiceCharge", "IsRot");
        }
    }
}
