/*
 * Reshapes S5.ContractorCancellation by renaming three columns and adding three required ones. A
 * rename keeps the stored data, which a drop and add would lose. Down drops the added columns
 * first, then applies the inverse renames in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddContractorPraticaMailClose : DbMigration
    {
        public override void Up()
        {
            // A rename only changes the name: a value stored under ContractorCigId stays in its
            // row and is read afterwards as ContractorCigMoveId.
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorCigId", newName: "ContractorCigMoveId");
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorWorksheetId", newName: "ContractorWorksheetMoveId");
            RenameColumn(table: "S5.ContractorCancellation", name: "NotificationDate", newName: "CancellationNotificationDate");
            // The three new columns are non-nullable, so rows already present need values for
            // ContractorCigCloseId, CancellationValidationDate and AcceptanceNotificationDate.
            AddColumn("S5.ContractorCancellation", "ContractorCigCloseId", c => c.Long(nullable: false));
            AddColumn("S5.ContractorCancellation", "CancellationValidationDate", c => c.DateTime(nullable: false));
            AddColumn("S5.ContractorCancellation", "AcceptanceNotificationDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("S5.ContractorCancellation", "AcceptanceNotificationDate");
            DropColumn("S5.ContractorCancellation", "CancellationValidationDate");
            DropColumn("S5.ContractorCancellation", "ContractorCigCloseId");
            // Each rename here swaps the name and newName of its counterpart in Up, so
            // CancellationNotificationDate becomes NotificationDate again.
            RenameColumn(table: "S5.ContractorCancellation", name: "CancellationNotificationDate", newName: "NotificationDate");
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorWorksheetMoveId", newName: "ContractorWorksheetId");
            RenameColumn(table: "S5.ContractorCancellation", name: "ContractorCigMoveId", newName: "ContractorCigId");
        }
    }
}
