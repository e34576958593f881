/*
 * Adds a required IsMigrated flag to Transmittals; Down drops it, losing any flags set since, so
 * the pair can be applied and reverted in turn.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class FieldToMarkTxAsMigrated : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Transmittals", "IsMigrated", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transmittals", "IsMigrated");
        }
    }
}
