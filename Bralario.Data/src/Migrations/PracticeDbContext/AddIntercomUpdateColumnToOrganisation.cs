/*
 * Migration adding an IntercomUpdate flag to dbo.Organisations; Down drops it and loses any stored
 * values.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIntercomUpdateColumnToOrganisation : DbMigration
    {
        public override void Up()
        {
            // Left nullable, so existing rows just hold NULL and need no default.
            AddColumn("dbo.Organisations", "IntercomUpdate", c => c.Boolean());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "IntercomUpdate");
        }
    }
}
