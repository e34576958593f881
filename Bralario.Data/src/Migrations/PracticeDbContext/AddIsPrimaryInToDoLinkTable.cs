namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddIsPrimaryInToDoLinkTable : DbMigration
    {
        public override void Up()
        {
            // Non-nullable, so existing rows first get false as a default.
            AddColumn("dbo.ToDoLinks", "IsPrimary", c => c.Boolean(nullable: false));
            // Sets every row, so a to-do with several links gets several primaries.
            Sql(@"
                UPDATE dbo.ToDoLinks SET IsPrimary = 1
            ");
        }
        
        public override void Down()
        {
            DropColumn("dbo.ToDoLinks", "IsPrimary");
        }
    }
}
