/*
 * Adds audit columns to dbo.EmailTemplates: two strings of up to 100 characters for who created
 * and last updated a row, and two required DateTime columns for when.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class addCreatedUpdatedColumnsToEmailTemplates : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.EmailTemplates", "CreatedBy", c => c.String(maxLength: 100));
            // The date columns are non-nullable with no default value given here, unlike the
            // optional user-name columns.
            AddColumn("dbo.EmailTemplates", "CreatedDate", c => c.DateTime(nullable: false));
            AddColumn("dbo.EmailTemplates", "UpdatedBy", c => c.String(maxLength: 100));
            AddColumn("dbo.EmailTemplates", "UpdatedDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            // Down drops the four columns in the reverse of the order Up added them.
            DropColumn("dbo.EmailTemplates", "UpdatedDate");
            DropColumn("dbo.EmailTemplates", "UpdatedBy");
            DropColumn("dbo.EmailTemplates", "CreatedDate");
            DropColumn("dbo.EmailTemplates", "CreatedBy");
        }
    }
}
