/*
 * Entity Framework migration that adds a Rating integer column to dbo.Projects on Up and drops it
 * on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class AddRatingToProjects : DbMigration
    {
        public override void Up()
        {
            // The column is declared non-nullable, so every Projects row must hold an integer
            // value once it exists.
            AddColumn("dbo.Projects", "Rating", c => c.Int(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Projects", "Rating");
        }
    }
}
