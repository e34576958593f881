/*
 * Entity Framework migration that adds a nullable Parameters string column with no length limit to
 * dbo.Notifications. Down drops the column again.
 */
using System;
using System.Data.Entity.Migrations;

namespace Bralario.Data.Migrations.PracticeDbContext
{
    public sealed partial class AddedParameterToNotification : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Notifications", "Parameters", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Notifications", "Parameters");
        }
    }
}
