/*
 * Adds a required 64-bit TransactionId column to NoteLinks; Down drops it again, returning the
 * table to its earlier shape.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class NoteLink_TransactionId : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.NoteLinks", "TransactionId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.NoteLinks", "TransactionId");
        }
    }
}
