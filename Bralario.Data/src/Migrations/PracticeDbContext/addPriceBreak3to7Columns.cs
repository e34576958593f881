/*
 * Adds staff price breaks 3 to 7 to dbo.PriceLines, each as a pair of a non-null long threshold
 * StaffPriceBreakNAt and a non-null decimal(18,4) price StaffPriceBreakN. This migration writes no
 * values into existing rows; the two update migrations, whose Ids sort after this one, fill the
 * columns for products 500 and 550. Down drops the ten columns in the reverse of the order they
 * were added.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class addPriceBreak3to7Columns : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.PriceLines", "StaffPriceBreak3At", c => c.Long(nullable: false));
            AddColumn("dbo.PriceLines", "StaffPriceBreak3", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.PriceLines", "StaffPriceBreak4At", c => c.Long(nullable: false));
            AddColumn("dbo.PriceLines", "StaffPriceBreak4", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.PriceLines", "StaffPriceBreak5At", c => c.Long(nullable: false));
            AddColumn("dbo.PriceLines", "StaffPriceBreak5", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.PriceLines", "StaffPriceBreak6At", c => c.Long(nullable: false));
            AddColumn("dbo.PriceLines", "StaffPriceBreak6", c => c.Decimal(nullable: false, precision: 18, scale: 4));
            AddColumn("dbo.PriceLines", "StaffPriceBreak7At", c => c.Long(nullable: false));
            AddColumn("dbo.PriceLines", "StaffPriceBreak7", c => c.Decimal(nullable: false, precision: 18, scale: 4));
        }
        
        /// <summary>
        /// Dropping these columns also discards the values the update migrations wrote, because
        /// their own Down methods do nothing.
        /// </summary>
        public override void Down()
        {
            DropColumn("dbo.PriceLines", "StaffPriceBreak7");
            DropColumn("dbo.PriceLines", "StaffPriceBreak7At");
            DropColumn("dbo.PriceLines", "StaffPriceBreak6");
            DropColumn("dbo.PriceLines", "StaffPriceBreak6At");
            DropColumn("dbo.PriceLines", "StaffPriceBreak5");
            DropColumn("dbo.PriceLines", "StaffPriceBreak5At");
            DropColumn("dbo.PriceLines", "StaffPriceBreak4");
            DropColumn("dbo.PriceLines", "StaffPriceBreak4At");
            DropColumn("dbo.PriceLines", "StaffPriceBreak3");
            DropColumn("dbo.PriceLines", "StaffPriceBreak3At");
        }
    }
}
