/*
 * Adds a required long CountryId column to S5.Contractor on Up, and removes it, with any values it
 * held, on Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class TransfertData : DbMigration
    {
        public override void Up()
        {
            AddColumn("S5.Contractor", "CountryId", c => c.Long(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("S5.Contractor", "CountryId");
        }
    }
}
