namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.2.0-61023")]
    public sealed class AddCreditNumberingInOfficeTable : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddCreditNumberingInOfficeTable));
        
        string IMigrationMetadata.Id
        {
            get { return "201812170413317_AddCreditNumberingInOfficeTable"; }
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
            AddColumn("dbo.Offices", "CreditNumberingId", c => c.Long(nullable: false));
            // Existing offices take their organisation's default credit numbering (else its first),
            // as a new default office does, so that the key below holds.
            Sql("UPDATE Offices SET CreditNumberingId = n.Id FROM Numberings n WHERE n.Id = (SELECT TOP 1 Id FROM Numberings WHERE OrganisationId = Offices.OrganisationId AND NumberingType = 'Credit' ORDER BY IsDefault DESC, Id)");
            CreateIndex("dbo.Offices", "CreditNumberingId");
            AddForeignKey("dbo.Offices", "CreditNumberingId", "dbo.Numberings", "Id");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Offices", "CreditNumberingId", "dbo.Numberings");
            DropIndex("dbo.Offices", new[] { "CreditNumberingId" });
            DropColumn("dbo.Offices", "CreditNumberingId");
        }
    }
}
