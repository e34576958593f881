/*
 * Adds a required integer DateInt column to DateDimensions and fills it from each row's Date.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public sealed partial class AddedDateIntToDateTime : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.DateDimensions", "DateInt", c => c.Int(nullable: false));
            // Computes year*10000 + month*100 + day, so 2019, 3, 7 becomes 20190307.
            Sql("UPDATE dbo.DateDimensions SET DateInt = DATEPART(YEAR, Date) * 10000 + DATEPART(MONTH, Date) * 100 + DATEPART(D, Date)");
        }
        
        public override void Down()
        {
            DropColumn("dbo.DateDimensions", "DateInt");
        }
    }
}
