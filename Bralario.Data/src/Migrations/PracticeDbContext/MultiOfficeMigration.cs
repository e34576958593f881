/*
 * Adds a nullable LegacyMultiOfficeIds text column, capped at 200 characters, to Organisations;
 * Down drops it along with any stored values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class MultiOfficeMigration : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "LegacyMultiOfficeIds", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "LegacyMultiOfficeIds");
        }
    }
}
