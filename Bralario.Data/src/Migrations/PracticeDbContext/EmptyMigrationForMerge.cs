/*
 * Up and Down are both empty, so applying or reverting this changes no schema or data.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class EmptyMigrationForMerge : DbMigration
    {
        public override void Up()
        {
        }

        public override void Down()
        {
        }
    }
}
