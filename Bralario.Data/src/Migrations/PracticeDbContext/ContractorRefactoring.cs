/*
 * Renames CountryId on S5.Contractor to CountryPlaceId and adds required ManualAcceptance and
 * ManualCancellation flags to the acceptance and cancellation tables. Down reverses the three
 * steps in opposite order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class ContractorRefactoring : DbMigration
    {
        public override void Up()
        {
            // The rename keeps the existing country values under the new name.
            RenameColumn(table: "S5.Contractor", name: "CountryId", newName: "CountryPlaceId");
            AddColumn("S5.ContractorAcceptance", "ManualAcceptance", c => c.Boolean(nullable: false));
            AddColumn("S5.ContractorCancellation", "ManualCancellation", c => c.Boolean(nullable: false));
        }

        public override void Down()
        {
            DropColumn("S5.ContractorCancellation", "ManualCancellation");
            DropColumn("S5.ContractorAcceptance", "ManualAcceptance");
            RenameColumn(table: "S5.Contractor", name: "CountryPlaceId", newName: "CountryId");
        }
    }
}
