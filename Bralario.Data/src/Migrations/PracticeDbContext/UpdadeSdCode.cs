/*
 * Adds SdCode to S5.Contractor as an optional string of up to 50 characters. Down drops the column
 * and the values stored in it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class UpdadeSdCode : DbMigration
    {
        public override void Up()
        {
            AddColumn("S5.Contractor", "SdCode", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            DropColumn("S5.Contractor", "SdCode");
        }
    }
}
