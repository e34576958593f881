/*
 * Entity Framework migration whose Up adds a nullable EVMUpdateDate datetime column to
 * dbo.Projects and whose Down drops that column again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddEVMUpdateDateInProject : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Projects", "EVMUpdateDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "EVMUpdateDate");
        }
    }
}
