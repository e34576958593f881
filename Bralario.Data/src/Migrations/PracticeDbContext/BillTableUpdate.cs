namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class BillTableUpdate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Transactions", "BillItemId", c => c.Long());
            AddColumn("dbo.BillItems", "CreatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.BillItems", "CreatedDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.BillItems", "UpdatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.BillItems", "UpdatedDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.Bills", "BillNumber", c => c.String(maxLength: 50));
            AddColumn("dbo.Bills", "DueDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.Bills", "ExportToConnect", c => c.Boolean(nullable: false));
            AlterColumn("dbo.BillItems", "Units", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.BillItems", "UnitAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.BillItems", "TaxAmount", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.BillItems", "AmountIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.BillItems", "AmountExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.Bills", "SubTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.Bills", "Tax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AlterColumn("dbo.Bills", "TotalIncTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            CreateIndex("dbo.Transactions", "BillItemId");
            CreateIndex("dbo.BillItems", "TaxRuleId");
            AddForeignKey("dbo.BillItems", "TaxRuleId", "dbo.TaxRules", "Id");
            AddForeignKey("dbo.Transactions", "BillItemId", "dbo.BillItems", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Transactions", "BillItemId", "dbo.BillItems");
            DropForeignKey("dbo.BillItems", "TaxRuleId", "dbo.TaxRules");
            DropIndex("dbo.BillItems", new[] { "TaxRuleId" });
            DropIndex("dbo.Transactions", new[] { "BillItemId" });
            AlterColumn("dbo.Bills", "TotalIncTax", c => c.Double(nullable: false));
            AlterColumn("dbo.Bills", "Tax", c => c.Double(nullable: false));
            AlterColumn("dbo.Bills", "SubTotal", c => c.Double(nullable: false));
            AlterColumn("dbo.BillItems", "AmountExTax", c => c.Double(nullable: false));
            AlterColumn("dbo.BillItems", "AmountIncTax", c => c.Double(nullable: false));
            AlterColumn("dbo.BillItems", "TaxAmount", c => c.Double(nullable: false));
            AlterColumn("dbo.BillItems", "UnitAmount", c => c.Double(nullable: false));
            AlterColumn("dbo.BillItems", "Units", c => c.Long(nullable: false));
            DropColumn("dbo.Bills", "ExportToConnect");
            DropColumn("dbo.Bills", "DueDate");
            DropColumn("dbo.Bills", "BillNumber");
            DropColumn("dbo.BillItems", "UpdatedDate");
            DropColumn("dbo.BillItems", "UpdatedBy");
            DropColumn("dbo.BillItems", "CreatedDate");
            DropColumn("dbo.BillItems", "CreatedBy");
            DropColumn("dbo.Transactions", "BillItemId");
        }
        
        string IMigrationMetadata.Id
        {
            get { return "201706010058486_BillTableUpdate"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        private readonly System.Resources.ResourceManager Resources =
            new System.Resources.ResourceManager(typeof(BillTableUpdate));
    }
}
