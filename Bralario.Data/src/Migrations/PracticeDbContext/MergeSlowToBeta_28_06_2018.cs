/*
 * Holds no operations: Up and Down are empty, so it only marks a point in the migration history.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MergeSlowToBeta_28_06_2018 : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
