/*
 * Empty schema migration: Up and Down change no tables, columns or indexes.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class MergeSlowToSlowTM20200107 : DbMigration
    {
        public override void Up()
        {
        }

        public override void Down()
        {
        }
    }
}
