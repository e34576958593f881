/*
 * Adds a nullable IPI decimal column to Projects, holding up to 18 digits with four after the
 * point, and Down drops it.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddProjectIPI : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "IPI", c => c.Decimal(precision: 18, scale: 4));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "IPI");
        }
    }
}
