/*
 * Gives each row whose PaymentId is the credit-covered text its own PaymentId by appending its
 * invoice number.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class UpdatePaymentIdInSubscriptionPayments : DbMigration
    {
        public override void Up()
        {
            // For example, PaymentId 'Total covered by credit' with InvoiceNumber 'INV1' becomes
            // 'Total covered by credit_INV1'. Updated rows no longer match the WHERE clause, so a
            // rerun skips them.
            Sql(@"UPDATE [dbo].[SubscriptionPayments] SET [PaymentId] = [PaymentId] + '_' + [InvoiceNumber] WHERE PaymentId = 'Total covered by credit'");
        }
        
        /// <summary>
        /// Down is empty, so reverting keeps the appended suffixes.
        /// </summary>
        public override void Down()
        {

        }
    }
}
