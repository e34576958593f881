namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdatedFeedTransmittal : DbMigration
    {
        public override void Up()
        {
            // The new columns start without data from OrganisationsId. Existing rows must still
            // satisfy both foreign keys added below.
            AddColumn("dbo.Transmittals", "OrganisationId", c => c.Long(nullable: false));
            AddColumn("dbo.Transmittals", "ContactId", c => c.Long(nullable: false));
            CreateIndex("dbo.Transmittals", "OrganisationId");
            CreateIndex("dbo.Transmittals", "ContactId");
            AddForeignKey("dbo.Transmittals", "ContactId", "dbo.Contacts", "Id");
            AddForeignKey("dbo.Transmittals", "OrganisationId", "dbo.Organisations", "Id");
            // OrganisationsId is dropped only after its replacement exists. Its values are never
            // copied across.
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
