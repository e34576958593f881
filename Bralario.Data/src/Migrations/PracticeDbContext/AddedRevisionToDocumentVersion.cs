/*
 * Adds a nullable Revision text column, at most 10 characters, to DocumentVersions; Down drops it
 * again.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddedRevisionToDocumentVersion : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DocumentVersions", "Revision", c => c.String(maxLength: 10));
            // Runs after AddColumn so the column exists, giving each existing row a Revision equal
            // to its Version.
            Sql("UPDATE dbo.DocumentVersions SET Revision = Version");
        }
        
        public override void Down()
        {
            DropColumn("dbo.DocumentVersions", "Revision");
        }
    }
}
