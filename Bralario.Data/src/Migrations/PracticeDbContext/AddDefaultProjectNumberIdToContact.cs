/*
 * Gives each contact an optional default link to a Numberings row, with an index and a foreign
 * key; Down undoes the three steps in reverse order.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddDefaultProjectNumberIdToContact : DbMigration
    {
        public override void Up()
        {
            // Existing contacts are left with no default, so the foreign key below can be added.
            AddColumn("dbo.Contacts", "DefaultProjectNumberId", c => c.Long());
            CreateIndex("dbo.Contacts", "DefaultProjectNumberId");
            AddForeignKey("dbo.Contacts", "DefaultProjectNumberId", "dbo.Numberings", "Id");
        }
        
        public override void Down()
        {
            // The foreign key is dropped first, because it uses the index and the column that
            // follow.
            DropForeignKey("dbo.Contacts", "DefaultProjectNumberId", "dbo.Numberings");
            DropIndex("dbo.Contacts", new[] { "DefaultProjectNumberId" });
            DropColumn("dbo.Contacts", "DefaultProjectNumberId");
        }
    }
}
