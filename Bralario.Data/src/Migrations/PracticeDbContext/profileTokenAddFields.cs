/*
 * Adds five profile columns to ProfileTokens (first and last name plus time zone, culture and
 * language ids), and Down drops them in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class profileTokenAddFields : DbMigration
    {
        public override void Up()
        {
            // Each column is capped at 200 characters, so values stored here must fit within that
            // length.
            AddColumn("dbo.ProfileTokens", "FirstName", c => c.String(maxLength: 200));
            AddColumn("dbo.ProfileTokens", "LastName", c => c.String(maxLength: 200));
            AddColumn("dbo.ProfileTokens", "TimeZoneId", c => c.String(maxLength: 200));
            AddColumn("dbo.ProfileTokens", "CultureId", c => c.String(maxLength: 200));
            AddColumn("dbo.ProfileTokens", "LanguageId", c => c.String(maxLength: 200));
        }
        
        public override void Down()
        {
            // This is the reverse of Up, so LanguageId, added last, goes first.
            DropColumn("dbo.ProfileTokens", "LanguageId");
            DropColumn("dbo.ProfileTokens", "CultureId");
            DropColumn("dbo.ProfileTokens", "TimeZoneId");
            DropColumn("dbo.ProfileTokens", "LastName");
            DropColumn("dbo.ProfileTokens", "FirstName");
        }
    }
}
