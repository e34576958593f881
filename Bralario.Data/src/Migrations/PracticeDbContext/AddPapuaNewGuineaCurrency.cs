/*
 * Adds the Papua New Guinea Kina (code PGK) to dbo.SystemCurrencies.
 */
using System.Data.Entity.Migrations;
    
namespace Bralario.Data.Migrations.PracticeDbContext
{
    public partial class AddPapuaNewGuineaCurrency : DbMigration
    {
        public override void Up()
        {
            // The IF NOT EXISTS guard skips the insert when a PGK row already exists, so running
            // this again adds no duplicate.
            Sql(@"IF NOT EXISTS(SELECT Code FROM dbo.SystemCurrencies WHERE Code = N'PGK') 
                BEGIN INSERT INTO dbo.SystemCurrencies (Code, Country, Currency, Symbol) VALUES (N'PGK', N'Papua New Guinea', N'Papua New Guinean Kina', N'K') END");
        }
        
        /// <summary>
        /// This is empty, so reverting leaves the PGK row in place.
        /// </summary>
        public override void Down()
        {
        }
    }
}
