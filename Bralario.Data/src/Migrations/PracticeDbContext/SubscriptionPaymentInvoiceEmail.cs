/*
 * Adds InvoiceEmail to SubscriptionPayments and fills it from PaymentEmailUsed for existing rows.
 */
namespace Bralario.Data.Migrations.PracticeDbContext
{
    using System.Data.Entity.Migrations;
    
    public partial class SubscriptionPaymentInvoiceEmail : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.SubscriptionPayments", "InvoiceEmail", c => c.String());
            // Must run after AddColumn so the column exists; rows whose PaymentEmailUsed is null
            // keep a null InvoiceEmail.
            Sql("update SubscriptionPayments set InvoiceEmail = PaymentEmailUsed where InvoiceEmail is null");
        }
        
        public override void Down()
        {
            // Dropping the column discards every stored invoice address, copied or not.
            DropColumn("dbo.SubscriptionPayments", "InvoiceEmail");
        }
    }
}
