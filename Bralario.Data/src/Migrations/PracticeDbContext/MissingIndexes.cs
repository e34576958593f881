/*
 * Adds single-column indexes on dbo.TaxLines.TaxRuleId, dbo.NoteLinks.NoteId and
 * dbo.StaffCosts.OrganisationId, and Down removes them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MissingIndexes : DbMigration
    {
        public override void Up()
        {
            CreateIndex("dbo.TaxLines", "TaxRuleId");
            CreateIndex("dbo.NoteLinks", "NoteId");
            CreateIndex("dbo.StaffCosts", "OrganisationId");
        }
        
        public override void Down()
        {
            // Dropping by column list derives the default name, such as IX_OrganisationId, which
            // is the name CreateIndex gave when called without an explicit one.
            DropIndex("dbo.StaffCosts", new[] { "OrganisationId" });
            DropIndex("dbo.NoteLinks", new[] { "NoteId" });
            DropIndex("dbo.TaxLines", new[] { "TaxRuleId" });
        }
    }
}
