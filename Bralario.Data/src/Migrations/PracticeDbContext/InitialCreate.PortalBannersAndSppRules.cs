namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "dbo.PortalBanners",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        MediaId = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        Title = c.String(maxLength: 100),
                        StartDate = c.DateTime(nullable: false),
                        BannerRedirectUrl = c.String(maxLength: 100),
                        EndDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.FileMetas",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Uploaded = c.DateTime(nullable: false),
                        Name = c.String(maxLength: 200),
                        IsPrivate = c.Boolean(nullable: false),
                        Size = c.Long(nullable: false),
                        PracticeId = c.Long(),
                        UploadedBy = c.Long(),
                        SourceId = c.Long(),
                        ParentId = c.Long(),
                        IsDeleted = c.Boolean(nullable: false),
                        RelativeLocation = c.String(maxLength: 100),
                        Created = c.DateTime(nullable: false),
                        EtagUri = c.String(maxLength: 100),
                        LastModifiedTime = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.OperationTrail",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        Operation = c.String(maxLength: 100),
                        IsDeleted = c.Boolean(nullable: false),
                        ActionBy = c.String(maxLength: 100),
                        Created = c.DateTime(nullable: false),
                        LastModifiedBy = c.String(maxLength: 100),
                        LastModified = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.SppRuleExpression",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        ProductId = c.Long(nullable: false),
                        RuleType = c.Int(nullable: false),
                        MinValue = c.Int(nullable: false),
                        MaxValue = c.Int(nullable: false),
                        Cost = c.Decimal(nullable: false, precision: 18, scale: 4),
                        FixedMarkupPrice = c.Decimal(nullable: false, precision: 18, scale: 4),
                        GBV = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MarkupPer = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MarkupAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        MRP = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CompanyNotifiedPrice = c.Decimal(nullable: false, precision: 18, scale: 2),
                        BuyingPrice = c.Decimal(nullable: false, precision: 18, scale: 2),
                        De = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VATPer = c.Decimal(nullable: false, precision: 18, scale: 4),
                        VATAmount = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CompanyMRP = c.Decimal(nullable: false, precision: 18, scale: 4),
                        CreatedBy = c.String(maxLength: 100),
                        Created = c.DateTime(nullable: false),
                        LastModifiedBy = c.String(maxLength: 100),
                        LastUpdatedDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
            CreateTable(
                "dbo.SppRuleTest",
                c => new
                    {
                        ID = c.Long(nullable: false, identity: true),
                        Version = c.Long(nullable: false),
                        PracticeId = c.Long(nullable: false),
                        RuleId = c.Long(nullable: false),
                        IsActive = c.Boolean(nullable: false),
                        Name = c.String(maxLength: 100),
                        Created = c.DateTime(nullable: false),
                        LastModifiedBy = c.String(maxLength: 100),
                        LastModified = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.SppRuleTest");
            DropTable("dbo.SppRuleExpression");
            DropTable("dbo.OperationTrail");
            DropTable("dbo.FileMetas");
            DropTable("dbo.PortalBanners");
        }
    }
}
