/*
 * Migration whose Up and Down both run nothing, so applying it changes neither schema nor data.
 */
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class multipleDefaultUKTaxRates : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
