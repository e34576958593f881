/*
 * Renames ContractorWorksheetId to ContractorWorksheetMoveId in S5.ContractorCancellation, and
 * Down swaps the names back. Stored values stay in place because only the column name changes.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ContractorPraticaMailClose : DbMigration
    {
        public override void Up()
        {
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorWorksheetId", newName: "ContractorWorksheetMoveId");
        }
        
        public override void Down()
        {
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorWorksheetMoveId", newName: "ContractorWorksheetId");
        }
    }
}
