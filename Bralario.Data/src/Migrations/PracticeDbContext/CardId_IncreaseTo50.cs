/*
 * Widens the CardId and StaffId columns of dbo.Contacts from 30 to 50 characters, and Down
 * restores the 30-character limit.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class CardId_IncreaseTo50 : DbMigration
    {
        public override void Up()
        {
            AlterColumn("dbo.Contacts", "CardId", c => c.String(maxLength: 50));
            AlterColumn("dbo.Contacts", "StaffId", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // SQL Server refuses to shrink the columns back to 30 if any stored value is longer
            // than 30 characters.
            AlterColumn("dbo.Contacts", "StaffId", c => c.String(maxLength: 30));
            AlterColumn("dbo.Contacts", "CardId", c => c.String(maxLength: 30));
        }
    }
}
