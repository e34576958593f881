namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdatedFeedTransmittal : DbMigration
    {
        public override void Up()
        {
            // OrganisationId takes each row's OrganisationsId. ContactId starts without data, so
            // existing rows must still satisfy its foreign key added below.
            AddColumn("dbo.Transmittals", "OrganisationId", c => c.Long(nullable: false));
            AddColumn("dbo.Transmittals", "ContactId", c => c.Long(nullable: false));
            Sql("UPDATE Transmittals SET OrganisationId = OrganisationsId");
            CreateIndex("dbo.Transmittals", "OrganisationId");
            CreateIndex("dbo.Transmittals", "ContactId");
            AddForeignKey("dbo.Transmittals", "ContactId", "dbo.Contacts", "Id");
            AddForeignKey("dbo.Transmittals", "OrganisationId", "dbo.Organisations", "Id");
            // OrganisationsId is dropped only after its values are copied to OrganisationId.
            DropColumn("dbo.Transmittals", "OrganisationsId");
        }
        
        public override void Down()
        {
            // This restores only the column's shape, without its earlier values.
            AddColumn("dbo.Transmittals", "OrganisationsId", c => c.Long(nullable: false));
            DropForeignKey("dbo.Transmittals", "OrganisationId", "dbo.Organisations");
            DropForeignKey("dbo.Transmittals", "ContactId", "dbo.Contacts");
            DropIndex("dbo.Transmittals", new[] { "ContactId" });
            DropIndex("dbo.Transmittals", new[] { "OrganisationId" });
            // The foreign keys are dropped first because SQL Server will not drop a column that a
            // constraint references.
            DropColumn("dbo.Transmittals", "ContactId");
            DropColumn("dbo.Transmittals", "OrganisationId");
        }
    }
}
