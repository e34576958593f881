/*
 * Up and Down change no schema, so applying this migration only records its Id in the migration
 * history.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class PurchaseHistorySubPaymentKey : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
