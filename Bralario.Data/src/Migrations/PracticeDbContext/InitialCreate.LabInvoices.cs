namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Attachment",
                c => new
                    {
                        AttachedFileId = c.Long(nullable: false, identity: true),
                        Id = c.Long(nullable: false),
                        Ctx = c.Long(nullable: false),
                        IdType = c.Long(nullable: false),
                        InsertedBy = c.String(maxLength: 100),
                        InsertedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.AttachedFileId);
            
            CreateTable(
                "dbo.Invoice",
                c => new
                    {
                        InvoiceId = c.Long(nullable: false, identity: true),
                        IdPractice = c.Long(nullable: false),
                        IdCustomer = c.Long(nullable: false),
                        IdSeries = c.Long(nullable: false),
                        Number = c.Int(nullable: false),
                        IdPaymentTerm = c.Long(nullable: false),
                        IdDoctor = c.Long(),
                        IdPatient = c.Long(),
                        IdInsurer = c.Long(),
                        InvoiceNo = c.String(maxLength: 100),
                        Notes = c.String(),
                        CurrencyCode = c.String(maxLength: 10),
                        Total = c.Decimal(nullable: false, precision: 18, scale: 2),
                        InvoiceDate = c.DateTime(),
                        OrderDate = c.DateTime(),
                        DueDate = c.DateTime(),
                        IsActive = c.Boolean(nullable: false),
                        IsPosted = c.Boolean(nullable: false),
                        IsBilled = c.Boolean(nullable: false),
                        IsPrinted = c.Boolean(nullable: false),
                        DownpaymentAmount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        OrderNo = c.String(maxLength: 100),
                        InsertedBy = c.String(maxLength: 100),
                        InsertedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                        IdCreditedInvoice = c.Long(),
                        IdReversal = c.Long(),
                    })
                .PrimaryKey(t => t.InvoiceId);
            
            CreateTable(
                "dbo.InvoiceItem",
                c => new
                    {
                        InvoiceItemId = c.Long(nullable: false, identity: true),
                        Position = c.Long(nullable: false),
                        Code = c.String(nullable: false, maxLength: 50),
                        Name = c.String(maxLength: 30),
                        IsVATExempt = c.Boolean(nullable: false),
                        InsertedBy = c.String(maxLength: 100),
                        InsertedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.InvoiceItemId);
            
            CreateTable(
                "dbo.InvoiceMemo",
                c => new
                    {
                        InvoiceMemoId = c.Long(nullable: false, identity: true),
                        IdInvoice = c.Long(nullable: false),
                        IdCharge = c.Long(nullable: false),
                        IdArticle = c.Long(nullable: false),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Position = c.Long(nullable: false),
                        Text = c.String(maxLength: 200),
                        InsertedBy = c.String(maxLength: 100),
                        InsertedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.InvoiceMemoId);
            
            CreateTable(
                "dbo.LabActivity",
                c => new
                    {
                        LabActivityId = c.Long(nullable: false, identity: true),
                        IdActivity = c.Long(nullable: false),
                        IdLab = c.Long(nullable: false),
                        IdOrder = c.Long(nullable: false),
                        IdDoctor = c.Long(),
                        Description = c.String(maxLength: 500),
                        Amount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Quantity = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Discount = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Total = c.Decimal(nullable: false, precision: 18, scale: 2),
                        InsertedBy = c.String(maxLength: 100),
                        InsertedOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.LabActivityId);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.LabActivity");
            DropTable("dbo.InvoiceMemo");
            DropTable("dbo.InvoiceItem");
            DropTable("dbo.Invoice");
            DropTable("dbo.Attachment");
        }
    }
}
