namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddPotentialValueToTransactions : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddPotentialValueToTransactions));
        
        string IMigrationMetadata.Id
        {
            get { return "201706020420490_AddPotentialValueToTransactions"; }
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
            AddColumn("dbo.Transactions", "PotentialValue", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.Transactions", "PotentialValueTotal", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "PotentialValueTotal");
            DropColumn("dbo.Transactions", "PotentialValue");
        }
    }
}
