/*
 * Entity Framework migration that adds three optional, length-limited text columns to dbo.Notes in
 * Up and drops them again in Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public sealed partial class NoteMeetingAndPhone : DbMigration
    {
        public override void Up()
        {
            // Because nullable: false is not given, these columns allow nulls, so existing Notes
            // rows need no values.
            AddColumn("dbo.Notes", "MeetingPurpose", c => c.String(maxLength: 500));
            AddColumn("dbo.Notes", "MeetingAgenda", c => c.String(maxLength: 500));
            AddColumn("dbo.Notes", "PhoneNumber", c => c.String(maxLength: 50));
        }
        
        public override void Down()
        {
            // Columns are dropped in the reverse of the order Up adds them, and any stored data in
            // them is lost.
            DropColumn("dbo.Notes", "PhoneNumber");
            DropColumn("dbo.Notes", "MeetingAgenda");
            DropColumn("dbo.Notes", "MeetingPurpose");
        }
    }
}
