namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class addNetInvoiceTotalColumnsToTransactions : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(addNetInvoiceTotalColumnsToTransactions));
        
        string IMigrationMetadata.Id
        {
            get { return "201803130335000_addNetInvoiceTotalColumnsToTransactions"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AddColumn("dbo.Transactions", "NetInvoiceExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "NetInvoiceTotalExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "NetInvoiceTotalExTax");
            DropColumn("dbo.Transactions", "NetInvoiceExTax");
        }
    }
}
