/*
 * Up and Down are both empty, so applying or reverting alters no tables or data.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class MergedSlowToTemplate : DbMigration
    {
        public override void Up()
        {

        }
        
        public override void Down()
        {

        }
    }
}
