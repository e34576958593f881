/*
 * Adds a required integer Version column to dbo.Organisations, and drops it again on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddVersionToOrganisation : DbMigration
    {
        public override void Up()
        {
            // The default of 0 gives existing rows a value, which the non-nullable column needs.
            AddColumn("dbo.Organisations", "Version", c => c.Int(nullable: false, defaultValue: 0));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "Version");
        }
    }
}
