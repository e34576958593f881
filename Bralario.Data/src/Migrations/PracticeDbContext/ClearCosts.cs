namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class ClearCosts : DbMigration
    {
        public override void Up()
        {
            DropTable("dbo.LabActivity");
        }
        
        public override void Down()
        {
            CreateTable(
                "dbo.LabActivity",
                c => new
                    {
                        LabActivityId = c.Long(nullable: false, identity: true),
                        IdActivity = c.Long(nullable: false),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Total = c.Decimal(nullable: false, precision: 18, scale: 2),
                        InsertedOn = c.DateTime(nullable: false),
                        InsertedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.LabActivityId);
            
        }
    }
}
