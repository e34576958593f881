/*
 * Adds a non-nullable ForceEVMRecalculation flag to Stages with a default of false, and Down drops
 * it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;

    public partial class AddEVMRecalcToStages : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Stages", "ForceEVMRecalculation", c => c.Boolean(nullable: false, defaultValue: false));
            // Sets every existing stage row to 0 explicitly, so all stages start with the flag
            // off.
            Sql("UPDATE Stages SET ForceEVMRecalculation = 0");
        }

        public override void Down()
        {
            DropColumn("dbo.Stages", "ForceEVMRecalculation");
        }
    }
}
