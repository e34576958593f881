/*
 * Adds EnableEarnedValueLiability to Organisations as a non-nullable boolean, and its default of
 * false fills existing rows, so the setting starts off for every organisation.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddOrgSettingEnabledEarnedValueLiability : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "EnableEarnedValueLiability", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "EnableEarnedValueLiability");
        }
    }
}
