/*
 * Adds a nullable DeletedStatus text column of up to 500 characters to the Organisations table,
 * and Down removes it again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddDeletedStatusColumnToOrganisations : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Organisations", "DeletedStatus", c => c.String(maxLength: 500));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Organisations", "DeletedStatus");
        }
    }
}
