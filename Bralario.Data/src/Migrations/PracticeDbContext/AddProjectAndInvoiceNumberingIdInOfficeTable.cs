/*
 * Gives each office a required project numbering and invoice numbering, each keyed to
 * dbo.Numberings. Existing rows are filled from their organisation's numberings before the indexes
 * and keys are added, and Down removes both columns.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddProjectAndInvoiceNumberingIdInOfficeTable : DbMigration
    {
        public override void Up()
        {
            // Existing offices take their organisation's default project and invoice numberings
            // (else its first), as a new default office does, so that the keys below hold.
            AddColumn("dbo.Offices", "ProjectNumberingId", c => c.Long(nullable: false));
            AddColumn("dbo.Offices", "InvoiceNumberingId", c => c.Long(nullable: false));
            // For each office, the subquery ranks its organisation's Project numberings with
            // default ones first and then by lowest Id. For example, with Ids 4 and 7 and neither
            // marked default, it picks 4; if 7 is the default, it picks 7. Offices with no match
            // are left unchanged by this update.
            Sql("UPDATE Offices SET ProjectNumberingId = n.Id FROM Numberings n WHERE n.Id = (SELECT TOP 1 Id FROM Numberings WHERE OrganisationId = Offices.OrganisationId AND NumberingType = 'Project' ORDER BY IsDefault DESC, Id)");
            Sql("UPDATE Offices SET InvoiceNumberingId = n.Id FROM Numberings n WHERE n.Id = (SELECT TOP 1 Id FROM Numberings WHERE OrganisationId = Offices.OrganisationId AND NumberingType = 'Invoice' ORDER BY IsDefault DESC, Id)");
            CreateIndex("dbo.Offices", "ProjectNumberingId");
            CreateIndex("dbo.Offices", "InvoiceNumberingId");
            AddForeignKey("dbo.Offices", "InvoiceNumberingId", "dbo.Numberings", "Id");
            AddForeignKey("dbo.Offices", "ProjectNumberingId", "dbo.Numberings", "Id");
        }
        
        public override void Down()
        {
            // Foreign keys are dropped before the indexes and columns, because a column still
            // covered by a key or an index cannot be dropped.
            DropForeignKey("dbo.Offices", "ProjectNumberingId", "dbo.Numberings");
            DropForeignKey("dbo.Offices", "InvoiceNumberingId", "dbo.Numberings");
            DropIndex("dbo.Offices", new[] { "InvoiceNumberingId" });
            DropIndex("dbo.Offices", new[] { "ProjectNumberingId" });
            DropColumn("dbo.Offices", "InvoiceNumberingId");
            DropColumn("dbo.Offices", "ProjectNumberingId");
        }
    }
}
