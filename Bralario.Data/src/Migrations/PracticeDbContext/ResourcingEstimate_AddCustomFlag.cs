/*
 * Adds a required IsCustom flag to ResourcingEstimates, then runs a raw SQL UPDATE on that column;
 * Down drops the column and its values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class ResourcingEstimate_AddCustomFlag : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.ResourcingEstimates", "IsCustom", c => c.Boolean(nullable: false));
            // Runs after AddColumn, since the UPDATE names the new column and would fail if it did
            // not exist yet.
            Sql("UPDATE ResourcingEstimates SET IsCustom = 0 WHERE IsCustom = NULL");
        }
        
        public override void Down()
        {
            DropColumn("dbo.ResourcingEstimates", "IsCustom");
        }
    }
}
