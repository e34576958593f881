namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class BillsAddPaidFields : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BillsAddPaidFields));
        
        string IMigrationMetadata.Id
        {
            get { return "201706050159190_BillsAddPaidFields"; }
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
            AddColumn("dbo.Bills", "IsLocked", c => c.Boolean(nullable: false));
            AddColumn("dbo.Bills", "IsPaid", c => c.Boolean(nullable: false));
            AddColumn("dbo.Bills", "PaidDate", c => c.DateTime());
            AddColumn("dbo.Bills", "PaidBy", c => c.String(maxLength: 100));
            AddColumn("dbo.Bills", "PaidNotes", c => c.String(maxLength: 500));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Bills", "PaidNotes");
            DropColumn("dbo.Bills", "PaidBy");
            DropColumn("dbo.Bills", "PaidDate");
            DropColumn("dbo.Bills", "IsPaid");
            DropColumn("dbo.Bills", "IsLocked");
        }
    }
}
