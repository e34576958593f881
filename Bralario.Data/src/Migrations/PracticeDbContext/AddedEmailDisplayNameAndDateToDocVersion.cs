/*
 * Adds two nullable columns to dbo.DocumentVersions, EmailDate and EmailDisplayName, so existing
 * rows need no values. Down drops them in the reverse of their creation order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedEmailDisplayNameAndDateToDocVersion : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DocumentVersions", "EmailDate", c => c.DateTime());
            AddColumn("dbo.DocumentVersions", "EmailDisplayName", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.DocumentVersions", "EmailDisplayName");
            DropColumn("dbo.DocumentVersions", "EmailDate");
        }
    }
}
