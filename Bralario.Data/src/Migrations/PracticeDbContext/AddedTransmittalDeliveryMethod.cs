namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed class AddedTransmittalDeliveryMethod : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedTransmittalDeliveryMethod));
        
        string IMigrationMetadata.Id
        {
            get { return "201803280123293_AddedTransmittalDeliveryMethod"; }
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
                "dbo.TransmittalDeliveryMethods",
                c => new
                    {
                        Id = c.Long(nullable: false, identity: true),
                        TransmittalId = c.Long(nullable: false),
                        DeliveryMethodId = c.Long(nullable: false),
                        Notes = c.String(maxLength: 20),
                        EmailAddresses = c.String(maxLength: 100),
                        ToCompleteBy = c.DateTime(nullable: false),
                        ReadReceipt = c.String(maxLength: 100),
                        SentDate = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.Id)
                .ForeignKey("dbo.Transmittals", t => t.TransmittalId)
                .Index(t => t.TransmittalId);
            
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.TransmittalDeliveryMethods", "TransmittalId", "dbo.Transmittals");
            DropIndex("dbo.TransmittalDeliveryMethods", new[] { "TransmittalId" });
            DropTable("dbo.TransmittalDeliveryMethods");
        }
    }
}
