namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    [System.CodeDom.Compiler.GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public partial class InitialCreate : DbMigration
    {
        public override void Up()
        {
            CreateTable(
                "dbo.Cart",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        PrescriberId = c.Long(nullable: false),
                        OrderId = c.Long(nullable: false),
                        SalePrice = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TaxAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommercialisationFeeAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Quantity = c.Int(nullable: false),
                        TaxCodeId = c.Int(nullable: false),
                        CreationDate = c.Long(nullable: false),
                        StatusId = c.Long(nullable: false),
                        VATAmount = c.Long(nullable: false),
                        DiscountAmount = c.Long(nullable: false),
                        ProductId = c.Long(nullable: false),
                        CategoryId = c.Long(nullable: false),
                        SupplierId = c.Long(nullable: false),
                        HasError = c.Boolean(nullable: false),
                        ErrorMessages = c.String(maxLength: 100),
                        ErrorDate = c.DateTime(nullable: false),
                        ReferenceNumber = c.String(maxLength: 100),
                        ApplyTaxCollection = c.DateTime(nullable: false),
                        TotalProductPrice = c.Long(),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.DictionaryTable",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TenantId = c.Long(nullable: false),
                        TableName = c.String(nullable: false, maxLength: 50),
                        MinValue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MaxValue = c.Decimal(nullable: false, precision: 18, scale: 4),
                        IsPublic = c.Boolean(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedByOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.Order",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        ClientId = c.Long(nullable: false),
                        ReferenceFormId = c.Long(nullable: false),
                        ReferencePrescriberId = c.Long(nullable: false),
                        ReferenceNumber = c.String(maxLength: 100),
                        Status = c.String(maxLength: 100),
                        Communication = c.String(maxLength: 1000),
                        FiscalMonth = c.Long(nullable: false),
                        FiscalSemester = c.Long(nullable: false),
                        FiscalYear = c.Long(nullable: false),
                        PostingDate = c.Long(nullable: false),
                        VAT = c.Decimal(nullable: false, precision: 18, scale: 4),
                        AmountPayable = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TaxAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CommercialisationFeeAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DiscountAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PaidAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        BalanceAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        IsOpened = c.Boolean(nullable: false),
                        PayerTransactionFee = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TransactionFee = c.Decimal(nullable: false, precision: 18, scale: 4),
                        PayerTransactionFeeVAT = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TransactionFeeVAT = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalCommercialisationFees = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalCommercialisationFeesVAT = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalProductsAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        OriginalAmountPayable = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalDiscountAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalTaxAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        TotalVAT = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CreditNoteAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        Coni = c.Int(nullable: false),
                        RefundedAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ReminderFee = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DunningFee = c.Decimal(nullable: false, precision: 18, scale: 4),
                        ItemsCount = c.Long(nullable: false),
                        OriginalOrderId = c.Long(),
                        CreditNoteOrderId = c.Long(),
                        CreatedBy = c.String(maxLength: 100),
                        CreatedByOn = c.DateTime(nullable: false),
                        UpdatedBy = c.String(maxLength: 100),
                        UpdatedOn = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.Order");
            DropTable("dbo.DictionaryTable");
            DropTable("dbo.Cart");
        }
    }
}
