using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    [GeneratedCodeAttribute("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddTransactionRevenueExTaxToProjectAndStage : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "TransactionRevenueMarkupExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Stages", "TransactionRevenueMarkupExTax", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Stages", "TransactionRevenueMarkupExTax");
            DropColumn("dbo.Projects", "TransactionRevenueMarkupExTax");
        }
        
        string IMigrationMetadata.Id
        {
            get { return "202001130636492_AddTransactionRevenueExTaxToProjectAndStage"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        private readonly global::System.Resources.ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(AddTransactionRevenueExTaxToProjectAndStage));
    }
}
