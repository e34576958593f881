/*
 * Migration that adds a required integer NoteType column to dbo.Notes and drops it on rollback.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class NoteType : DbMigration
    {
        public override void Up()
        {
            // The default of 0 lets this non-nullable column be added to a table that already
            // holds rows.
            AddColumn("dbo.Notes", "NoteType", c => c.Int(nullable: false, defaultValue: 0));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Notes", "NoteType");
        }
    }
}
