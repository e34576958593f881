namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class addnewentitiestopracticemodel : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.InvoiceCharge",
                c => new
                    {
                        InvoiceChargeId = c.Long(nullable: false, identity: true),
                        IdPaymentSeries = c.Long(),
                        IdDoctor = c.Long(),
                        SSN = c.String(maxLength: 50),
                        PatientName = c.String(maxLength: 30),
                        IsCovered = c.Boolean(nullable: false),
                        Text = c.String(maxLength: 100),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalCoverage = c.Decimal(precision: 18, scale: 2),
                        TotalPatient = c.Decimal(precision: 18, scale: 2),
                        Total = c.Decimal(nullable: false, precision: 18, scale: 2),
                        InsertedOn = c.DateTime(nullable: false),
                        InsertedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                    })
                .PrimaryKey(t => t.InvoiceChargeId);
        }
        
        public override void Down()
        {
            DropTable("dbo.InvoiceCharge");
        }
    }
}
