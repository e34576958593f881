/*
 * Adds a required ProRataRatio decimal column to Transactions, and drops it in Down.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class AddProRataRatioToTransactions : DbMigration
    {
        public override void Up()
        {
            // Precision 18 and scale 4 keep four decimal places, for example 0.3333, and the
            // default of 1 gives every existing row a ratio of one.
            AddColumn("dbo.Transactions", "ProRataRatio", c => c.Decimal(nullable: false, precision: 18, scale: 4, defaultValue: 1));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Transactions", "ProRataRatio");
        }
    }
}
