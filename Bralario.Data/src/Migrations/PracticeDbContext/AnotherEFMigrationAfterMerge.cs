/*
 * Up and Down are empty, so applying this changes no schema and only records its migration ID.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AnotherEFMigrationAfterMerge : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
