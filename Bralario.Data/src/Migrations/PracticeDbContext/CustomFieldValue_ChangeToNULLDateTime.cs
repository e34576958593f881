/*
 * Makes CustomFieldValues.AlertClearedDate nullable, and Down restores NOT NULL; Up relies on
 * AttributeUpdate having created the column.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CustomFieldValue_ChangeToNULLDateTime : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.CustomFieldValues", "AlertClearedDate", c => c.DateTime());
        }
        
        public override void Down()
        {
            // This fails while any row still holds NULL in that column.
            AlterColumn("dbo.CustomFieldValues", "AlertClearedDate", c => c.DateTime(nullable: false));
        }
    }
}
