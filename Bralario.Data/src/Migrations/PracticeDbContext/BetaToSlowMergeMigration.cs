/*
 * Up and Down are both empty, so applying this migration changes no schema and only records it as
 * applied.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class BetaToSlowMergeMigration : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
