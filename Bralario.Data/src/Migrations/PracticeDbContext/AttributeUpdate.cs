/*
 * Adds sort order, decimal-place and alert settings to custom fields and their options, plus
 * per-value alert state; Down drops the same eleven columns in reverse order, so the two methods
 * mirror each other.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AttributeUpdate : DbMigration
    {
        public override void Up()
        {
            // The int and bool columns are NOT NULL, so rows already in these tables need a value
            // for each one when it is created.
            AddColumn("dbo.CustomFieldOptions", "Sort", c => c.Int(nullable: false));
            AddColumn("dbo.CustomFields", "DecimalPlaces", c => c.Int(nullable: false));
            AddColumn("dbo.CustomFields", "Sort", c => c.Int(nullable: false));
            AddColumn("dbo.CustomFields", "AlertAfterDays", c => c.Int(nullable: false));
            // String columns given no nullable argument accept NULL; both message columns are
            // capped at 500 characters and AlertClearedBy at 100.
            AddColumn("dbo.CustomFields", "AlertMessage", c => c.String(maxLength: 500));
            AddColumn("dbo.CustomFields", "AlertBefore", c => c.Boolean(nullable: false));
            AddColumn("dbo.CustomFields", "AlertBeforeDays", c => c.Int(nullable: false));
            AddColumn("dbo.CustomFields", "AlertBeforeMessage", c => c.String(maxLength: 500));
            AddColumn("dbo.CustomFieldValues", "AlertActive", c => c.Boolean(nullable: false));
            AddColumn("dbo.CustomFieldValues", "AlertClearedBy", c => c.String(maxLength: 100));
            // AlertClearedDate starts out NOT NULL; CustomFieldValue_ChangeToNULLDateTime then
            // alters it to nullable.
            AddColumn("dbo.CustomFieldValues", "AlertClearedDate", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            // Drops run in the exact reverse of Up, so the last column added is removed first.
            DropColumn("dbo.CustomFieldValues", "AlertClearedDate");
            DropColumn("dbo.CustomFieldValues", "AlertClearedBy");
            DropColumn("dbo.CustomFieldValues", "AlertActive");
            DropColumn("dbo.CustomFields", "AlertBeforeMessage");
            DropColumn("dbo.CustomFields", "AlertBeforeDays");
            DropColumn("dbo.CustomFields", "AlertBefore");
            DropColumn("dbo.CustomFields", "AlertMessage");
            DropColumn("dbo.CustomFields", "AlertAfterDays");
            DropColumn("dbo.CustomFields", "Sort");
            DropColumn("dbo.CustomFields", "DecimalPlaces");
            DropColumn("dbo.CustomFieldOptions", "Sort");
        }
    }
}
