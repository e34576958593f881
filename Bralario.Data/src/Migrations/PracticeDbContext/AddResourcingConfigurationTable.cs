namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddResourcingConfigurationTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddResourcingConfigurationTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201806130703370_AddResourcingConfigurationTable"; }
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
            CreateTable(
                "dbo.ResourcingConfigurations",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        OrganisationId = c.Long(nullable: false),
                        ResourcerCreatedAt = c.Int(nullable: false),
                        ProcurementCreatedAt = c.Int(nullable: false),
                        ProcurementUpdatedAt = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DeliveryAcceptanceUpdatedAt = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DeliveryDeclinationUpdatedAt = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DeliverySelectionUpdatedAt = c.Decimal(nullable: false, precision: 18, scale: 4),
                        DeliveryJobCompletionUpdatedAt = c.Int(nullable: false),
                        DeliveryJobCancelationUpdatedAt = c.Int(nullable: false),
                        AgencyJobOpeningEndNotificationBaseTime = c.String(),
                        CreatedAt = c.DateTime(nullable: false),
                        CreatedBy = c.String(),
                        UpdatedAt = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.ResourcingConfigurations");
        }
    }
}
