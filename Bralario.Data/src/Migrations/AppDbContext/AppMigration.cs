/*
 * Adds approval columns to app.Applications: two required booleans, an approver string and an
 * approval date.
 */
namespace Bralario.Data.Migrations.AppDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AppMigration : DbMigration
    {
        public override void Up()
        {
            AddColumn("app.Applications", "IsApproved", c => c.Boolean(nullable: false));
            AddColumn("app.Applications", "IsPendingApproval", c => c.Boolean(nullable: false));
            // Without a maxLength this column declares no length limit, and both it and
            // ApprovalDate allow null.
            AddColumn("app.Applications", "ApprovedBy", c => c.String());
            AddColumn("app.Applications", "ApprovalDate", c => c.DateTime());
        }
        
        public override void Down()
        {
        }
    }
}
