/*
 * Up adds a nullable DateTime column to Organisations, so existing rows start with NULL; Down
 * drops it along with any stored dates.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MasterDatabase_UpdatedDate : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "MasterDatabaseUpdatedDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "MasterDatabaseUpdatedDate");
        }
    }
}
